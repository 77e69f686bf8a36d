// Stands in for Godot's main loop: it reads a part's project.godot and runs the start's commands.
using System.Reflection;
using System.Text.RegularExpressions;

namespace Godot;

public class Game
{
    public Game(string projectFile, Assembly scripts, IReadOnlyDictionary<string, Func<Node>> scenes)
    {
        var settings = new Dictionary<string, Dictionary<string, string>>();
        var section = new Dictionary<string, string>();
        foreach (var match in File.ReadLines(projectFile).Select(line => Regex.Match(line, @"^\[(\w+)\]|^([\w/]+)=""?\*?([^""]*)")))
        {
            if (match.Groups[1].Success)
                settings[match.Groups[1].Value] = section = new();
            else if (match.Groups[2].Success)
                section[match.Groups[2].Value] = match.Groups[3].Value;
        }
        Time.Frames = 0;
        // Only the action names of the input section reach Input, not the events that
        // project.godot binds to them.
        Input.Load(settings["input"].Keys);
        Tree = new SceneTree(scenes);
        foreach (var (name, path) in settings["autoload"])
        {
            // Godot instances an autoload from the file at its path; here only the file name
            // counts, as the name of a type in the scripts assembly.
            var node = (Node)Activator.CreateInstance(scripts.GetType(Path.GetFileNameWithoutExtension(path)));
            node.Name = name;
            Tree.Root.AddChild(node);
        }
        Open(settings["application"]["run/main_scene"]);
    }

    public SceneTree Tree { get; }

    public void Run(TextReader input)
    {
        for (var line = input.ReadLine(); line != null; line = input.ReadLine())
        {
            try { Command(line); }
            catch (Exception e) { GD.PrintErr(e.Message); }
        }
    }

    public void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "press" or "release":
                Input.Press(words[1], words[0] == "press");
                break;
            case "step":
                for (var i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
                    Tree.Frame();
                break;
            case "enter" or "exit":
                ((Area2D)Find(words[1])).Overlap((Node2D)Find(words[2]), words[0] == "enter");
                break;
            case "show":
                Show(Find(words[1]));
                break;
            case "scene":
                Open(words[1]);
                break;
            case not null:
                GD.PrintErr($"Unknown command: {line}");
                break;
        }
    }

    Node Find(string path) => Tree.CurrentScene.GetNode(path);

    void Open(string path)
    {
        if (Tree.ChangeSceneToFile(path) == Error.Ok)
            Tree.OpenPending();
    }

    static void Show(Node node)
    {
        foreach (var field in node.GetType().GetFields())
            GD.Print(field.Name, " = ", Text(field.GetValue(node)));
        foreach (var property in node.GetType().GetProperties())
            GD.Print(property.Name, " = ", Text(property.GetValue(node)));
    }

    static string Text(object value) => value switch
    {
        null => "null",
        Node node when !GodotObject.IsInstanceValid(node) => "<Freed Object>",
        Node node => node.GetPath().ToString(),
        IEnumerable<Node> nodes => $"[{string.Join(", ", nodes.Select(Text))}]",
        _ => value.ToString(),
    };
}
