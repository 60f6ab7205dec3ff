/*
 * Swings the "Rope" child endlessly across the screen: each sine tween sends it to a random x in
 * the other half of the viewport and, when finished, starts the next.
 */
using Godot;

[ScriptPath("res://mini_games/slurping_noodle/SlurpingNoodle.cs")]
public partial class SlurpingNoodle : Node2D
{
	public float duration = 5.0f;
	public float speed = 2;
    public float allowedDelay = 1.0f;

	Rect2 view;
	RandomNumberGenerator rng;
	Node2D target;
	double elapsed;

	public override void _Ready()
	{
		SetPhysicsProcess(false);
		view = GetViewportRect();
		rng = new RandomNumberGenerator();
		target = GetNode<Node2D>("Rope");
		elapsed = 0.0;

        TweenToRandomX();
	}

	void TweenToRandomX() {
		Tween tween = GetTree().CreateTween();
		float newX = RandomOppositePosition(target.Position.X);
		float distance = Mathf.Abs(target.Position.X - newX);
		// Duration is distance / speed / 100 seconds, so 300 pixels at speed 2 takes 1.5 s.
		tween.TweenProperty(target, "position:x", newX, distance / speed / 100).SetTrans(Tween.TransitionType.Sine);
		tween.Finished += TweenToRandomX;
	}

	float RandomOppositePosition(float position) {
		float middle = view.Size.X / 2;
		float posRandom = rng.Randf() * middle;
		// Right of centre picks from the left half, otherwise from the right half.
		return position > middle ? posRandom : middle + posRandom;
	}
}
