/*
 * A cargo box that records which container rests on it through its top collider, and counts the
 * chain of boxes stacked above it.
 */
using Godot;

public partial class container : RigidBody2D
{	
	public bool Attached;
	public bool InDestination;

	public container StackedContainer;

    // Stacking check
	public void _on_top_collider_area_entered(Area2D area)
	{
		GD.Print("On top container entered");
		var container = area.GetParent() as container;
		if(container!=null)
		{
			StackedContainer = container;
			container.Modulate = Color.FromHtml("74dd00");
		}
	}
	
	public void _on_top_collider_area_exited(Area2D area)
	{
		GD.Print("On top container exited");
		var container = area.GetParent() as container;
		if(container!=null)
		{
			StackedContainer = null;
			container.Modulate = Color.FromHtml("ffffff");
		}
	}

    // Recursive check of stacked blocks, not the best but simple
    public void GetStackedContainerCount(ref int count)
    {
        // Adds one per container above this one by following each StackedContainer link upward; a
        // box with nothing on top adds nothing.
        if(StackedContainer!=null)
        {
            count++;
            StackedContainer.GetStackedContainerCount(ref count);
        }
    }


}
