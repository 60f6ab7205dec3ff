// Stands in for the Godot engine: its math types, random numbers and the GD helpers.
namespace Godot
{
    public record struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) => (X, Y) = (x, y);
        public static Vector2 Zero => new();
        public static Vector2 operator +(Vector2 left, Vector2 right) => new(left.X + right.X, left.Y + right.Y);
        public static Vector2 operator -(Vector2 left, Vector2 right) => new(left.X - right.X, left.Y - right.Y);
        public static Vector2 operator -(Vector2 vec) => new(-vec.X, -vec.Y);
        public static Vector2 operator *(Vector2 left, Vector2 right) => new(left.X * right.X, left.Y * right.Y);
        public static Vector2 operator *(Vector2 vec, float scale) => new(vec.X * scale, vec.Y * scale);
        public static Vector2 operator /(Vector2 vec, float divisor) => new(vec.X / divisor, vec.Y / divisor);
        public Vector2 Clamp(Vector2 min, Vector2 max) => new(Mathf.Clamp(X, min.X, max.X), Mathf.Clamp(Y, min.Y, max.Y));
        public Vector2 Lerp(Vector2 to, float weight) => this + (to - this) * weight;
        public override string ToString() => $"({X}, {Y})";
    }

    public struct Rect2(Vector2 position, Vector2 size)
    {
        public Vector2 Position = position, Size = size;
        public Rect2(float x, float y, float width, float height) : this(new(x, y), new(width, height)) { }
        Vector2 End => Position + Size;
        public bool HasPoint(Vector2 point) => point.X >= Position.X && point.Y >= Position.Y && point.X < End.X && point.Y < End.Y;
        public bool Intersects(Rect2 b) => Position.X < b.End.X && b.Position.X < End.X && Position.Y < b.End.Y && b.Position.Y < End.Y;
    }

    public struct Color(float r, float g, float b, float a = 1)
    {
        public float R = r, G = g, B = b, A = a;
    }

    public static class Mathf
    {
        public const float Pi = MathF.PI, Tau = MathF.Tau;
        public static float Abs(float s) => MathF.Abs(s);
        public static float Sin(float s) => MathF.Sin(s);
        public static float Round(float s) => MathF.Round(s);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float from, float to, float weight) => from + (to - from) * weight;
    }

    public class RandomNumberGenerator
    {
        Random random = new();
        public void Randomize() => random = new();
        public float Randf() => random.NextSingle();
    }

    public static class GD
    {
        static Random random = new();

        public static void Print(params object[] what) => Console.WriteLine(string.Concat(what));
        public static void Randomize() => random = new();
        public static uint Randi() => (uint)random.NextInt64(1L << 32);
        public static float Randf() => random.NextSingle();
        public static double RandRange(double from, double to) => from + random.NextDouble() * (to - from);

        /// <summary>
        /// Unlike Godot's GD.Load, which loads whatever resource the file holds, this always reads
        /// the file as a Texture2D, so asking for any other type gives null.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            var file = Path.Combine(AppContext.BaseDirectory, path.Replace("res://", ""));
            if (File.Exists(file)) return Texture2D.Read(path, file) as T;
            Console.Error.WriteLine($"ERROR: Cannot open file '{path}'.");
            return null;
        }
    }
}
