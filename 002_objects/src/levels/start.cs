using Godot;

public partial class start : Node2D
{
  public override void _Process(double delta)
  {
	if (Input.IsActionPressed("accelerate"))
    {
        globals globals = (globals)GetNode("/root/globals");
        // NextLevel increments the shared index before loading, so this loads the entry after
        // index 0.
        globals.NextLevel();
    }
  }
}
