extern alias p002;
using Godot;
using Xunit;
using container = p002::container;

public class Part002Tests
{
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
        game.Run("step 10", "release accelerate", "step");
        Assert.True(player.Position.Y < 0);
        Assert.False(player.FireLeft.Visible || player.FireRight.Visible || engine.Playing);
        game.Run("press left", "step");
        Assert.True(player.AngularVelocity < 0);
        game.Run("release left", "press right", "step 2");
        Assert.True(player.AngularVelocity > 0);
    }

    [Fact]
    public void RopeReleasingAcceleratePinsAContainerToBothJointsOrDetachesIt()
    {
        var game = Level().Run("enter player/Rope/RopeEnd/AttachmentPoint player").Tap("accelerate");
        var rope = game.Get<p002::rope>("player/Rope");
        var container = game.Get<container>("Container1");
        Assert.Null(rope.AttachmentJoint2.NodeB);
        game.Run("enter player/Rope/RopeEnd/AttachmentPoint Container1").Tap("accelerate");
        Assert.Equal(container.GetPath(), rope.AttachmentJoint1.NodeB);
        Assert.Equal(container.GetPath(), rope.AttachmentJoint2.NodeB);
        Assert.True(container.Attached);
        game.Run("exit player/Rope/RopeEnd/AttachmentPoint Container1").Tap("accelerate");
        Assert.Null(rope.AttachmentJoint1.NodeB);
        Assert.False(container.Attached);
    }

    [Fact]
    public void StackingSetsAndClearsTheStackedContainer()
    {
        var game = Level().Run("enter Container1/TopCollider player/Rope/RopeEnd/AttachmentPoint");
        var lower = game.Get<container>("Container1");
        Assert.Null(lower.StackedContainer);
        game.Run("enter Container1/TopCollider Container2/TopCollider");
        Assert.Same(game.Get<container>("Container2"), lower.StackedContainer);
        game.Run("exit Container1/TopCollider Container2/TopCollider");
        Assert.Null(lower.StackedContainer);
    }

    [Fact]
    public void DeliveryMarksTheContainerAndEndsTheLevel()
    {
        var game = Level().Run("enter Destination/Area2D Container1/TopCollider");
        var level = (p002::level_base)game.Tree.CurrentScene;
        var container = game.Get<container>("Container1");
        Assert.True(container.InDestination && level.SuccessMessage.Visible);
        game.Run("exit Destination/Area2D Container1/TopCollider", "step 60");
        Assert.False(container.InDestination || level.SuccessMessage.Visible);
        Assert.Equal("res://levels/level_3.tscn", game.Scene());
    }

    [Fact]
    public void LandingCountsOnlyTheBodyNamedPlayer()
    {
        var game = Level().Run("enter Helipad Container1");
        var helipad = game.Get<p002::helipad>("Helipad");
        Assert.False(helipad.PlayerLanded);
        game.Run("enter Helipad player");
        Assert.True(helipad.PlayerLanded);
    }

    [Fact]
    public void LossWhenAccelerateLeavesTheHelipadWithAnAttachedUndeliveredContainer()
    {
        var game = Level().Run("enter Helipad player", "enter player/Rope/RopeEnd/AttachmentPoint Container1").Tap("accelerate");
        var level = game.Tree.CurrentScene;
        game.Run("enter Destination/Area2D Container1/TopCollider").Tap("accelerate");
        Assert.DoesNotContain("you lost!", Part.Output.ToString());
        game.Run("exit Destination/Area2D Container1/TopCollider", "press accelerate", "step");
        Assert.Contains("you lost!", Part.Output.ToString());
        Assert.NotSame(level, game.Tree.CurrentScene);
        Assert.Equal("res://levels/level_2.tscn", game.Scene());
    }

    [Fact]
    public void ProgressionEndsWithTheCreditsThenMissionAccomplished()
    {
        var game = Level();
        var globals = game.Tree.Root.GetNode<p002::globals>("globals");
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
