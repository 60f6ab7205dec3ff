/*
 * Makes a sprite draggable with the left mouse button and emits Brushed each time its first child
 * point swings past checker's left side and then past its right side, resetting for the next
 * stroke.
 */
using Godot;


public partial class brushmover : Sprite2D
{
    [Export]  public Node2D checker;
    
    private bool dragging = false;
    private Vector2 dragOffset;
    
    private float range = 50;
    
    private Node2D point;
    
    private bool leftChecker = false;
    private bool rightChecker = false;
    
    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        // get the point
        if (GetChildCount() > 0)
        {
            point = GetChild<Node2D>(0);
        }
    }

    // Called every frame. 'delta' is the elapsed time since the previous frame.
    public override void _Process(double delta)
    {
        if (dragging)
        {
            // Keeps the grabbed spot under the cursor instead of snapping the sprite's origin to
            // it.
            Position = GetGlobalMousePosition() - dragOffset;
        }
        
        // With checker at x 400 and range 50, the point must go below 350 to arm the stroke.
        if (point.GlobalPosition.X < checker.GlobalPosition.X - range)
        {
            leftChecker = true;
        }
        
        // Counts only once the left flag is set, so each stroke must go left first.
        if (checker.GlobalPosition.X + range < point.GlobalPosition.X && leftChecker)
        {
            rightChecker = true;
        }
        
        if (leftChecker && rightChecker)
        {
            EmitSignal(SignalName.Brushed);
            leftChecker = false;
            rightChecker = false;
        }
    }
    
    public override void _UnhandledInput(InputEvent @event)
    {
        if (@event is InputEventMouseButton mouseEvent)
        {
            // Drag starts only when pressed on the sprite; any button release ends it.
            if (mouseEvent.Pressed && IsMouseOver())
            {
                switch (mouseEvent.ButtonIndex)
                {
                    case MouseButton.Left:
                        dragging = true;
                        dragOffset = GetGlobalMousePosition() - Position;
                        SetPhysicsProcess(false);
                        break;
                }
            }
            else if (!mouseEvent.Pressed)
            {
                dragging = false;
                SetPhysicsProcess(true);
            }
        }
    }
    
    private bool IsMouseOver()
    {
        // GetRect is in local coordinates, hence the conversion.
        return GetRect().HasPoint(ToLocal(GetGlobalMousePosition()));
    }
    
    [Signal]
    public delegate void BrushedEventHandler();
}
