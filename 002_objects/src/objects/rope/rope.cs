/*
 * Rope tip that pins a container through two joints and reports containers entering or leaving its
 * attachment area. Attach points both joints from the rope end to the container; detach empties
 * their second node.
 */
using Godot;

public partial class rope : Node2D
{
    [Signal]
    public delegate void AttachmentEnteredEventHandler();

    [Signal]
    public delegate void AttachmentExitedEventHandler();

    [Export]
    public Node2D RopeEnd;

    [Export]
    public Area2D AttachmentPoint;

    [Export]
    public PinJoint2D AttachmentJoint1;

    [Export]
    public PinJoint2D AttachmentJoint2;

    public void AttachContainer(RigidBody2D container)
    {
        AttachmentJoint1.NodeA = RopeEnd.GetPath();
        AttachmentJoint1.NodeB = container.GetPath();
        AttachmentJoint2.NodeA = RopeEnd.GetPath();
        AttachmentJoint2.NodeB = container.GetPath();
    }

    public void DetachContainer(RigidBody2D container)
    {
        AttachmentJoint1.NodeB = null;
        AttachmentJoint2.NodeB = null;
    }

    public void _on_attachment_point_body_entered(Node2D body)
    {
        if (body.IsInGroup("Container"))
        {
            EmitSignal(nameof(AttachmentEntered), body);
        }
    }
    public void _on_attachment_point_body_exited(Node2D body)
    {
        // Exit is reported only when the body no longer overlaps and its Position.Y exceeds the
        // area's by more than 50. A container that slips out sideways or upward therefore stays
        // the candidate.
        if (AttachmentPoint.OverlapsBody(body) == false)
        {
            if (body.IsInGroup("Container"))
            {
                if (body.Position.Y > AttachmentPoint.Position.Y + 50)
                {
                    EmitSignal(nameof(AttachmentExited), body);
                }
            }
        }
    }
}
