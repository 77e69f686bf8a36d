/*
 * Tests for part 002. Its actions are accelerate, left and right, its player node is named player,
 * and its levels follow one another through the globals node under the root. Level taps accelerate
 * on the title and so starts on level_2.
 */
extern alias p002;
using Godot;
using Xunit;
using container = p002::container;

public class Part002Tests
{
    const string Point = "player/Rope/RopeEnd/AttachmentPoint";
    const string Delivery = "Destination/Area2D Container1/TopCollider";

    // From the title to level_2, the second entry of globals.Levels.
    static Game Level() => Part.Start(p002::Host.Start).Tap("accelerate");

    [Fact]
    public void TitleAccelerateOpensLevel2() =>
        Assert.Equal("res://levels/level_2.tscn", Part.Start(p002::Host.Start, "press accelerate", "step").Scene());

    [Fact]
    public void FlightAccelerateLightsTheFlamesAndEngineAndPushesUpAndLeftRightTurn()
    {
        var game = Level().Run("press accelerate", "step");
        var player = game.Get<p002::player>("player");
        var engine = player.GetNode<AudioStreamPlayer2D>("Engine");
        Assert.True(player.FireLeft.Visible && player.FireRight.Visible && engine.Playing);
        // After ten more steps of accelerate, one step of left alone must leave the player moved
        // up, spinning negatively, and with flames and engine out.
        game.Run("step 10", "release accelerate", "press left", "step");
        Assert.True(player.Position.Y < 0 && player.AngularVelocity < 0);
        Assert.False(player.FireLeft.Visible || player.FireRight.Visible || engine.Playing);
        game.Run("release left", "press right", "step 2");
        Assert.True(player.AngularVelocity > 0);
    }

    [Fact]
    public void RopeReleasingAcceleratePinsAContainerToBothJointsOrDetachesIt()
    {
        // With the rope end touching the player's own body, a tap pins nothing.
        var game = Level().Run($"enter {Point} player").Tap("accelerate");
        var (rope, container) = (game.Get<p002::rope>("player/Rope"), game.Get<container>("Container1"));
        Assert.Null(rope.AttachmentJoint2.NodeB);
        game.Run($"enter {Point} Container1").Tap("accelerate");
        // A container is pinned by both joints, each running from RopeEnd to it.
        Assert.True(container.Attached && rope.AttachmentJoint1.NodeB == container.GetPath() && rope.AttachmentJoint2.NodeB == container.GetPath());
        Assert.True(rope.AttachmentJoint1.NodeA == rope.RopeEnd.GetPath() && rope.AttachmentJoint2.NodeA == rope.RopeEnd.GetPath());
        game.Run($"exit {Point} Container1").Tap("accelerate");
        Assert.True(!container.Attached && rope.AttachmentJoint1.NodeB == null);
    }

    [Fact]
    public void StackingSetsAndClearsTheStackedContainer()
    {
        // Here two top colliders meeting make a stack.
        var game = Level().Run("enter Container1/TopCollider Container2/TopCollider");
        var lower = game.Get<container>("Container1");
        Assert.Same(game.Get<container>("Container2"), lower.StackedContainer);
        game.Run("exit Container1/TopCollider Container2/TopCollider");
        Assert.Null(lower.StackedContainer);
    }

    [Fact]
    public void DeliveryMarksTheContainerAndEndsTheLevel()
    {
        var game = Level().Run($"enter {Delivery}");
        var (level, container) = ((p002::level_base)game.Tree.CurrentScene, game.Get<container>("Container1"));
        Assert.True(container.InDestination && level.SuccessMessage.Visible);
        // Container2 arriving and Container1 leaving clear the mark and hide the message, yet 60
        // steps later the scene is level_3.
        game.Run("enter Destination/Area2D Container2/TopCollider", $"exit {Delivery}", "step 60");
        Assert.False(container.InDestination || level.SuccessMessage.Visible);
        Assert.Equal("res://levels/level_3.tscn", game.Scene());
    }

    [Fact]
    public void LandingCountsOnlyTheBodyNamedPlayer()
    {
        // Only a body named player counts as landing, so a container on the pad leaves
        // PlayerLanded false.
        var game = Level().Run("enter Helipad Container1");
        Assert.False(game.Get<p002::helipad>("Helipad").PlayerLanded);
        Assert.True(game.Run("enter Helipad player").Get<p002::helipad>("Helipad").PlayerLanded);
    }

    [Fact]
    public void LossWhenAccelerateLeavesTheHelipadWithAnAttachedUndeliveredContainer()
    {
        // Landed with Container1 attached, a tap while it is delivered costs nothing. Once it has
        // left the destination, pressing accelerate prints "you lost!" to the captured output and
        // reopens level_2 as a new scene.
        var game = Level().Run("enter Helipad player", $"enter {Point} Container1").Tap("accelerate");
        var level = game.Tree.CurrentScene;
        game.Run($"enter {Delivery}").Tap("accelerate");
        Assert.DoesNotContain("you lost!", Part.Output.ToString());
        game.Run($"exit {Delivery}", "press accelerate", "step");
        Assert.Contains("you lost!", Part.Output.ToString());
        Assert.True(level != game.Tree.CurrentScene && game.Scene() == "res://levels/level_2.tscn");
    }

    [Fact]
    public void ProgressionEndsWithTheCreditsThenMissionAccomplished()
    {
        var game = Level();
        var globals = game.Tree.Root.GetNode<p002::globals>("globals");
        // From index 13, the first NextLevel opens credits and the second opens
        // mission_accomplished. Each scene becomes current only after a step.
        globals.CurrentLevelIndex = 13;
        globals.NextLevel();
        Assert.Equal("res://ui/credits.tscn", game.Run("step").Scene());
        globals.NextLevel();
        Assert.Equal("res://ui/mission_accomplished.tscn", game.Run("step").Scene());
    }

    [Fact]
    public void GameOverAccelerateReopensTheCurrentLevel() =>
        Assert.Equal("res://levels/level_2.tscn", Level().Run("scene res://levels/game_over.tscn", "press accelerate", "step").Scene());
}
