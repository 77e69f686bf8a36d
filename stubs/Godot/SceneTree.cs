// Stands in for Godot's SceneTree: the node tree, its frames, its groups and its scene changes.
using Godot.Collections;

namespace Godot;

public class SceneTree
{
    readonly IReadOnlyDictionary<string, Func<Node>> _scenes;
    string _pending;
    internal readonly List<Node> FreeQueue = new();

    public SceneTree(IReadOnlyDictionary<string, Func<Node>> scenes)
    {
        _scenes = scenes;
        Root.Tree = this;
    }

    public Node Root { get; } = new() { Name = "root" };
    public Node CurrentScene { get; private set; }

    public Error ChangeSceneToFile(string path)
    {
        if (!path.StartsWith("res://"))
            path = "res://" + path;
        // A path can be opened only if the dictionary holds a factory for it; no file is read.
        if (!_scenes.ContainsKey(path))
        {
            GD.PrintErr($"Cannot open file '{path}'.");
            return Error.CantOpen;
        }
        _pending = path;
        return Error.Ok;
    }

    public Error ReloadCurrentScene() => ChangeSceneToFile(CurrentScene.SceneFilePath);

    public Array<Node> GetNodesInGroup(StringName group) =>
        new(Root.Subtree().Where(n => n.IsInGroup(group)));

    public Node GetFirstNodeInGroup(StringName group) => GetNodesInGroup(group).FirstOrDefault();

    // One frame at 60 a second: process, physics, timers, then what was deferred to its end.
    internal void Frame()
    {
        // Godot passes _Process the measured frame time; here every frame takes a fixed sixtieth
        // of a second.
        const double delta = 1.0 / 60;
        foreach (var node in Root.Subtree())
            node._Process(delta);
        foreach (var node in Root.Subtree())
            node._PhysicsProcess(delta);
        foreach (var body in Root.Subtree().OfType<RigidBody2D>())
            body.Integrate((float)delta);
        foreach (var timer in Root.Subtree().OfType<Timer>())
            timer.Tick(delta);
        foreach (var node in FreeQueue)
            node.Free();
        FreeQueue.Clear();
        Time.Frames++;
        if (_pending != null)
            OpenPending();
    }

    internal void OpenPending()
    {
        var path = _pending;
        _pending = null;
        CurrentScene?.Free();
        CurrentScene = _scenes[path]();
        CurrentScene.SceneFilePath = path;
        GD.Print($"[scene {path}]");
        Root.AddChild(CurrentScene);
    }
}
