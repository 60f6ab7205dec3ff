// Stands in for the Godot engine: the scene tree's frames, its timers and its tweens.
namespace Godot
{
    public class SceneTree
    {
        internal static SceneTree Current;
        internal readonly List<Node> frees = new();
        readonly List<SceneTreeTimer> timers = new();
        readonly List<Tween> tweens = new();
        PackedScene nextScene;

        public Viewport Root { get; } = new();
        public Node CurrentScene { get; private set; }

        public SceneTree()
        {
            Root.tree = this;
            Current = this;
        }

        public SceneTreeTimer CreateTimer(double timeSec)
        {
            var timer = new SceneTreeTimer { timeLeft = timeSec };
            timers.Add(timer);
            return timer;
        }

        public Tween CreateTween()
        {
            var tween = new Tween();
            tweens.Add(tween);
            return tween;
        }

        public List<Node> GetNodesInGroup(StringName group) => Root.All().FindAll(node => node.groups.Contains(group));

        public void ChangeSceneToPacked(PackedScene packedScene) => nextScene = packedScene;

        /// <summary>
        /// Unlike Godot, a step runs no physics frame and no _PhysicsProcess.
        /// </summary>
        public void Step(double delta)
        {
            foreach (var node in Root.All())
                if (node.tree == this && node.processing) node._Process(delta);
            foreach (var timer in timers.ToArray())
                if ((timer.timeLeft -= delta) <= 0)
                {
                    timers.Remove(timer);
                    timer.Fire();
                }
            foreach (var tween in tweens.ToArray())
                if (!tween.Step(delta)) tweens.Remove(tween);
            foreach (var node in frees.ToArray()) node.Free();
            frees.Clear();
            if (nextScene != null)
            {
                CurrentScene?.Free();
                CurrentScene = nextScene.Instantiate<Node>();
                nextScene = null;
                Root.AddChild(CurrentScene);
            }
        }
    }

    public class SceneTreeTimer
    {
        internal double timeLeft;
        public event Action Timeout;
        internal void Fire() => Timeout?.Invoke();
    }

    public class Tween
    {
        public enum TransitionType { Sine, Cubic }

        readonly Queue<Tweener> tweeners = new();
        public event Action Finished;

        public Tweener TweenProperty(GodotObject @object, string property, Variant finalVal, double duration)
        {
            var path = property.Split(':');
            object Read()
            {
                var value = @object.Get(path[0]).Obj;
                return path.Length > 1 ? value.GetType().GetField(path[1].ToUpper()).GetValue(value) : value;
            }
            void Write(object value)
            {
                if (path.Length > 1)
                {
                    var whole = @object.Get(path[0]).Obj;
                    whole.GetType().GetField(path[1].ToUpper()).SetValue(whole, value);
                    value = whole;
                }
                @object.Set(path[0], new Variant(value));
            }
            return Add(new Tweener(@object, Read, Write, finalVal.Obj, duration));
        }

        public Tweener TweenMethod(Callable method, Variant from, Variant to, double duration) =>
            Add(new Tweener(method.Target, () => from.Obj, value => method.Call(new Variant(value)), to.Obj, duration));

        Tweener Add(Tweener tweener)
        {
            tweeners.Enqueue(tweener);
            return tweener;
        }

        internal bool Step(double delta)
        {
            var tweener = tweeners.Peek();
            if (tweener.target?.freed == true) return false;
            if (!tweener.Step(delta)) return true;
            tweeners.Dequeue();
            if (tweeners.Count > 0) return true;
            Finished?.Invoke();
            return false;
        }
    }

    public class Tweener(GodotObject target, Func<object> read, Action<object> write, object to, double duration)
    {
        internal readonly GodotObject target = target;
        double delay, elapsed;
        object from;

        /// <summary>
        /// Ignores the transition: every tweener here moves linearly, unlike Godot.
        /// </summary>
        public Tweener SetTrans(Tween.TransitionType trans) => this;

        public Tweener SetDelay(double delay)
        {
            this.delay = delay;
            return this;
        }

        internal bool Step(double delta)
        {
            elapsed += delta;
            if (elapsed < delay) return false;
            from ??= read();
            var weight = elapsed - delay >= duration ? 1 : (float)((elapsed - delay) / duration);
            // Only Vector2 values and values convertible to float are interpolated; other types
            // such as Color throw here, while Godot tweens them.
            write(from is Vector2 start ? start.Lerp((Vector2)to, weight) : Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), weight));
            return weight >= 1;
        }
    }
}
