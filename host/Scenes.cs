// What a part's .tscn files give Godot, for the starts that build those scenes in code: named
// nodes in groups, exported members set by name, signals connected to methods by name.
using Godot;

static class Scenes
{
    public static T Add<T>(this Node parent, T child, string name, params string[] groups) where T : Node
    {
        child.Name = name;
        foreach (var group in groups)
            child.AddToGroup(group);
        parent.AddChild(child);
        return child;
    }

    public static void On(this GodotObject source, string signal, GodotObject target, string method) =>
        source.Connect(signal, new Callable(target, method));

    static T Export<T>(this Node node, string member, T value)
    {
        node.GetType().GetField(member).SetValue(node, value);
        return value;
    }

    // The layout every level shares: the success message and its timer, the player with its
    // flames and its rope, and a destination.
    public static T Level<T>(T level, Node2D player, string playerName, Node2D rope, Node2D destination) where T : Node
    {
        level.Export("SuccessMessage", level.Add(new CanvasLayer { Visible = false }, "SuccessMessage"));
        level.Export("SuccessMessageTimer", level.Add(new Timer { OneShot = true }, "SuccessMessageTimer"));
        level.Add(player, playerName);
        player.Export("FireLeft", player.Add(new Node2D { Visible = false }, "FireLeft"));
        player.Export("FireRight", player.Add(new Node2D { Visible = false }, "FireRight"));
        player.Export("Rope", player.Add(rope, "Rope"));
        var end = rope.Export("RopeEnd", rope.Add(new RigidBody2D { Position = new Vector2(0, 100) }, "RopeEnd"));
        var point = rope.Export("AttachmentPoint", end.Add(new Area2D(), "AttachmentPoint"));
        point.On("body_entered", rope, "_on_attachment_point_body_entered");
        point.On("body_exited", rope, "_on_attachment_point_body_exited");
        rope.Export("AttachmentJoint1", rope.Add(new PinJoint2D(), "AttachmentJoint1"));
        rope.Export("AttachmentJoint2", rope.Add(new PinJoint2D(), "AttachmentJoint2"));
        rope.On("AttachmentEntered", player, "_on_rope_attachment_entered");
        rope.On("AttachmentExited", player, "_on_rope_attachment_exited");
        var area = level.Add(destination, "Destination").Add(new Area2D(), "Area2D");
        area.On("area_entered", destination, "_on_area_2d_area_entered");
        area.On("area_exited", destination, "_on_area_2d_area_exited");
        return level;
    }

    public static Area2D TopCollider(this Node2D container, params string[] groups)
    {
        var top = container.Add(new Area2D(), "TopCollider", groups);
        top.On("area_entered", container, "_on_top_collider_area_entered");
        top.On("area_exited", container, "_on_top_collider_area_exited");
        return top;
    }

    public static void Helipad(this Node parent, Node2D helipad, string name, params string[] groups) =>
        parent.Add(helipad, name, groups).On("body_entered", helipad, "_on_body_entered");
}
