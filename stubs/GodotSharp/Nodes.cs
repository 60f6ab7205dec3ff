// Stands in for the Godot engine: the nodes and resources that the scripts use. Nothing is drawn.
using System.Buffers.Binary;

namespace Godot
{
    public class Node : GodotObject
    {
        public StringName Name;
        internal Node parent;
        internal SceneTree tree;
        internal readonly HashSet<string> groups = new();
        readonly List<Node> children = new();
        bool ready;
        internal bool processing = true;

        public Node() => Name = GetType().Name;

        public virtual void _Ready() { }
        public virtual void _Process(double delta) { }
        public virtual void _UnhandledInput(InputEvent @event) { }

        public SceneTree GetTree() => tree;
        public Viewport GetViewport() => tree?.Root;
        public List<Node> GetChildren() => new(children);
        public int GetChildCount() => children.Count;
        public T GetChild<T>(int idx) where T : class => children[idx] as T;

        /// <summary>
        /// Unlike Godot, the path is only split into child names, so "..", absolute and unique-name
        /// paths find nothing, and a node of the wrong type gives null rather than an exception.
        /// </summary>
        public T GetNode<T>(string path) where T : class
        {
            Node node = this;
            foreach (var name in path.Split('/')) node = node?.children.Find(child => child.Name == name);
            return node as T;
        }

        public void AddChild(Node node)
        {
            node.parent = this;
            children.Add(node);
            if (tree != null) node.Enter(tree);
        }

        void Enter(SceneTree tree)
        {
            this.tree = tree;
            foreach (var child in children.ToArray()) child.Enter(tree);
            if (!ready)
            {
                ready = true;
                _Ready();
            }
        }

        public void RemoveChild(Node node)
        {
            children.Remove(node);
            node.parent = null;
            node.Exit();
        }

        void Exit()
        {
            tree = null;
            foreach (var child in children) child.Exit();
        }

        public void QueueFree() => SceneTree.Current.frees.Add(this);

        internal void Free()
        {
            parent?.RemoveChild(this);
            foreach (var child in children.ToArray()) child.Free();
            freed = true;
        }

        public void SetProcess(bool enable) => processing = enable;
        public void SetPhysicsProcess(bool enable) { }
        public void AddToGroup(StringName group) => groups.Add(group);

        internal List<Node> All()
        {
            var all = new List<Node> { this };
            foreach (var child in children) all.AddRange(child.All());
            return all;
        }
    }

    public class Viewport : Node
    {
        public Vector2 GetMousePosition() => Input.mouse;
    }

    public class CanvasItem : Node
    {
        public Color Modulate { get; set; } = new(1, 1, 1);
        /// <summary>
        /// Always 1152 by 648 here, whatever the window; Godot reports the actual viewport size.
        /// </summary>
        public Rect2 GetViewportRect() => new(0, 0, 1152, 648);
        public Vector2 GetGlobalMousePosition() => Input.mouse;
    }

    public class Node2D : CanvasItem
    {
        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; } = new(1, 1);
        public float Rotation { get; set; }
        /// <summary>
        /// Adds up parent positions only; unlike Godot, parent rotation and scale do not count.
        /// </summary>
        public Vector2 GlobalPosition => Position + ((parent as Node2D)?.GlobalPosition ?? Vector2.Zero);
        public Vector2 ToLocal(Vector2 globalPoint) => globalPoint - GlobalPosition;
    }

    public class Sprite2D : Node2D
    {
        public Texture2D Texture;
        public Rect2 GetRect() => Texture == null ? new() : new(-Texture.GetSize() / 2, Texture.GetSize());
    }

    public class Camera2D : Node2D { }

    public class Control : CanvasItem
    {
        public Vector2 Position, Size;
    }

    public class Label : Control
    {
        public string Text;
    }

    public class ColorRect : Control { }

    public class TextureButton : Control
    {
        public Texture2D TextureNormal;
    }

    public class AnimationPlayer : Node
    {
        /// <summary>
        /// Ignores the animation and its length: animation_finished always comes one second later,
        /// unlike Godot.
        /// </summary>
        public void Play(StringName name) =>
            GetTree().CreateTimer(1).Timeout += () => EmitSignal("animation_finished", name.ToString());
    }

    public class Resource : GodotObject
    {
        public string ResourcePath;
    }

    public class Texture2D : Resource
    {
        internal Vector2 size;
        public Vector2 GetSize() => size;

        internal static Texture2D Read(string path, string file)
        {
            var bytes = File.ReadAllBytes(file);
            var width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
            var height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
            return new Texture2D { ResourcePath = path, size = new(width, height) };
        }
    }

    public class PackedScene(Func<Node> build) : Resource
    {
        public T Instantiate<T>() where T : class => build() as T;
    }
}
