/*
 * Turns input into ship movement and rope actions. Each frame _Process reads the keys into
 * _thrust, _rotation and _direction, and sets the thruster flames and engine sound to match.
 * _PhysicsProcess then applies these values as force and torque. A rope sensor's enter and exit
 * signals track a nearby container, and the Action key attaches that container to the rope or
 * detaches it.
 */
using Godot;

public partial class player : RigidBody2D
{
	[Export] public bool HasRope;
	[Export] public int MaxThrust = 1500;
	[Export] public int RotationSpeed = 20_000;
	[Export] public rope Rope;
	[Export] public Node2D FireLeft;
	[Export] public Node2D FireRight;

	int _thrust;
	int _rotation;
	Vector2 _direction;
	RigidBody2D _container;
	RigidBody2D _attachedContainer;
	AudioStreamPlayer _audio;

	public override void _Ready()
	{
		_audio = GetNode<AudioStreamPlayer>("AudioStreamPlayer");
		// Frees the Rope child node when this ship is set up without a rope.
		if (!HasRope) GetNode("Rope").QueueFree();
	}

	public override void _Process(double delta)
	{
		_thrust = Input.IsActionPressed("Thrust") ? MaxThrust : 0;
		
		var fireParticlesLeft = FireLeft.GetNode<GpuParticles2D>("Particles");
		var fireParticlesRight = FireRight.GetNode<GpuParticles2D>("Particles");
		// Both flames are switched off every frame and come back on below only for active rotation
		// or thrust.
		fireParticlesLeft.Emitting = false;
		fireParticlesRight.Emitting = false;

		bool left = Input.IsActionPressed("RotateLeft");
		bool right = Input.IsActionPressed("RotateRight");
		if (left && right)
		{
			_rotation = 0;
		}
		else if (left)
		{
			// Turning left fires the right flame and turning right fires the left. Holding Shift
			// triples the torque, e.g. 20000 becomes 60000.
			_rotation = Input.IsKeyPressed(Key.Shift) ? -RotationSpeed * 3 : -RotationSpeed;
			fireParticlesRight.Emitting = true;
		}
		else if (right)
		{
			_rotation = Input.IsKeyPressed(Key.Shift) ? RotationSpeed * 3 : RotationSpeed;
			fireParticlesLeft.Emitting = true;
		}
		else
		{
			_rotation = 0;
		}

		if (_thrust > 0)
		{
			fireParticlesLeft.Emitting = true;
			fireParticlesRight.Emitting = true;
		}

		bool playFire = fireParticlesLeft.Emitting || fireParticlesRight.Emitting;
		// Playing is set only when it changes, so the sound is not restarted every frame.
		if (_audio.Playing != playFire) _audio.Playing = playFire;

		// A Rotation of 0 gives the direction (1, 0), so thrust pushes along the body's local x
		// axis.
		_direction = Vector2.FromAngle(Rotation);

		if (Input.IsActionJustPressed("Action"))
		{
			// Action works as a toggle: it detaches the attached container first, and otherwise
			// attaches the container in range.
			if (_attachedContainer is not null)
			{
				Rope.DetachContainer(_attachedContainer);
				_attachedContainer = null;
			}
			else if (_container is not null)
			{
				Rope.AttachContainer(_container);
				_attachedContainer = _container;
			}
		}
	}
	
	public override void _PhysicsProcess(double delta)
	{
		ApplyForce(_direction * _thrust);
		ApplyTorque(_rotation);
		
		base._PhysicsProcess(delta);
	}

	public void _on_rope_attachment_entered(Node2D node)
	{
		// Only RigidBody2D nodes in the "containers" group count, and a newly entering one
		// replaces the earlier one.
		if (!node.GetGroups().Contains("containers") || node is not RigidBody2D container) return;
		_container = container;
	}

	public void _on_rope_attachment_exited(Node2D node)
	{
		if (!node.GetGroups().Contains("containers")) return;
		// Any container that leaves clears the candidate, even if another one is still inside; an
		// attached container stays attached.
		_container = null;
	}
}
