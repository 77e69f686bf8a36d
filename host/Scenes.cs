// What .tscn files give Godot: named nodes in groups, exports set and signals connected by name.
using System;
using System.Collections.Generic;
using Godot;

static class Scenes
{
    public static Game Start(string part, Dictionary<string, Func<Node>> files) =>
        new(AppContext.BaseDirectory + part + "/project.godot", typeof(Scenes).Assembly, files);

    /// <summary>
    /// Name and groups are set before AddChild, so a _Ready that AddChild runs for a parent already
    /// in a tree sees them. The child is returned for chaining.
    /// </summary>
    public static T Add<T>(this Node parent, T child, string name, params string[] groups) where T : Node
    {
        child.Name = name;
        foreach (var group in groups)
            child.AddToGroup(group);
        parent.AddChild(child);
        return child;
    }

    /// <summary>
    /// The target method is looked up by name only when the signal fires, so a misspelt name shows
    /// up then as a printed error, not here.
    /// </summary>
    public static void On(this GodotObject source, string signal, GodotObject target, string method) =>
        source.Connect(signal, new Callable(target, method));

    // The signal's _entered and _exited both, to the method's.
    public static void OnOverlap(this GodotObject source, string signal, GodotObject target, string method)
    {
        source.On(signal + "_entered", target, method + "_entered");
        source.On(signal + "_exited", target, method + "_exited");
    }

    // A child of parent, set as owner's exported member of the same name.
    static T Export<T>(this Node owner, Node parent, T child, string name) where T : Node
    {
        // owner needs a public instance field called name, because GetField without flags finds
        // only public ones. The child goes under parent, which need not be owner.
        owner.GetType().GetField(name).SetValue(owner, parent.Add(child, name));
        return child;
    }

    // What every level holds: the success message and timer, the player, its rope, a destination.
    public static T Level<T>(T level, Node2D player, string playerName, Node2D rope, Node2D destination) where T : Node
    {
        level.Export(level, new CanvasLayer { Visible = false }, "SuccessMessage");
        level.Export(level, new Timer { OneShot = true }, "SuccessMessageTimer");
        level.Add(player, playerName);
        player.Export(player, new Node2D { Visible = false }, "FireLeft");
        player.Export(player, new Node2D { Visible = false }, "FireRight");
        player.Export(player, rope, "Rope");
        var end = rope.Export(rope, new RigidBody2D { Position = new Vector2(0, 100) }, "RopeEnd");
        // AttachmentPoint sits under RopeEnd in the tree, giving
        // playerName/Rope/RopeEnd/AttachmentPoint, yet it is stored on the rope, whose methods
        // receive its overlaps.
        rope.Export(end, new Area2D(), "AttachmentPoint").OnOverlap("body", rope, "_on_attachment_point_body");
        rope.Export(rope, new PinJoint2D(), "AttachmentJoint1");
        rope.Export(rope, new PinJoint2D(), "AttachmentJoint2");
        rope.On("AttachmentEntered", player, "_on_rope_attachment_entered");
        rope.On("AttachmentExited", player, "_on_rope_attachment_exited");
        // Overlaps of other areas with Destination/Area2D reach the destination's
        // _on_area_2d_area_entered and _on_area_2d_area_exited.
        level.Add(destination, "Destination").Add(new Area2D(), "Area2D").OnOverlap("area", destination, "_on_area_2d_area");
        return level;
    }

    /// <summary>
    /// Adds the TopCollider area and returns it, so the caller can give it a shape.
    /// </summary>
    public static Area2D TopCollider(this Node2D container, params string[] groups)
    {
        var top = container.Add(new Area2D(), "TopCollider", groups);
        top.OnOverlap("area", container, "_on_top_collider_area");
        return top;
    }

    /// <summary>
    /// Only body_entered is connected here, so leaving the pad raises nothing.
    /// </summary>
    public static void Helipad(this Node parent, Node2D helipad, string name, params string[] groups) =>
        parent.Add(helipad, name, groups).On("body_entered", helipad, "_on_body_entered");
}
