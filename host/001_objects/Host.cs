// The start of part 001 on the stand-in engine: its scenes, then the loop on its project.godot.
using System;
using System.Collections.Generic;
using Godot;

public static class Host
{
    static readonly Dictionary<string, Func<Node>> Files = new()
    {
        ["res://levels/start.tscn"] = () => new start(),
        ["res://levels/level_base.tscn"] = Level,
        ["res://levels/game_over.tscn"] = () => new game_over(),
    };

    public static Game Start() => Scenes.Start("001_objects", Files);

    static void Main() => Start().Run(Console.In);

    /// <summary>
    /// Builds level_base. Scenes.Level adds the nodes every level shares, then this method adds the
    /// engine sound, two containers and the starting pad.
    /// </summary>
    static Node Level()
    {
        var player = new player { MaxThrust = 600, RotationSpeed = 10, Inertia = 100_000 };
        var level = Scenes.Level(new level_base(), player, "Player", new rope(), new destination());
        level.SuccessMessageTimer.On("timeout", level, "_on_helper_timer_timeout");
        player.Add(new AudioStreamPlayer2D(), "EngineSound");
        for (var i = 1; i <= 2; i++)
        {
            // i = 1 gives Container1 at (100, 0) and i = 2 gives Container2 at (200, 0); the 60 by
            // 10 box goes on each container's top collider.
            var container = level.Add(new container { Position = new Vector2(100 * i, 0) }, "Container" + i);
            var shape = new CollisionShape2D { Shape = new RectangleShape2D { Size = new Vector2(60, 10) } };
            container.TopCollider().Add(shape, "CollisionShape2D");
            container.Add(new Area2D(), "BottomCollider");
        }
        var helipad = level.Add(new Node2D(), "StartingArea").Add(new helipad(), "HeliPad");
        helipad.OnOverlap("body", helipad, "_on_body");
        return level;
    }
}
