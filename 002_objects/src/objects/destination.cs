/*
 * A drop zone that flags containers as in or out as their collider areas enter or leave. It
 * remembers the latest one to enter and signals arrival and departure.
 */
using Godot;

public partial class destination : StaticBody2D
{
    [Signal]
    public delegate void ContainerEnteredEventHandler(Area2D node);

    [Signal]
    public delegate void ContainerExitedEventHandler(Area2D node);

    public container Container = null;

    public void _on_area_2d_area_entered(Area2D area)
    {
        if (area.IsInGroup("ContainerCollider"))
        {

            // A later arrival replaces the remembered container. The earlier one keeps its flag
            // until its own area leaves, which clears it here while the remembered one is valid.
            Container = (container)area.GetParent();
            Container.InDestination = true;
            EmitSignal(nameof(ContainerEntered), new Area2D());
        }
    }

    public void _on_area_2d_area_exited(Area2D area)
    {

        if (area.IsInGroup("ContainerCollider"))
        {
            if (IsInstanceValid(Container))
            {
                container containerNode = (container)area.GetParent();
                containerNode.InDestination = false;

                if (containerNode == Container)
                {
                    Container.InDestination = false;
                    EmitSignal(nameof(ContainerExited));
                }
            }
        }
    }
}
