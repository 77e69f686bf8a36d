/*
 * Flies the player body. Each frame turns input into thrust and rotation values, shows or hides
 * the flame sprites, adjusts engine volume, and on jump release grabs or drops a crate through the
 * rope. Each physics step turns those values into force and torque. The rope attachment callbacks
 * track which body is currently in reach.
 */
using Godot;

public partial class player : RigidBody2D
{
  [Export] public bool HasRope = false;
  [Export] public int MaxThrust;
  [Export] public int RotationSpeed;
  [Export] public rope Rope;
  [Export] public Node2D FireLeft;
  [Export] public Node2D FireRight;

  private float _thrust = 0.0f;
  private float _rotation = 0.0f;
  private float _direction = 0.0f;
  private RigidBody2D _container;
  private RigidBody2D _attachedContainer;
  private AudioStreamPlayer2D _audio;

  // Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
    FireLeft.Visible = false;
    FireRight.Visible = false;
    _audio = GetNode<AudioStreamPlayer2D>("EngineSound");
    _audio.VolumeDb = -30;
	}

  // Called every frame. 'delta' is the elapsed time since the previous frame.
  public override void _Process(double delta)
  {
    // Reset each frame, so the values last only while keys are held; right overrides left when
    // both are pressed.
    _thrust = 0.0f;
    _rotation = 0.0f;

    if (Input.IsActionPressed("jump"))
      _thrust = MaxThrust;

    if (Input.IsActionPressed("turn_left"))
      _rotation = -RotationSpeed;

    if (Input.IsActionPressed("turn_right"))
      _rotation = RotationSpeed;

    // On jump release, a body in reach is grabbed. With nothing in reach, the held body is
    // released instead, so a release while something is in reach never drops the current load.
    if (Input.IsActionJustReleased("jump")) {
      if (_container != null) {
        _attachedContainer = _container;
        Rope.AttachContainer(_container);
        if (_container is container attached)
          attached.Attached = true;
      } else {
        Rope.DetachContainer(_attachedContainer);
        if (_attachedContainer is container detached)
          detached.Attached = false;
        _attachedContainer = null;
      }
    }

    if (_thrust > 0) {
	// A millisecond clock in 50 ms steps cycles through 7 frames: 0 lights the left flame, 1 the
	// right, and 2 to 6 hide both; e.g. 1234 ms gives 24 % 7 = 3, so both are hidden.
	var frame = ((int)Time.GetTicksMsec() / 50) % 7;

	switch (frame) {
	  case 0: FireLeft.Visible = true; break;
	  case 1: FireRight.Visible = true; break;
	  default: FireLeft.Visible = FireRight.Visible = false; break;
	}
    } else {
      FireLeft.Visible = false;
      FireRight.Visible = false;
    }

    // Volume climbs 0.1 dB per frame toward 0 while thrusting and falls ten times slower toward
    // -30 otherwise.
    if (_audio.VolumeDb < 0 && _thrust > 0)
      _audio.VolumeDb += 0.1f;

    if (_audio.VolumeDb > -30 && _thrust <= 0)
      _audio.VolumeDb -= 0.01f;

    // Wraps rotation back into about -180..180 degrees; e.g. 190 becomes -170.
    if (Mathf.Abs(RotationDegrees) > 180)
      RotationDegrees -= Mathf.Sign(RotationDegrees) * 360;
  }

  public override void _PhysicsProcess(double delta) {
    // Thrust points along the body's own up direction, so tilting steers it.
    Vector2 thrustDirection = Transform.BasisXform(Vector2.Up);
    var thrustForce = thrustDirection * _thrust;
    ApplyCentralForce(thrustForce);

    if (Rope.Visible && !Mathf.IsZeroApprox(_direction)) {
      var directionVector = Mathf.Sign(Rope.RopeEnd.GlobalPosition.X - GlobalPosition.X) * Vector2.Right;
      (Rope.RopeEnd as RigidBody2D)?.ApplyCentralForce(directionVector * _direction * 90000 * (float)delta);
    }

    // Scaling by delta keeps turning per second steady whatever the physics tick rate.
    if (!Mathf.IsZeroApprox(_rotation))
      ApplyTorqueImpulse(_rotation * 90000 * (float)delta);
  }

  public void _on_rope_attachment_entered(Node2D node) {
    // A node that is not a RigidBody2D leaves _container null.
    _container = node as RigidBody2D;
  }

  public void _on_rope_attachment_exited(Node2D node) {
    if (_container == node)
      _container = null;
  }
}
