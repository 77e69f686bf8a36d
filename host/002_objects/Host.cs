// The start of part 002 on the stand-in engine: its scenes, then the loop on its project.godot.
using System;
using System.Collections.Generic;
using Godot;

/// <summary>
/// Maps each scene path of part 002 to a function that builds its nodes, and hands the table to
/// Scenes.Start. Every level path but the last gets a level from Level, with player, rope,
/// destination, two containers and a helipad. The first level also carries a start node.
/// </summary>
public static class Host
{
    static readonly Dictionary<string, Func<Node>> Files = new()
    {
        ["res://levels/game_over.tscn"] = () => new game_over(),
        ["res://ui/credits.tscn"] = () => new Node(),
        ["res://ui/mission_accomplished.tscn"] = () => new Node(),
    };

    public static Game Start()
    {
        foreach (var path in globals.Levels[..^1])
            Files[path] = Level;
        // Runs after the loop so it replaces the first path's entry; GetParent climbs from the
        // start node back to the level, which stays the scene's root.
        Files[globals.Levels[0]] = () => Level().Add(new start(), "start").GetParent();
        return Scenes.Start("002_objects", Files);
    }

    static void Main() => Start().Run(Console.In);

    // The helipad stands above the ground that the containers stand on.
    static Node Level()
    {
        var player = new player();
        var destination = new destination();
        var level = Scenes.Level(new level_base(), player, "player", new rope(), destination);
        level.SuccessMessageTimer.On("timeout", level, "_on_helper_timer_timeout");
        // Unbind(1) drops the signal's one argument before TrigSuccess is called.
        destination.Connect("ContainerEntered", new Callable(level, "TrigSuccess").Unbind(1));
        player.Add(new AudioStreamPlayer2D(), "Engine");
        for (var i = 1; i <= 2; i++)
        {
            var container = level.Add(new container { Position = new Vector2(100 * i, 100) }, "Container" + i, "Container");
            container.TopCollider("ContainerCollider");
            container.Add(new CollisionShape2D(), "CollisionShape2D");
        }
        level.Helipad(new helipad { Position = new Vector2(0, -50) }, "Helipad", "Helipad");
        return level;
    }
}
