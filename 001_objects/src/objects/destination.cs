/*
 * A drop zone that sets InDestination on a crate whose top sensor enters its area and clears it on
 * exit, signalling both events with itself as the argument.
 */
using Godot;

public partial class destination : StaticBody2D
{
  [Signal] public delegate void ContainerEnteredEventHandler(Area2D node);
  [Signal] public delegate void ContainerExitedEventHandler(Area2D node);

  public container Container;

  public void _on_area_2d_area_entered(Area2D area) {
    if (area.Name == "TopCollider") {
      Container = area.GetParent<container>();
      Container.InDestination = true;
      EmitSignal(SignalName.ContainerEntered, this);
    }
  }

  public void _on_area_2d_area_exited(Area2D area) {
    if (area.Name == "TopCollider") {
	// The exit signal fires before the flag is cleared.
	EmitSignal(SignalName.ContainerExited, this);
      area.GetParent<container>().InDestination = false;
        Container = null;
    }
  }
}
