/*
 * Test helpers. Start swaps console output for a fresh StringWriter kept in Output, builds the
 * part's Game and feeds it commands one at a time through Command. Tap holds an action for one
 * step, then releases it for another.
 */
using System;
using System.IO;
using Godot;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives a part as its start does: typed commands on its scenes and project.godot.
static class Part
{
    public static StringWriter Output;

    public static Game Start(Func<Game> start, params string[] commands)
    {
        Console.SetOut(Output = new StringWriter());
        return start().Run(commands);
    }

    public static Game Run(this Game game, params string[] commands)
    {
        foreach (var command in commands)
            game.Command(command);
        return game;
    }

    public static Game Tap(this Game game, string action) => game.Run($"press {action}", "step", $"release {action}", "step");

    public static T Get<T>(this Game game, string path) where T : class => game.Tree.CurrentScene.GetNode<T>(path);

    public static string Scene(this Game game) => game.Tree.CurrentScene.SceneFilePath;
}
