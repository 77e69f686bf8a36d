/*
 * Tests for part 001. Each opens a game through Host.Start with output captured and drives it with
 * typed commands: step advances frames, press and release set actions, scene opens a scene, and
 * enter and exit name an area and then the node overlapping it. Level opens level_base directly,
 * skipping the title.
 */
extern alias p001;
using Godot;
using Xunit;
using container = p001::container;

public class Part001Tests
{
    const string Point = "Player/Rope/RopeEnd/AttachmentPoint";
    /// <summary>
    /// Two paths in one string, the destination's area and then Container1's top collider, for use
    /// with enter and exit.
    /// </summary>
    const string Delivery = "Destination/Area2D Container1/TopCollider";

    static Game Level() => Part.Start(p001::Host.Start, "scene res://levels/level_base.tscn");

    [Fact]
    public void TitleJumpOpensTheLevel() =>
        Assert.Equal("res://levels/level_base.tscn", Part.Start(p001::Host.Start, "press jump", "step").Scene());

    [Fact]
    public void FlightThrustsUpWithFlickeringFlamesAndTurnsWithinHalfATurn()
    {
        var game = Level().Run("press jump");
        var player = game.Get<p001::player>("Player");
        var sound = player.GetNode<AudioStreamPlayer2D>("EngineSound");
        // Over 21 steps each flame must show at some step and both must be dark at another, so the
        // flames flicker rather than stay lit.
        bool left = false, right = false, dark = false;
        for (var i = 0; i < 21; i++)
        {
            game.Run("step");
            left |= player.FireLeft.Visible;
            right |= player.FireRight.Visible;
            dark |= !player.FireLeft.Visible && !player.FireRight.Visible;
        }
        // A negative Y means the player rose, since y grows downward in Godot.
        Assert.True(left && right && dark && player.Position.Y < 0 && sound.VolumeDb > -30);
        var volume = sound.VolumeDb;
        game.Run("release jump", "step", "press turn_left", "step");
        Assert.True(sound.VolumeDb < volume && !player.FireLeft.Visible && player.AngularVelocity < 0);
        game.Run("release turn_left", "press turn_right", "step 120");
        // After 120 steps of turn_right, the rotation must still be under 200 degrees either way.
        Assert.True(player.AngularVelocity > 0 && Mathf.Abs(player.RotationDegrees) < 200);
    }

    [Fact]
    public void RopeReleasingJumpPinsTheContainerAtItsEndOrDropsIt()
    {
        var game = Level().Run($"enter {Point} Container1").Tap("jump");
        var (joint, container) = (game.Get<p001::rope>("Player/Rope").AttachmentJoint2, game.Get<container>("Container1"));
        Assert.True(container.Attached && joint.NodeB == container.GetPath());
        game.Run($"exit {Point} Container1").Tap("jump");
        Assert.True(!container.Attached && joint.NodeB == null);
    }

    [Fact]
    public void StackingSnapsAnUprightContainerOntoAnotherButNotATiltedOne()
    {
        var game = Level();
        var (lower, upper) = (game.Get<container>("Container1"), game.Get<container>("Container2"));
        // A 10 degree tilt must not snap and a 5 degree one must, so the limit lies between them.
        upper.RotationDegrees = 10;
        game.Run("enter Container2/TopCollider Container1/BottomCollider");
        Assert.Null(lower.StackedContainer);
        upper.RotationDegrees = 5;
        game.Run("enter Container2/TopCollider Container1/BottomCollider");
        Assert.Same(upper, lower.StackedContainer);
        Assert.Equal(lower.GetPath(), upper.GetNode<PinJoint2D>("BottomConnectionJoint").NodeB);
    }

    [Fact]
    public void DeliveryMarksTheContainerWhoseTopColliderIsInTheDestination()
    {
        // An overlap with the bottom collider does not count as delivery; only the top collider's
        // does.
        var game = Level().Run("enter Destination/Area2D Container1/BottomCollider");
        var container = game.Get<container>("Container1");
        Assert.False(container.InDestination);
        game.Run($"enter {Delivery}");
        Assert.True(container.InDestination);
        game.Run($"exit {Delivery}");
        Assert.False(container.InDestination);
    }

    [Fact]
    public void LevelEndsOnceThePlayerHasLandedWithEveryContainerDelivered()
    {
        // With the player landed and only Container1 delivered, nothing shows. With Container2
        // also delivered but the player gone, nothing shows either. Once the player lands again,
        // the message waits on SuccessMessageTimer: still pending after 59 steps, shown on the
        // 60th.
        var game = Level().Run("enter StartingArea/HeliPad Player", $"enter {Delivery}", "step 90");
        var level = (p001::level_base)game.Tree.CurrentScene;
        Assert.False(level.SuccessMessage.Visible);
        game.Run("exit StartingArea/HeliPad Player", "enter StartingArea/HeliPad Container1", "enter Destination/Area2D Container2/TopCollider", "step 90");
        Assert.False(level.SuccessMessage.Visible);
        game.Run("enter StartingArea/HeliPad Player", "step 59");
        Assert.True(!level.SuccessMessage.Visible && level.SuccessMessageTimer.TimeLeft > 0);
        game.Run("step");
        Assert.True(level.SuccessMessage.Visible);
    }

    [Fact]
    public void GameOverJumpOpensTheTitle() =>
        Assert.Equal("res://levels/start.tscn", Part.Start(p001::Host.Start, "scene res://levels/game_over.tscn", "press jump", "step").Scene());
}
