/*
 * Ties a container body to the rope by pointing two pin joints at it, and tints the rope end and
 * emits a signal while a body overlaps the attachment area.
 */
using Godot;

public partial class rope : Node2D
{
    [Export]
    public Node2D RopeEnd;
    [Export]
    public Area2D AttachmentPoint;
    [Export]
    public PinJoint2D AttachmentJoint1;
    [Export]
    public PinJoint2D AttachmentJoint2; 

    [Signal]
    public delegate void AttachmentEnteredEventHandler();
    [Signal]
    public delegate void AttachmentExitedEventHandler();
    /// <summary>
    /// Both joints take the same body path, so the container is pinned at two points; the Attached
    /// flag is set only for bodies of type container.
    /// </summary>
    public void AttachContainer(RigidBody2D container) {
        AttachmentJoint1.NodeB = container.GetPath();
        AttachmentJoint2.NodeB = container.GetPath();
        if (container is container attached) attached.Attached = true;
    }
    /// <summary>
    /// Clearing NodeB on both joints frees the body from the rope.
    /// </summary>
    public void DetachContainer(RigidBody2D container) {
        AttachmentJoint1.NodeB = null;
        AttachmentJoint2.NodeB = null;
        if (container is container detached) detached.Attached = false;
    }

	public void _on_attachment_point_body_entered(Node2D body) {
        RopeEnd.Modulate = Color.FromHtml("74dd00");
        EmitSignal(SignalName.AttachmentEntered, body);
    }
	/// <summary>
	/// White modulate removes the tint from the rope end.
	/// </summary>
	public void _on_attachment_point_body_exited(Node2D body) {
        RopeEnd.Modulate = Color.FromHtml("ffffff");
        EmitSignal(SignalName.AttachmentExited, body);
    }
}
