// Stands in for Godot's value types, attributes and static helpers that the parts' scripts call.
using System.Reflection;

namespace Godot;

public class ExportAttribute : Attribute { }

public class SignalAttribute : Attribute { }

public enum Error { Ok, CantOpen }

public enum Key { Shift }

public sealed record StringName(string Name)
{
    public static implicit operator StringName(string name) => new(name);
    public static implicit operator string(StringName name) => name?.Name;
    public static bool operator ==(StringName left, string right) => left?.Name == right;
    public static bool operator !=(StringName left, string right) => left?.Name != right;
    public override string ToString() => Name;
}

public sealed record NodePath(string Path)
{
    public static implicit operator NodePath(string path) => new(path);
    public override string ToString() => Path;
}

public readonly record struct Variant(object Obj)
{
    public static implicit operator Variant(GodotObject obj) => new(obj);
}

public readonly record struct Callable(GodotObject Target, StringName Method, Delegate Delegate = null, int Unbinds = 0)
{
    public static Callable From(Delegate handler) => new(null, null, handler);

    public Callable Unbind(int argCount) => this with { Unbinds = Unbinds + argCount };

    // With the signal's arguments less those unbound; a count the method does not take is an error.
    internal void Call(StringName signal, object[] args)
    {
        args = args[..Math.Max(0, args.Length - Unbinds)];
        var method = Delegate?.Method ?? Target.GetType().GetMethod(Method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        var expected = method?.GetParameters().Length ?? 0;
        if (method != null && expected == args.Length)
            method.Invoke(Delegate?.Target ?? Target, BindingFlags.DoNotWrapExceptions, null, args, null);
        else
            GD.PrintErr($"Error calling from signal '{signal}' to callable: '{Target?.GetType().Name}::{Method}': Method ",
                method == null ? "not found." : $"expected {expected} arguments, but called with {args.Length}.");
    }
}

public record struct Vector2(float X, float Y)
{
    public static readonly Vector2 Up = new(0, -1);
    public static readonly Vector2 Right = new(1, 0);

    public static Vector2 FromAngle(float angle) => new(MathF.Cos(angle), MathF.Sin(angle));
    public Vector2 Rotated(float angle) =>
        new(X * MathF.Cos(angle) - Y * MathF.Sin(angle), X * MathF.Sin(angle) + Y * MathF.Cos(angle));

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.X + b.X, a.Y + b.Y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.X - b.X, a.Y - b.Y);
    public static Vector2 operator *(Vector2 v, float s) => new(v.X * s, v.Y * s);
    public static Vector2 operator *(float s, Vector2 v) => v * s;
}

public readonly record struct Rect2(Vector2 Size);

public readonly record struct Transform2D(float Rotation)
{
    /// <summary>
    /// Rotates only, while Godot's basis also carries scale and skew.
    /// </summary>
    public Vector2 BasisXform(Vector2 v) => v.Rotated(Rotation);
}

public readonly record struct Color(float R, float G, float B)
{
    public static Color FromHtml(string rgb)
    {
        // Unlike Godot, this reads no leading # and no alpha, only exactly six hex digits; for
        // example, 74dd00 gives red as 0x74 / 255.
        float Channel(int i) => Convert.ToInt32(rgb.Substring(i * 2, 2), 16) / 255f;
        return new(Channel(0), Channel(1), Channel(2));
    }
}

public static class Mathf
{
    public static float Abs(float s) => Math.Abs(s);
    public static float Sign(float s) => Math.Sign(s);
    public static bool IsZeroApprox(float s) => Math.Abs(s) < 1e-6f;
}

public static class GD
{
    public static void Print(params object[] what) => Console.WriteLine(string.Concat(what));
    /// <summary>
    /// Godot's PrintErr writes to standard error. This stub prefixes "ERROR: " and writes to
    /// standard output, where Part.Output captures it.
    /// </summary>
    public static void PrintErr(params object[] what) => Print("ERROR: ", string.Concat(what));
}

public static class Time
{
    // Frames run so far, at 60 a second: the game clock.
    internal static long Frames;

    /// <summary>
    /// Godot counts real milliseconds since start, but this counts frames: 90 frames give 90 × 1000
    /// / 60 = 1500.
    /// </summary>
    public static ulong GetTicksMsec() => (ulong)(Frames * 1000 / 60);
}

// Actions are those of the part's project.godot; a change is "just" so for the one next frame.
public static class Input
{
    static Dictionary<string, (bool Pressed, long Frame)> Actions = new();
    static readonly HashSet<Key> Keys = new();

    internal static void Load(IEnumerable<string> actions)
    {
        Actions = actions.ToDictionary(a => a, _ => (false, -1L));
        Keys.Clear();
    }

    static (bool Pressed, long Frame) State(StringName action)
    {
        if (Actions.TryGetValue(action, out var state))
            return state;
        GD.PrintErr($"The InputMap action \"{action}\" doesn't exist.");
        return (false, -1);
    }

    public static bool IsActionPressed(StringName action) => State(action).Pressed;
    public static bool IsActionJustPressed(StringName action) => State(action) == (true, Time.Frames);
    public static bool IsActionJustReleased(StringName action) => State(action) == (false, Time.Frames);
    public static bool IsKeyPressed(Key key) => Keys.Contains(key);

    // A key by its name, else an action.
    internal static void Press(string name, bool pressed)
    {
        if (Enum.TryParse<Key>(name, out var key))
            _ = pressed ? Keys.Add(key) : Keys.Remove(key);
        else if (State(name).Pressed != pressed && Actions.ContainsKey(name))
            Actions[name] = (pressed, Time.Frames);
    }
}
