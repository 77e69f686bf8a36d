/*
 * Tests for part 003. Its actions include Continue, Thrust, RotateLeft, RotateRight, Action and
 * Restart, Shift is read as a key, and its containers sit under a Containers node. Level2 comes
 * through the title, while Level3 is opened directly. Stacking and delivery are checked through a
 * green or white Modulate as well as the flags.
 */
extern alias p003;
using Godot;
using Xunit;
using container = p003::container;

public class Part003Tests
{
    const string Point = "Player/Rope/RopeEnd/AttachmentPoint";
    /// <summary>
    /// Container1's top collider overlapped by Container2's, for use with enter and exit.
    /// </summary>
    const string Stack = "Containers/Container1/TopCollider Containers/Container2/TopCollider";
    const string Delivery = "Destination/Area2D Containers/Container1/TopCollider";
    static readonly Color Green = Color.FromHtml("74dd00"), White = Color.FromHtml("ffffff");

    // From the title to level_2, the first level: no containers, no rope.
    static Game Level2() => Part.Start(p003::Host.Start, "press Continue", "step", "release Continue");

    static Game Level3(params string[] commands) => Part.Start(p003::Host.Start, "scene res://levels/level_3.tscn").Run(commands);

    [Fact]
    public void TitleContinueOpensLevel2() => Assert.Equal("res://levels/level_2.tscn", Level2().Scene());

    [Fact]
    public void FlightThrustsAlongTheNoseAndTurnsWithTheOppositeFlame()
    {
        var game = Level2().Run("press Thrust", "step");
        var player = game.Get<p003::player>("Player");
        var (left, right) = (player.FireLeft.GetNode<GpuParticles2D>("Particles"), player.FireRight.GetNode<GpuParticles2D>("Particles"));
        var sound = player.GetNode<AudioStreamPlayer>("AudioStreamPlayer");
        Assert.True(left.Emitting && right.Emitting && sound.Playing && player.LinearVelocity.Y < 0);
        // At rotation 0 the nose points up, so thrust gives a negative Y and an X of 0 to three
        // decimals.
        Assert.Equal(0, player.LinearVelocity.X, 3);
        game.Run("release Thrust", "press RotateLeft", "step");
        var turn = player.AngularVelocity;
        // Turning left lights only the right flame.
        Assert.True(turn < 0 && right.Emitting && !left.Emitting);
        // Then one turn with Shift (three times as hard), one the other way, one with both actions.
        game.Run("press Shift", "step", "release Shift", "release RotateLeft", "press RotateRight", "step");
        Assert.True(left.Emitting && !right.Emitting);
        game.Run("press RotateLeft", "step", "release RotateLeft", "release RotateRight", "step");
        // Starting from turn, the Shift step, the right step and the both-actions step give turn +
        // 3·turn − turn + 0. That equals 3·turn only if the both-actions step and the idle step
        // add nothing and no damping applies.
        Assert.Equal(3 * turn, player.AngularVelocity, 3);
        Assert.False(left.Emitting || right.Emitting || sound.Playing);
    }

    [Fact]
    public void RopeIsFreedWithoutHasRopeElsePinsAContainerOnActionAndDropsItOnTheNext()
    {
        // On level 2 the player's Rope no longer exists after one step.
        Assert.False(GodotObject.IsInstanceValid(Level2().Run("step").Get<p003::player>("Player").Rope));
        var game = Level3($"enter {Point} Player", "press Action", "step", "release Action");
        var (rope, container) = (game.Get<p003::rope>("Player/Rope"), game.Get<container>("Containers/Container1"));
        // With the rope end on the player itself, Action pins nothing.
        Assert.Null(rope.AttachmentJoint1.NodeB);
        game.Run($"exit {Point} Player", $"enter {Point} Containers/Container1", "press Action", "step", "release Action");
        // Pinning turns RopeEnd green.
        Assert.True(container.Attached && rope.RopeEnd.Modulate == Green);
        Assert.True(rope.AttachmentJoint1.NodeB == container.GetPath() && rope.AttachmentJoint2.NodeB == container.GetPath());
        // The next press of Action drops the container and clears the second joint.
        game.Run("press Action", "step");
        Assert.True(!container.Attached && rope.AttachmentJoint2.NodeB == null);
    }

    [Fact]
    public void StackingSetsAndClearsTheStackedContainerAndItsColour()
    {
        var game = Level3($"enter {Stack}");
        var (lower, upper) = (game.Get<container>("Containers/Container1"), game.Get<container>("Containers/Container2"));
        // The stacked upper container turns green, and it goes back to white once the overlap
        // ends.
        Assert.True(lower.StackedContainer == upper && upper.Modulate == Green);
        game.Run($"exit {Stack}");
        Assert.True(lower.StackedContainer == null && upper.Modulate == White);
    }

    [Fact]
    public void DeliverySetsAndClearsInDestinationAndItsColour()
    {
        var game = Level3($"enter {Delivery}");
        var container = game.Get<container>("Containers/Container1");
        Assert.True(container.InDestination && container.Modulate == Green);
        game.Run("enter Destination/Area2D Containers/Container2/TopCollider", $"exit {Delivery}");
        Assert.True(!container.InDestination && container.Modulate == White);
    }

    [Fact]
    public void LevelEndsOnLandingWithoutContainersElseWhenDeliveredAndStackedMakeAll()
    {
        var game = Level2().Run("enter Helipad/HeliPad Player", "step");
        // Level 2 has no containers, so landing alone shows the message on the next step, and
        // level_3 opens 60 steps later.
        Assert.True(((p003::level_base)game.Tree.CurrentScene).SuccessMessage.Visible);
        Assert.Equal("res://levels/level_3.tscn", game.Run("step 60").Scene());
        var level = (p003::level_base)game.Tree.CurrentScene;
        var helpers = level.GetNode("Helpers");
        game.Run($"enter {Delivery}", "step 60");
        // After a delivery and 60 steps the Helpers node is freed, yet level 3 is not done. The
        // stack then completes it in one step, and level_4 follows 60 steps later.
        Assert.False(GodotObject.IsInstanceValid(helpers) || level.SuccessMessage.Visible);
        game.Run($"enter {Stack}", "step");
        Assert.True(level.SuccessMessage.Visible);
        Assert.Equal("res://levels/level_4.tscn", game.Run("step 60").Scene());
    }

    [Fact]
    public void RestartReopensTheCurrentLevel()
    {
        var game = Level3();
        var level = game.Tree.CurrentScene;
        game.Run("press Restart", "step");
        // Restart builds a new instance of the same scene rather than keeping the old one.
        Assert.True(level != game.Tree.CurrentScene && game.Scene() == "res://levels/level_3.tscn");
    }

    [Fact]
    public void ProgressionEndsOnGameOverThenStartsOverAsPastTheEnd()
    {
        var game = Level2();
        var globals = game.Tree.Root.GetNode<p003::globals>("Globals");
        globals.CurrentLevelIndex = 6;
        globals.NextLevel();
        // From index 6, NextLevel opens the title and sets the index to -1. From 5 it opens
        // game_over, and Continue there does the same.
        Assert.True(game.Run("step").Scene() == "res://levels/start.tscn" && globals.CurrentLevelIndex == -1);
        globals.CurrentLevelIndex = 5;
        globals.NextLevel();
        Assert.Equal("res://levels/game_over.tscn", game.Run("step").Scene());
        game.Run("press Continue", "step");
        Assert.True(game.Scene() == "res://levels/start.tscn" && globals.CurrentLevelIndex == -1);
    }
}
