using Godot;
using System.Linq;

public partial class level_base : Node2D
{
  [Export] public CanvasLayer SuccessMessage;
  [Export] public Godot.Timer SuccessMessageTimer;
  public container[] Containers;
  public helipad Helipad;

  private bool _success = false;

  // Called when the node enters the scene tree for the first time.
  public override void _Ready()
  {
    // Only direct children that are containers are tracked; nested ones are ignored.
    Containers = GetChildren().Select(c => c as container).Where(n => n != null).ToArray();
    Helipad = GetNode<helipad>("StartingArea/HeliPad");
  }

  // Called every frame. 'delta' is the elapsed time since the previous frame.
  public override void _Process(double delta)
  {
    // With no containers All is true, so landing alone succeeds.
    if (Helipad.PlayerLanded
      && Containers.All(c => c.InDestination)) {
      if (!_success)
        TrigSuccess();
    } else if (!_success) {
      SuccessMessage.Visible = false;
      SuccessMessageTimer.Stop();
    }
  }

  public void TrigSuccess() {
    // to make sure containers are rending their 'InDestination' before trigger success
    _success = true;
    SuccessMessageTimer.Start();
  }

  public void _on_helper_timer_timeout() {
    SuccessMessage.Visible = true;
  }
}
