// Stands in for the piece of Godot's source generator that the scripts use: for each [Signal]
// delegate void XEventHandler(...) of a class, SignalName.X and an event X.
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
                var names = owner.Select(d => d.Name.Substring(0, d.Name.Length - "EventHandler".Length)).ToList();
                // Godot's generated SignalName derives from the base class's SignalName, so
                // inherited names are reachable through it. This one is a plain class holding only
                // the class's own signals.
                var source = new StringBuilder($"partial class {owner.Key.Name}\n{{\n    public class SignalName\n    {{\n");
                foreach (var name in names)
                    source.Append($"        public static readonly Godot.StringName {name} = \"{name}\";\n");
                source.Append("    }\n");
                foreach (var name in names)
                    source.Append($"    public event {name}EventHandler {name} {{ add => Connect(SignalName.{name}, " +
                        $"Godot.Callable.From(value)); remove => Disconnect(SignalName.{name}, Godot.Callable.From(value)); }}\n");
                output.AddSource($"{owner.Key.Name}.Signals.g.cs", source.Append("}\n").ToString());
            }
        });
    }
}
