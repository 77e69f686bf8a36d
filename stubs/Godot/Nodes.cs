// Stands in for Godot's node classes: what the parts' scripts and starts call, as Godot does it.
using Godot.Collections;

namespace Godot;

public class GodotObject
{
    readonly List<(StringName Signal, Callable Callable)> _connections = new();
    internal bool Freed;

    public static bool IsInstanceValid(GodotObject instance) => instance != null && !instance.Freed;

    /// <summary>
    /// Godot refuses a second connection of the same signal and callable, and refuses one to a
    /// signal the object lacks. This stub adds both, so a duplicate runs twice.
    /// </summary>
    public void Connect(StringName signal, Callable callable) => _connections.Add((signal, callable));

    public void Disconnect(StringName signal, Callable callable) => _connections.Remove((signal, callable));

    public void EmitSignal(StringName signal, params Variant[] args)
    {
        foreach (var connection in _connections.Where(c => c.Signal == signal).ToList())
            connection.Callable.Call(signal, args.Select(a => a.Obj).ToArray());
    }
}

public class Node : GodotObject
{
    readonly List<Node> _children = new();
    readonly List<StringName> _groups = new();
    Node _parent;
    internal SceneTree Tree;

    /// <summary>
    /// A new node takes its class's name at once here. Godot leaves the name empty and makes one up
    /// when the node is added.
    /// </summary>
    public Node() => Name = GetType().Name;

    public StringName Name;
    public string SceneFilePath = "";

    public virtual void _Ready() { }
    public virtual void _Process(double delta) { }
    public virtual void _PhysicsProcess(double delta) { }

    public SceneTree GetTree() => Tree ?? _parent?.GetTree();
    public Node GetParent() => _parent;
    public T GetParent<T>() where T : class => (T)(object)_parent;
    public Array<Node> GetChildren() => new(_children);
    public int GetChildCount() => _children.Count;
    public NodePath GetPath() => (_parent == null ? "/" : _parent.GetPath() + "/") + Name;
    public bool IsInGroup(StringName group) => _groups.Contains(group);
    public Array<StringName> GetGroups() => new(_groups);
    public void AddToGroup(StringName group) => _groups.Add(group);
    public void QueueFree() => GetTree()?.FreeQueue.Add(this);

    // A node that enters the tree gets _Ready, its children first.
    public void AddChild(Node node)
    {
        // Godot renames a child whose name a sibling already has. Here both keep the name, and
        // GetNode finds the first.
        _children.Add(node);
        node._parent = this;
        if (GetTree() != null)
            node.Ready();
    }

    public T GetNode<T>(NodePath path) where T : class => (T)(object)GetNode(path);

    public Node GetNode(NodePath path)
    {
        var absolute = path.Path.StartsWith('/');
        var names = path.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var node = !absolute ? this : names.FirstOrDefault() == "root" ? GetTree()?.Root : null;
        foreach (var name in names.Skip(absolute ? 1 : 0))
            node = node?._children.FirstOrDefault(c => c.Name == name);
        if (node == null)
            GD.PrintErr($"Node not found: \"{path}\" (relative to \"{GetPath()}\").");
        return node;
    }

    internal IEnumerable<Node> Subtree() => _children.ToList().SelectMany(c => c.Subtree()).Prepend(this);

    internal void Ready()
    {
        foreach (var child in _children.ToList())
            child.Ready();
        _Ready();
    }

    internal void Free()
    {
        _parent?._children.Remove(this);
        _parent = null;
        foreach (var node in Subtree())
            node.Freed = true;
    }
}

public class CanvasItem : Node { public bool Visible = true; public Color Modulate = new(1, 1, 1); }

public class Node2D : CanvasItem
{
    public Vector2 Position;
    public float Rotation;

    public float RotationDegrees
    {
        get => Rotation * 180 / MathF.PI;
        set => Rotation = value * MathF.PI / 180;
    }

    public Vector2 GlobalPosition
    {
        // Only the parents' positions are summed here; Godot also applies their rotation and
        // scale.
        get => GetParent() is Node2D parent ? parent.GlobalPosition + Position : Position;
        set => Position = GetParent() is Node2D parent ? value - parent.GlobalPosition : value;
    }

    /// <summary>
    /// Holds only the rotation, with no origin or scale, unlike Godot's Transform.
    /// </summary>
    public Transform2D Transform => new(Rotation);
}

public class CanvasLayer : Node { public bool Visible = true; }

public class Timer : Node
{
    public double WaitTime = 1;
    public bool OneShot;
    public bool Autostart;
    public double TimeLeft { get; private set; }

    public event Action Timeout
    {
        add => Connect("timeout", Callable.From(value));
        remove => Disconnect("timeout", Callable.From(value));
    }

    public override void _Ready()
    {
        if (Autostart)
            Start();
    }

    public void Start(double timeSec = -1)
    {
        if (timeSec > 0)
            WaitTime = timeSec;
        TimeLeft = WaitTime;
    }

    public void Stop() => TimeLeft = 0;

    internal void Tick(double delta)
    {
        if (TimeLeft > 0 && (TimeLeft -= delta) < 1e-9)
        {
            TimeLeft = OneShot ? 0 : WaitTime;
            EmitSignal("timeout");
        }
    }
}

public class Area2D : Node2D
{
    readonly HashSet<Node2D> _overlapping = new();

    public bool OverlapsBody(Node body) => _overlapping.Contains(body);

    // As Godot's physics reports an overlap that begins or ends.
    public void Overlap(Node2D other, bool entered)
    {
        _ = entered ? _overlapping.Add(other) : _overlapping.Remove(other);
        EmitSignal((other is Area2D ? "area_" : "body_") + (entered ? "entered" : "exited"), other);
    }
}

public class StaticBody2D : Node2D { }

public class RigidBody2D : Node2D
{
    Vector2 _force;
    float _torque;

    /// <summary>
    /// Godot's default inertia of 0 means one computed from the shapes; here the default is 1.
    /// </summary>
    public float Inertia = 1;
    public Vector2 LinearVelocity;
    public float AngularVelocity;
    public float LinearDamp;
    public float AngularDamp;

    public void ApplyCentralForce(Vector2 force) => _force += force;
    public void ApplyForce(Vector2 force) => _force += force;
    public void ApplyCentralImpulse(Vector2 impulse) => LinearVelocity += impulse;
    public void ApplyTorque(float torque) => _torque += torque;
    public void ApplyTorqueImpulse(float torque) => AngularVelocity += torque / Inertia;

    // One step of a plain integrator: no gravity, no collisions; forces last one step.
    internal void Integrate(float delta)
    {
        LinearVelocity = (LinearVelocity + _force * delta) * Math.Max(0, 1 - LinearDamp * delta);
        AngularVelocity = (AngularVelocity + _torque / Inertia * delta) * Math.Max(0, 1 - AngularDamp * delta);
        Position += LinearVelocity * delta;
        Rotation += AngularVelocity * delta;
        _force = default;
        _torque = 0;
    }
}

public class PinJoint2D : Node2D { public NodePath NodeA; public NodePath NodeB; public float Softness; }

public abstract class Shape2D { public abstract Rect2 GetRect(); }

public class RectangleShape2D : Shape2D
{
    public Vector2 Size;

    public override Rect2 GetRect() => new(Size);
}

public class CollisionShape2D : Node2D { public Shape2D Shape; }

public class AudioStreamPlayer2D : Node2D
{
    public float VolumeDb;
    public bool Playing { get; private set; }

    public void Play() => Playing = true;
    public void Stop() => Playing = false;
}

public class AudioStreamPlayer : Node { public bool Playing; }

public class GpuParticles2D : Node2D { public bool Emitting; }
