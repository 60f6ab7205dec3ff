// Stands in for the Godot engine: the mouse, its events and their way through the scene tree.
namespace Godot
{
    public enum MouseButton { Left = 1 }

    public class InputEvent { }

    public class InputEventMouse : InputEvent
    {
        public Vector2 Position;
    }

    public class InputEventMouseMotion : InputEventMouse { }

    public class InputEventMouseButton : InputEventMouse
    {
        public MouseButton ButtonIndex;
        public bool Pressed;
    }

    public static class Input
    {
        internal static Vector2 mouse;
        static bool leftPressed;

        public static bool IsMouseButtonPressed(MouseButton button) => button == MouseButton.Left && leftPressed;

        /// <summary>
        /// Unlike Godot, buttons are hit by their own Position and Size alone, _Input is never
        /// called, and no node can mark input handled.
        /// </summary>
        public static void ParseInputEvent(InputEvent inputEvent)
        {
            var nodes = SceneTree.Current.Root.All();
            mouse = ((InputEventMouse)inputEvent).Position;
            if (inputEvent is InputEventMouseButton { ButtonIndex: MouseButton.Left } button)
            {
                leftPressed = button.Pressed;
                var pressed = nodes.Find(node => !button.Pressed && node is TextureButton control && new Rect2(control.Position, control.Size).HasPoint(mouse));
                if (pressed != null)
                {
                    pressed.EmitSignal("pressed");
                    return;
                }
            }
            nodes.Reverse();
            foreach (var node in nodes)
                if (node.tree != null) node._UnhandledInput(inputEvent);
        }
    }
}
