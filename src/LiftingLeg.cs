/*
 * The Target sprite glides between random points in opposite viewport halves, and after a grace
 * period the player must hold the left button over it until duration passes.
 */
using Godot;

public partial class LiftingLeg : MiniGame
{
    public float maxSpeed = 5f;
    public float allowedDelay = 2.0f;
    
    private Rect2 view;
    private RandomNumberGenerator rng;
    private Sprite2D target;
    private double elapsed;
    
    private bool animationPlayed = false;

    public override void _Ready()
    {
        view = GetViewportRect();
        rng = new RandomNumberGenerator();
        rng.Randomize();
        
        target = GetNode<Sprite2D>("Target");
        elapsed = 0;

        TweenToRandomX();
    }

    private void TweenToRandomX()
    {
        Tween tween = GetTree().CreateTween();
        float x = RandomOppositePosition(target.Position.X);
        float distance = Mathf.Abs(target.Position.X - x);
        float speed = maxSpeed * difficulty;
        // Tween time shrinks as speed grows, e.g. 300 px at maxSpeed 5 and difficulty 1 takes 300
        // / 5 / 100 = 0.6 s.
        tween.TweenProperty(target, "position:x", x, distance / speed / 100.0f).SetTrans(Tween.TransitionType.Sine);
        tween.Finished += TweenToRandomX;
    }

    private float RandomOppositePosition(float position)
    {
        float half = view.Size.X / 2;
        float x = rng.Randf() * half;
        // With width 1000, position 700 yields x in [0, 500) and position 200 yields x in [500,
        // 1000).
        return (position > half) ? x : half + x;
    }
    
    public override void _Process(double delta)
    {
        elapsed += delta;
        // Grace period; elapsed is not reset, so it also counts toward duration.
        if (elapsed < allowedDelay) return;

        bool leftMouseButtonPressed = Input.IsMouseButtonPressed(MouseButton.Left);
        if (!leftMouseButtonPressed)
            Lose();
        else if (elapsed > duration) 
        {
            Win();
        } 
        else 
        {
            Vector2 half = target.Texture.GetSize() / 2;
            Vector2 min = target.Position - half;
            Vector2 mousePosition = GetViewport().GetMousePosition();
            // Clamping leaves the mouse unchanged only inside the box, making this an inclusive
            // bounds test.
            bool isLegMouse = mousePosition.Clamp(min, min + half * 2) == mousePosition;
            if (isLegMouse == false) Lose();
        }
    }
}
