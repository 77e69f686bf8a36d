// The start of part 003 on the stand-in engine: its scenes, then the loop on its project.godot.
using System;
using System.Collections.Generic;
using Godot;

public static class Host
{
    static readonly Dictionary<string, Func<Node>> Files = new()
    {
        ["res://levels/start.tscn"] = () => new start(),
        ["res://levels/game_over.tscn"] = () => new game_over(),
    };

    public static Game Start()
    {
        foreach (var path in globals.Levels[..^1])
            Files["res://" + path] = () => Level(path != globals.Levels[0]);
        return Scenes.Start("003_levels", Files);
    }

    static void Main() => Start().Run(Console.In);

    // The first level has no containers and no rope. The player stands nose up.
    static Node Level(bool withContainers)
    {
        var player = new player { HasRope = withContainers, Inertia = 10_000, RotationDegrees = -90 };
        var level = Scenes.Level(new level_base(), player, "Player", new rope(), new destination());
        level.Add(new Node2D(), "Helpers");
        level.Add(new Timer { OneShot = true, Autostart = true }, "HelperTimer").On("timeout", level, "_on_helper_timer_timeout");
        player.Add(new AudioStreamPlayer(), "AudioStreamPlayer");
        player.FireLeft.Add(new GpuParticles2D(), "Particles");
        player.FireRight.Add(new GpuParticles2D(), "Particles");
        var containers = level.Add(new Node2D(), "Containers");
        // withContainers is part of the loop condition, so the first level keeps an empty
        // Containers node.
        for (var i = 1; withContainers && i <= 2; i++)
            containers.Add(new container { Position = new Vector2(100 * i, 100) }, "Container" + i, "containers").TopCollider();
        level.Add(new Node2D(), "Helipad").Helipad(new helipad(), "HeliPad");
        return level;
    }
}
