// Stands in for Godot's typed array (Godot.Collections.Array<T> of GodotSharp).
namespace Godot.Collections;

public class Array<T> : List<T>
{
    public Array(IEnumerable<T> items) : base(items) { }
}
