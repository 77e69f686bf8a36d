// The start of part 001 on the stand-in engine (stubs/): it builds the scenes that the part's
// scripts open, as its .tscn files would, and runs the loop on the part's project.godot.
using System;
using System.Collections.Generic;
using System.IO;
using Godot;

public static class Host
{
    static readonly Dictionary<string, Func<Node>> Files = new()
    {
        ["res://levels/start.tscn"] = () => new start(),
        ["res://levels/level_base.tscn"] = Level,
        ["res://levels/game_over.tscn"] = () => new game_over(),
    };

    public static Game Start() =>
        new(Path.Combine(AppContext.BaseDirectory, "001_objects/project.godot"), typeof(Host).Assembly, Files);

    static void Main() => Start().Run(Console.In);

    static Node Level()
    {
        var player = new player { MaxThrust = 600, RotationSpeed = 10, Inertia = 100_000 };
        var level = Scenes.Level(new level_base(), player, "Player", new rope(), new destination());
        level.SuccessMessageTimer.On("timeout", level, "_on_helper_timer_timeout");
        player.Add(new AudioStreamPlayer2D(), "EngineSound");
        for (var i = 1; i <= 2; i++)
        {
            var container = level.Add(new container { Position = new Vector2(100 * i, 0) }, "Container" + i);
            var shape = new RectangleShape2D { Size = new Vector2(60, 10) };
            container.TopCollider().Add(new CollisionShape2D { Shape = shape }, "CollisionShape2D");
            container.Add(new Area2D(), "BottomCollider");
        }
        level.Add(new Node2D(), "StartingArea").Helipad(new helipad(), "HeliPad");
        return level;
    }
}
