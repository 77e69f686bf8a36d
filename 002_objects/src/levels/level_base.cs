/*
 * Runs a level. On ready it gathers every Container-group node and the first Helipad node. Each
 * accelerate press then checks every container for the loss case and restarts the level on a
 * match. Success shows a message, and that timer's timeout hides it and advances the level.
 */
using Godot;
using System.Linq;

public partial class level_base : Node2D
{
    [Export]
    public CanvasLayer SuccessMessage;

    [Export]
    public Timer SuccessMessageTimer;

    public container[] Containers;
    public helipad Helipad;
    bool _success;

    public override void _Ready()
    {
        // Cast throws if any node in the group is not a container.
        Containers = GetTree().GetNodesInGroup("Container").Cast<container>().ToArray();
        Helipad = (helipad)GetTree().GetFirstNodeInGroup("Helipad");
    }

    public override void _Process(double delta)
    {
        // Check loss condition:
        if (Input.IsActionJustPressed("accelerate"))
        {
            foreach (container container in Containers)
            {
                int stack = 0;

                container.GetStackedContainerCount(ref stack);
                GD.Print(container.Name, ": ", stack);
                // Loss means the player has landed while this container is hooked, outside a
                // destination, below the helipad (larger Y is lower in Godot 2D) and carrying
                // nothing stacked on top.
                if (Helipad.PlayerLanded && container.Attached == true && container.InDestination == false && container.GlobalPosition.Y > Helipad.GlobalPosition.Y && stack == 0)
                {
                    var globalService = (globals)GetNode("/root/globals");
                    globalService.RestartGame();
                    GD.Print("you lost!");
                }
            }
        }
    }

    public void _on_helper_timer_timeout()
    {
        SuccessMessage.Visible = false;

        globals globals = (globals)GetNode("/root/globals");
        globals.NextLevel();
    }

    void TrigSuccess()
    {
        SuccessMessage.Visible = true;
        SuccessMessageTimer.Start();
    }
}
