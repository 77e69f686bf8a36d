/*
 * A rope node with an end sensor and two pin joints. Bodies entering or leaving the sensor are
 * re-emitted as signals, and a crate is held by pointing the second joint's NodeB at it.
 */
using Godot;

public partial class rope : Node2D
{
  [Signal] public delegate void AttachmentEnteredEventHandler();
  [Signal] public delegate void AttachmentExitedEventHandler();

  [Export] public Node2D RopeEnd;
  [Export] public Area2D AttachmentPoint;
  [Export] public PinJoint2D AttachmentJoint1;
  [Export] public PinJoint2D AttachmentJoint2;

  public void AttachContainer(RigidBody2D container) {
    AttachmentJoint2.NodeB = container.GetPath();
  }

  public void DetachContainer(RigidBody2D container) {
    // Clearing NodeB frees whatever body is pinned, regardless of the argument.
    AttachmentJoint2.NodeB = null;
  }

  public void _on_attachment_point_body_entered(Node2D body) {
    EmitSignal(SignalName.AttachmentEntered, body);
  }

  public void _on_attachment_point_body_exited(Node2D body) {
    EmitSignal(SignalName.AttachmentExited, body);
  }
}
