/*
 * A physics container that records one container resting on its top collider, plus hooked and
 * in-destination flags. The stack links form a chain that the count walks upward.
 */
using Godot;

public partial class container : RigidBody2D
{
    public bool Attached = false;
    public bool InDestination = false;

    public container StackedContainer = null;

    public void _on_top_collider_area_entered(Area2D area)
    {
        if (StackedContainer == null)
        {
            if (area.IsInGroup("ContainerCollider"))
            {
                StackedContainer = (container)area.GetParent();
            }
        }
    }

    public void _on_top_collider_area_exited(Area2D area)
    {
        if (StackedContainer != null)
        {
            // The link clears only when the leaving area belongs to the tracked container and that
            // container still has at least two children.
            if (StackedContainer.GetChildCount() >= 2)
            {
                Node containerNode = area.GetParent();

                if (IsInstanceValid(StackedContainer))
                {
                    if (containerNode == StackedContainer)
                    {
                        StackedContainer = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one per container above by recursing up the chain. With two stacked above and a start
    /// of 0, count ends at 2.
    /// </summary>
    public void GetStackedContainerCount(ref int count)
    {
        if (StackedContainer != null)
        {
            count++;
            StackedContainer.GetStackedContainerCount(ref count);
        }
    }

}
