/*
 * Checks every frame whether the level is won. With containers, every one must be in the
 * destination or stacked above one there. With no containers, the player must land on the helipad.
 * A win shows a message, and its timer then loads the next level.
 */
using Godot;
using System.Linq;

public partial class level_base : Node2D
{
	// === EXPOSED ===
	[Export] public CanvasLayer SuccessMessage;
	[Export] public Timer SuccessMessageTimer;
	
	// === SYS ===
	public container[] Containers;
	public helipad Helipad;
	bool _success = false;

	public override void _Ready()
	{
		Containers = GetNode("Containers").GetChildren().OfType<container>().ToArray();
		if(Containers.Length==0)
			Helipad = GetNode("Helipad").GetChildren().First() as helipad;
		SuccessMessageTimer.Timeout+= ()=> GetNode<globals>("/root/Globals").NextLevel();
	}

	// Called every frame. 'delta' is the elapsed time since the previous frame.
	public override void _Process(double delta)
	{
		// Once won, both the win check and the Restart key are skipped.
		if(_success)
		{
			return;
		}


		if(Containers.Length>0)
		{	
			var containersInDest = Containers.Where(x => x.InDestination).ToArray();
			GD.Print("Containers found: "+Containers.Length+" in dest: "+containersInDest.Length);
			// Example: 2 of 3 containers in the destination, one of them with the third on top,
			// gives 2 + 1 = 3, which equals the total and wins.
			var stackedCount = containersInDest.Length;
			foreach(var c in containersInDest)
				c.GetStackedContainerCount(ref stackedCount);
			if(stackedCount== Containers.Length)
			{
				TrigSuccess();
				return;
			}
		}
		else
		{
			if(Helipad.PlayerLanded)
			{
				TrigSuccess();
				return;
			}
		}
		if(Input.IsActionJustPressed("Restart"))
			GetTree().ReloadCurrentScene();
	}

	void TrigSuccess()
	{
		_success = true;
		SuccessMessage.Visible = true;
		SuccessMessageTimer.Start(-1);
	}
	public void _on_helper_timer_timeout()
	{
		var helpersNode = GetNode("Helpers");
		helpersNode?.QueueFree();
	}
}
