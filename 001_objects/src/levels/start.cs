using Godot;

public partial class start : Node2D
{
  // Called every frame. 'delta' is the elapsed time since the previous frame.
  public override void _Process(double delta)
  {
    // A held jump starts the level, not only a fresh press.
    if (Input.IsActionPressed("jump")) {
      GetTree().ChangeSceneToFile("res://levels/level_base.tscn");
    }
  }
}
