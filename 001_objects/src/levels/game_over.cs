/*
 * Loads the start scene on the frame jump is first pressed.
 */
using Godot;

public partial class game_over : Node2D
{
  public override void _Process(double delta)
  {
    if (Input.IsActionJustPressed("jump")) {
      GetTree().ChangeSceneToFile("res://levels/start.tscn");
    }
  }
}
