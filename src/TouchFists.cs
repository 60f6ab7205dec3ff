/*
 * Runs the fist-touching round: ShowNext swaps in a random fakeout scene each second until the
 * count from _Ready is spent, then shows the enemy's fist, which stays up. A left click while the
 * fist shows wins; an earlier click, or elapsed passing duration, loses.
 */
using Godot;

public partial class TouchFists : MiniGame
{
    [Export] public Enemy CurrentEnemy;

    private int fakeoutsLeft;
    private Node2D shown;
    private bool fistShown = false;
    private double shownTime;
    private double elapsed;

    public override void _Ready()
    {
        // The opponent feints round(difficulty * 5) times, a second each, before the real fist.
        fakeoutsLeft = (int)Mathf.Round(difficulty * 5);
        ShowNext();
    }

    public override void _Process(double delta)
    {
        elapsed += delta;
        shownTime += delta;
        // elapsed keeps counting once the fist is up, so waiting too long still loses.
        if (elapsed > duration) Lose();
        else if (!fistShown && shownTime >= 1) ShowNext();
    }

    private void ShowNext()
    {
        // The previous scene is queued for freeing before the next one is added.
        shown?.QueueFree();
        // Tested before the decrement: with 2 fakeouts, the first two calls show fakeouts and the
        // third shows the fist.
        fistShown = fakeoutsLeft == 0;
        var fakeouts = CurrentEnemy.Fakeouts;
        // Randi modulo the array length picks the fakeout.
        var scene = fistShown ? CurrentEnemy.Fist : fakeouts[GD.Randi() % fakeouts.Length];
        fakeoutsLeft--;
        shownTime = 0;

        shown = scene.Instantiate<Node2D>();
        // A mirrored enemy flips each shown scene horizontally.
        if (CurrentEnemy.Mirror) shown.Scale = new Vector2(-1, 1);
        AddChild(shown);
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        // Only a left-button press counts; releases and other buttons are ignored.
        if (@event is InputEventMouseButton mouseEvent && mouseEvent.Pressed && mouseEvent.ButtonIndex == MouseButton.Left)
        {
            if (fistShown) Win();
            else Lose();
        }
    }
}
