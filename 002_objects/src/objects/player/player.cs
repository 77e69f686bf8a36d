/*
 * Player craft driven by input. _Process turns left, right and accelerate into a torque rate, a
 * thrust value and the flame and engine-sound state. _PhysicsProcess applies these as an impulse
 * along the craft's up direction and a torque. Releasing accelerate hooks the container under the
 * rope attachment, or unhooks the held one when none is there. The rope signal handlers keep that
 * candidate current.
 */
using Godot;

public partial class player : RigidBody2D
{
    private float _thrust = 0;
    private float _rotation = 0;
    private float _direction = 0;
    private container _container = null;
    private container _attachedContainer = null;
    private AudioStreamPlayer2D _audio;

    [Export]
    public bool HasRope = true;

    [Export]
    public int MaxThrust = 30;

    [Export]
    public int RotationSpeed = 600;

    [Export]
    public rope Rope;

    [Export]
    public Node2D FireLeft;

    [Export]
    public Node2D FireRight;

    public override void _Ready()
    {
        _audio = GetNode<AudioStreamPlayer2D>("Engine");
    }

    public override void _Process(double delta)
    {
        // Left wins when both turn actions are held.
        if (Input.IsActionPressed("left"))
        {
            _rotation = -RotationSpeed;
        }
        else if (Input.IsActionPressed("right"))
        {
            _rotation = RotationSpeed;
        }
        else
        {
            _rotation = 0;
        }

        if (Input.IsActionJustPressed("accelerate"))
        {
            FireLeft.Visible = true;
            FireRight.Visible = true;
            _audio.Play();
        }
        else if (Input.IsActionJustReleased("accelerate"))
        {
            FireLeft.Visible = false;
            FireRight.Visible = false;

            // Hooking happens on release, so each thrust burst ends by grabbing whatever is in
            // range.
            if (_container != null)
            {
                _attachedContainer = _container;
                Rope.AttachContainer(_container);
                _container.Attached = true;
            }
            else
            {
                // _container is null here. DetachContainer ignores its argument and only clears
                // the joints' second nodes.
                Rope.DetachContainer(_container);
                if (_attachedContainer != null)
                    _attachedContainer.Attached = false;
                _attachedContainer = null;
            }
        }

        if (Input.IsActionPressed("accelerate"))
        {
            _thrust = MaxThrust;
            if (!_audio.Playing)
            {
                _audio.Play();
            }
        }
        else
        {
            _thrust = 0;
            _audio.Stop();
        }
    }

    public override void _PhysicsProcess(double delta)
    {
        // With Rotation 0 and MaxThrust 30 the impulse is (0, -30), upward, and it turns with the
        // body.
        ApplyCentralImpulse(new Vector2(0, -_thrust).Rotated(Rotation));
        // Scaling by delta gives torque per physics step. At 600 and 60 steps per second that is
        // 10.
        _direction = (float)(_rotation * delta);
        ApplyTorque(_direction);
    }

    public void _on_rope_attachment_entered(Node2D node)
    {
        _container = (container)node;
    }
    public void _on_rope_attachment_exited(Node2D node)
    {
        // Only the remembered container clears the candidate, so another body leaving leaves it
        // set.
        if (_container == node)
        {
            _container = null;
        }
    }

}
