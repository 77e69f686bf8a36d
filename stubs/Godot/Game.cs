// Stands in for the Godot engine's main loop: it reads a part's project.godot (its main scene,
// autoloads and input actions), opens the main scene and runs the typed commands of the start.
using System.Reflection;
using System.Text.RegularExpressions;

namespace Godot;

public class Game
{
    public Game(string projectFile, Assembly scripts, IReadOnlyDictionary<string, Func<Node>> scenes)
    {
        var settings = new Dictionary<string, Dictionary<string, string>>();
        var section = settings[""] = new();
        foreach (var line in File.ReadLines(projectFile))
        {
            var match = Regex.Match(line, @"^\[(\w+)\]|^([\w/]+)=(.*)");
            if (match.Groups[1].Success)
                section = settings[match.Groups[1].Value] = new();
            else if (match.Groups[2].Success)
                section[match.Groups[2].Value] = match.Groups[3].Value.Trim('"');
        }
        Time.Frames = 0;
        Input.Load(settings["input"].Keys);
        Tree = new SceneTree(scenes);
        foreach (var (name, value) in settings["autoload"])
        {
            var path = value.TrimStart('*');
            var node = path.EndsWith(".cs")
                ? (Node)Activator.CreateInstance(scripts.GetType(Path.GetFileNameWithoutExtension(path)))
                : scenes[path]();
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
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                GD.PrintErr(e.Message);
            }
        }
    }

    public void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "press" or "release" when Enum.TryParse<Key>(words[1], out var key):
                Input.SetKey(key, words[0] == "press");
                break;
            case "press":
                Input.ActionPress(words[1]);
                break;
            case "release":
                Input.ActionRelease(words[1]);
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
            default:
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
        foreach (var member in node.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            if (member is FieldInfo field)
                GD.Print(field.Name, " = ", Text(field.GetValue(node)));
            else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                GD.Print(property.Name, " = ", Text(property.GetValue(node)));
        }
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
