/*
 * Lets the player drag a sprite with the left mouse button, clamped to the rectangle of areaNode,
 * which must be set before a drag starts. Vertical clamping starts at zero rather than at the
 * area's top, so the sprite can be pulled above the area, where it frees itself. Any mouse button
 * release ends the drag.
 */
using Godot;

public partial class SweatMover : Sprite2D
{
    bool dragging = false;
    Vector2 dragOffset;
    public ColorRect areaNode;

    public override void _Ready()
    {
    }

    public override void _Process(double delta)
    {
        if (dragging)
        {
            Vector2 newPosition = GetGlobalMousePosition() - dragOffset;
            Position = ClampToArea(newPosition);

            CheckIfOutsideAllowedArea();
        }
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        if (@event is InputEventMouseButton eventMouseButton)
        {
            if (eventMouseButton.Pressed && IsMouseOver())
            {
                switch (eventMouseButton.ButtonIndex)
                {
                    case MouseButton.Left:
                        dragging = true;
                        // Storing the gap between cursor and sprite position keeps the sprite from
                        // jumping to the cursor when the drag begins.
                        dragOffset = GetGlobalMousePosition() - Position;
                        SetPhysicsProcess(false);
                        break;
                }
            }
            else if (!eventMouseButton.Pressed)
            {
                dragging = false;
                SetPhysicsProcess(true);
            }
        }
    }

    private bool IsMouseOver()
    {
        return GetRect().HasPoint(ToLocal(GetGlobalMousePosition()));
    }

    private Vector2 ClampToArea(Vector2 position)
    {
        float newX = Mathf.Clamp(position.X, areaNode.Position.X, areaNode.Position.X + areaNode.Size.X - Texture.GetSize().X);
        float newY = Mathf.Clamp(position.Y, 0f, areaNode.Position.Y + areaNode.Size.Y - Texture.GetSize().Y);

        return new Vector2(newX, newY);
    }

    private void CheckIfOutsideAllowedArea()
    {
        // Only the top edge is tested, because the clamp already holds the sprite inside the other
        // three.
        if (Position.Y < areaNode.Position.Y)
        {
            QueueFree();
        }
    }
}
