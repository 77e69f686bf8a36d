/*
 * Sets PlayerLanded while a player body is inside the area and clears it when the player leaves.
 */
using Godot;

public partial class helipad : Area2D
{
  public bool PlayerLanded = false;

  public void _on_body_entered(Node2D body) {
    if (body is player)
      PlayerLanded = true;
  }

  public void _on_body_exited(Node2D body) {
    if (body is player)
      PlayerLanded = false;
  }
}
