// Stands in for the Godot engine: objects, names, variants, callables and signals, with the types
// that Godot.SourceGenerators writes against.
using System.Reflection;
using Godot.NativeInterop;

namespace Godot
{
    public class ExportAttribute : Attribute { }
    public class SignalAttribute : Attribute { }
    public class ScriptPathAttribute(string path) : Attribute { }

    public enum PropertyHint { }
    public enum PropertyUsageFlags { }
    public enum MethodFlags { }

    public sealed class StringName(string name)
    {
        public static implicit operator StringName(string name) => new(name);
        public static implicit operator string(StringName name) => name?.ToString();
        public override string ToString() => name;
    }

    public readonly struct Variant
    {
        public enum Type { }
        internal readonly object Obj;
        internal Variant(object obj) => Obj = obj;
        public static Variant From<T>(in T from) => new(from);
        public static Variant CreateFrom(GodotObject[] from) => new(from);
        /// <summary>
        /// Unlike Godot's Variant.As, this is a bare cast, so asking for a type other than the one
        /// held, such as float from an int, throws.
        /// </summary>
        public T As<T>() => (T)Obj;
        public T[] AsGodotObjectArray<T>() where T : GodotObject => (T[])Obj;
        public static implicit operator Variant(bool from) => new(from);
        public static implicit operator Variant(int from) => new(from);
        public static implicit operator Variant(float from) => new(from);
        public static implicit operator Variant(string from) => new(from);
        public static implicit operator Variant(Vector2 from) => new(from);
    }

    public readonly struct Callable
    {
        readonly GodotObject target;
        readonly string method;
        readonly Delegate action;
        public Callable(GodotObject target, StringName method) => (this.target, this.method) = (target, method);
        Callable(Delegate action) => (target, this.action) = (action.Target as GodotObject, action);
        public static Callable From<T0>(Action<T0> action) => new(action);
        internal GodotObject Target => target;

        internal void Call(params Variant[] args)
        {
            var values = Array.ConvertAll(args, arg => arg.Obj);
            if (action != null) action.DynamicInvoke(values);
            else target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, values);
        }
    }

    public class GodotObject
    {
        internal bool freed;
        readonly List<(string signal, Callable callable)> connections = new();

        public static bool IsInstanceValid(GodotObject instance) => instance != null && !instance.freed;

        /// <summary>
        /// Unlike Godot, connecting the same callable twice is not refused, so it then runs twice,
        /// and connections to a freed object are kept and still called.
        /// </summary>
        public void Connect(StringName signal, Callable callable) => connections.Add((signal, callable));

        public void EmitSignal(StringName signal, params Variant[] args)
        {
            RaiseGodotClassSignalCallbacks(new godot_string_name(signal), new NativeVariantPtrArgs(args));
            foreach (var (name, callable) in connections.ToArray())
                if (name == signal.ToString()) callable.Call(args);
        }

        /// <summary>
        /// Falls back to a public C# property found by name, ignoring case; an unknown name throws
        /// here, where Godot's Get gives a nil Variant.
        /// </summary>
        public Variant Get(StringName property) => GetGodotClassPropertyValue(new godot_string_name(property), out var value)
            ? new(value.Obj) : new(Property(property).GetValue(this));
        /// <summary>
        /// Unlike Godot, the generated setter is skipped, so only public C# properties can be set,
        /// not exported fields, and an unknown name throws.
        /// </summary>
        public void Set(StringName property, Variant value) => Property(property).SetValue(this, value.Obj);
        System.Reflection.PropertyInfo Property(string name) =>
            GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

        protected virtual void RaiseGodotClassSignalCallbacks(in godot_string_name signal, NativeVariantPtrArgs args) { }
        protected virtual bool HasGodotClassSignal(in godot_string_name signal) => false;
        protected virtual bool SetGodotClassPropertyValue(in godot_string_name name, in godot_variant value) => false;
        protected virtual bool GetGodotClassPropertyValue(in godot_string_name name, out godot_variant value)
        {
            value = default;
            return false;
        }
        protected virtual void SaveGodotObjectData(Bridge.GodotSerializationInfo info) { }
        protected virtual void RestoreGodotObjectData(Bridge.GodotSerializationInfo info) { }

        public class SignalName { }
        public class PropertyName { }
    }
}

namespace Godot.NativeInterop
{
    public readonly struct godot_string_name(string name)
    {
        public static bool operator ==(godot_string_name left, StringName right) => left.ToString() == right.ToString();
        public static bool operator !=(godot_string_name left, StringName right) => !(left == right);
        public override string ToString() => name;
    }

    public readonly struct godot_variant(object obj)
    {
        internal object Obj => obj;
    }

    public readonly ref struct NativeVariantPtrArgs(Variant[] args)
    {
        public int Count => args.Length;
        public godot_variant this[int index] => new(args[index].Obj);
    }

    public static class VariantUtils
    {
        public static T ConvertTo<T>(in godot_variant variant) => (T)variant.Obj;
        public static godot_variant CreateFrom<T>(in T from) => new(from);
        public static T[] ConvertToSystemArrayOfGodotObject<T>(in godot_variant variant) where T : GodotObject => (T[])variant.Obj;
        public static godot_variant CreateFromSystemArrayOfGodotObject<T>(T[] from) where T : GodotObject => new(from);
    }
}

namespace Godot.Bridge
{
    public record PropertyInfo(Variant.Type type, StringName name, PropertyHint hint, string hintString, PropertyUsageFlags usage, bool exported);

    public record MethodInfo(StringName name, PropertyInfo returnVal, MethodFlags flags, List<PropertyInfo> arguments, List<Variant> defaultArguments);

    public class GodotSerializationInfo
    {
        readonly Dictionary<string, object> properties = new(), signals = new();

        public void AddProperty(StringName name, Variant value) => properties[name] = value;
        public void AddSignalEventDelegate(StringName name, Delegate eventDelegate) => signals[name] = eventDelegate;

        public bool TryGetProperty(StringName name, out Variant value)
        {
            var found = properties.TryGetValue(name, out var property);
            value = found ? (Variant)property : default;
            return found;
        }

        public bool TryGetSignalEventDelegate<T>(StringName name, out T value) where T : Delegate
        {
            var found = signals.TryGetValue(name, out var signal);
            value = signal as T;
            return found;
        }
    }
}
