/*
 * Sets InDestination on containers whose area enters the zone and tints them green, then clears
 * the flag and the tint when they leave; both events are re-emitted as signals.
 */
using Godot;

public partial class destination : StaticBody2D
{
    public container Container;
    [Signal] public delegate void ContainerEnteredEventHandler(Area2D node);
    [Signal] public delegate void ContainerExitedEventHandler(Area2D node);

    public void _on_area_2d_area_entered(Area2D area)
	{
		GD.Print("Container detected");
        Container = area.GetParent() as container;
        // Emitted before the null check, so the signal fires for any entering area, not only
        // containers.
        EmitSignal(SignalName.ContainerEntered, area);

		if(Container!=null)
		{
			Container.InDestination = true;
			Container.Modulate = Color.FromHtml("74dd00");
		}
	}
	
	public void _on_area_2d_area_exited(Area2D area)
	{
		GD.Print("Container left");
		Container = area.GetParent() as container;
		if(Container!=null)
		{
			Container.InDestination = false;
			Container.Modulate = Color.FromHtml("ffffff");
		}
        Container=null;
        EmitSignal(SignalName.ContainerExited, area);
    }
}
