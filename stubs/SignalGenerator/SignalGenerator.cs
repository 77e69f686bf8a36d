// Stands in for the one piece of Godot's C# source generator that the scripts rely on: for each
// [Signal] delegate void XEventHandler(...) in a class derived from GodotObject, it writes
// SignalName.X and an event X that connects its handlers to the signal.
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

[Generator]
public class SignalGenerator : IIncrementalGenerator
{
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var delegates = context.SyntaxProvider.ForAttributeWithMetadataName("Godot.SignalAttribute",
            (node, _) => node is DelegateDeclarationSyntax,
            (attributed, _) => (INamedTypeSymbol)attributed.TargetSymbol);
        context.RegisterSourceOutput(delegates.Collect(), (output, signals) =>
        {
            foreach (var owner in signals.GroupBy(d => d.ContainingType, SymbolEqualityComparer.Default))
            {
                var type = (INamedTypeSymbol)owner.Key;
                if (!IsGodotObject(type))
                    continue;
                var names = owner.Select(d => d.Name).Where(n => n.EndsWith("EventHandler"))
                    .Select(n => n.Substring(0, n.Length - "EventHandler".Length)).ToList();
                var source = new StringBuilder($"partial class {type.Name}\n{{\n    public class SignalName\n    {{\n");
                foreach (var name in names)
                    source.AppendLine($"        public static readonly Godot.StringName {name} = \"{name}\";");
                source.AppendLine("    }");
                foreach (var name in names)
                    source.AppendLine($"    public event {name}EventHandler {name}\n    {{\n" +
                        $"        add => Connect(SignalName.{name}, Godot.Callable.From(value));\n" +
                        $"        remove => Disconnect(SignalName.{name}, Godot.Callable.From(value));\n    }}");
                source.AppendLine("}");
                output.AddSource($"{type.Name}.Signals.g.cs", source.ToString());
            }
        });
    }

    static bool IsGodotObject(INamedTypeSymbol type)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.ToDisplayString() == "Godot.GodotObject")
                return true;
        return false;
    }
}
