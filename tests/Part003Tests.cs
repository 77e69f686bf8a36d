extern alias p003;
using Godot;
using Xunit;
using container = p003::container;

public class Part003Tests
{
    static readonly Color Green = Color.FromHtml("74dd00");

    // From the title to level_2, the first level: no containers, no rope.
    static Game Level2() => Part.Start(p003::Host.Start, "press Continue", "step", "release Continue");

    static Game Level3() => Part.Start(p003::Host.Start, "scene res://levels/level_3.tscn");

    [Fact]
    public void TitleContinueOpensLevel2() => Assert.Equal("res://levels/level_2.tscn", Level2().Scene());

    [Fact]
    public void FlightThrustsAlongTheNoseAndTurnsWithTheOppositeFlame()
    {
        var game = Level2().Run("press Thrust", "step");
        var player = game.Get<p003::player>("Player");
        var left = player.FireLeft.GetNode<GpuParticles2D>("Particles");
        var right = player.FireRight.GetNode<GpuParticles2D>("Particles");
        var sound = player.GetNode<AudioStreamPlayer>("AudioStreamPlayer");
        Assert.True(left.Emitting && right.Emitting && sound.Playing && player.LinearVelocity.Y < 0);
        Assert.Equal(0, player.LinearVelocity.X, 3);
        float Turn(params string[] commands)
        {
            var before = player.AngularVelocity;
            game.Run(commands);
            return player.AngularVelocity - before;
        }
        var turn = Turn("release Thrust", "press RotateLeft", "step");
        Assert.True(turn < 0 && right.Emitting && !left.Emitting);
        Assert.Equal(3 * turn, Turn("press Shift", "step"), 3);
        Assert.Equal(-turn, Turn("release Shift", "release RotateLeft", "press RotateRight", "step"), 3);
        Assert.True(left.Emitting && !right.Emitting);
        Assert.Equal(0, Turn("press RotateLeft", "step"), 3);
        game.Run("release RotateLeft", "release RotateRight", "step");
        Assert.False(left.Emitting || right.Emitting || sound.Playing);
    }

    [Fact]
    public void RopeIsFreedWithoutHasRopeElsePinsAContainerOnActionAndDropsItOnTheNext()
    {
        Assert.False(GodotObject.IsInstanceValid(Level2().Run("step").Get<p003::player>("Player").Rope));
        var game = Level3().Run("enter Player/Rope/RopeEnd/AttachmentPoint Player", "press Action", "step", "release Action");
        var rope = game.Get<p003::rope>("Player/Rope");
        var container = game.Get<container>("Containers/Container1");
        Assert.Null(rope.AttachmentJoint1.NodeB);
        game.Run("exit Player/Rope/RopeEnd/AttachmentPoint Player", "enter Player/Rope/RopeEnd/AttachmentPoint Containers/Container1");
        Assert.Equal(Green, rope.RopeEnd.Modulate);
        game.Run("press Action", "step", "release Action");
        Assert.Equal(container.GetPath(), rope.AttachmentJoint1.NodeB);
        Assert.Equal(container.GetPath(), rope.AttachmentJoint2.NodeB);
        Assert.True(container.Attached);
        game.Run("press Action", "step");
        Assert.Null(rope.AttachmentJoint2.NodeB);
        Assert.False(container.Attached);
    }

    [Fact]
    public void StackingSetsAndClearsTheStackedContainerAndItsColour()
    {
        var game = Level3().Run("enter Containers/Container1/TopCollider Containers/Container2/TopCollider");
        var (lower, upper) = (game.Get<container>("Containers/Container1"), game.Get<container>("Containers/Container2"));
        Assert.Same(upper, lower.StackedContainer);
        Assert.Equal(Green, upper.Modulate);
        game.Run("exit Containers/Container1/TopCollider Containers/Container2/TopCollider");
        Assert.Null(lower.StackedContainer);
        Assert.Equal(Color.FromHtml("ffffff"), upper.Modulate);
    }

    [Fact]
    public void DeliverySetsAndClearsInDestinationAndItsColour()
    {
        var game = Level3().Run("enter Destination/Area2D Containers/Container1/TopCollider");
        var container = game.Get<container>("Containers/Container1");
        Assert.True(container.InDestination);
        Assert.Equal(Green, container.Modulate);
        game.Run("exit Destination/Area2D Containers/Container1/TopCollider");
        Assert.False(container.InDestination);
        Assert.Equal(Color.FromHtml("ffffff"), container.Modulate);
    }

    [Fact]
    public void LevelEndsOnLandingWithoutContainersElseWhenDeliveredAndStackedMakeAll()
    {
        var game = Level2().Run("enter Helipad/HeliPad Player", "step");
        Assert.True(((p003::level_base)game.Tree.CurrentScene).SuccessMessage.Visible);
        game.Run("step 60");
        Assert.Equal("res://levels/level_3.tscn", game.Scene());
        var level = (p003::level_base)game.Tree.CurrentScene;
        var helpers = level.GetNode("Helpers");
        game.Run("enter Destination/Area2D Containers/Container1/TopCollider", "step 60");
        Assert.False(GodotObject.IsInstanceValid(helpers));
        Assert.False(level.SuccessMessage.Visible);
        game.Run("enter Containers/Container1/TopCollider Containers/Container2/TopCollider", "step");
        Assert.True(level.SuccessMessage.Visible);
        game.Run("step 60");
        Assert.Equal("res://levels/level_4.tscn", game.Scene());
    }

    [Fact]
    public void RestartReopensTheCurrentLevel()
    {
        var game = Level3();
        var level = game.Tree.CurrentScene;
        game.Run("press Restart", "step");
        Assert.NotSame(level, game.Tree.CurrentScene);
        Assert.Equal("res://levels/level_3.tscn", game.Scene());
    }

    [Fact]
    public void ProgressionEndsOnGameOverThenStartsOverAsPastTheEnd()
    {
        var game = Level2();
        var globals = game.Tree.Root.GetNode<p003::globals>("Globals");
        globals.CurrentLevelIndex = 6;
        globals.NextLevel();
        Assert.Equal("res://levels/start.tscn", game.Run("step").Scene());
        Assert.Equal(-1, globals.CurrentLevelIndex);
        globals.CurrentLevelIndex = 5;
        globals.NextLevel();
        Assert.Equal("res://levels/game_over.tscn", game.Run("step").Scene());
        game.Run("press Continue", "step");
        Assert.Equal("res://levels/start.tscn", game.Scene());
        Assert.Equal(-1, globals.CurrentLevelIndex);
    }
}
