/*
 * A stackable crate body. When its top sensor meets another crate's area named BottomCollider
 * while it is tilted under 10 degrees, it moves to a spot above that crate, pins itself to it, and
 * sets that crate's StackedContainer to itself, forming a chain.
 */
using Godot;

public partial class container : RigidBody2D
{
  public bool Attached = false;
  public bool InDestination = false;
  public container StackedContainer;

  public void _on_top_collider_area_entered(Area2D area) {
    if (area.Name == "BottomCollider" && Mathf.Abs(RotationDegrees) < 10) {
      container otherContainer = area.GetParent<container>();

      // The offset is a sixth of the top collider's width; negative Y is upward.
      GlobalPosition = otherContainer.GlobalPosition + 
	new Vector2(0, -GetNode<CollisionShape2D>("TopCollider/CollisionShape2D").Shape.GetRect().Size.X / 6f);
      Rotation = otherContainer.Rotation;

      var joint = new PinJoint2D() {
	Name = "BottomConnectionJoint",
	NodeA = GetPath(),
	NodeB = otherContainer.GetPath(),
	Softness = 5
      };

      AddChild(joint);
      LinearDamp = 20;
      AngularDamp = 20;
      otherContainer.StackedContainer = this;
    }
  }

  public void _on_top_collider_area_exited(Area2D area) {
  }

  /// <summary>
  /// Adds one for this crate, then follows StackedContainer upward; e.g. a chain of three starting
  /// from zero ends at 3.
  /// </summary>
  public void GetStackedContainerCount(ref int count) {
     count++;
     StackedContainer?.GetStackedContainerCount(ref count);
  }
}
