/*
 * Stores the scene paths in play order and the current index into them; RestartGame resets the
 * index and loads the start scene, and NextLevel advances the index and loads the next path.
 */
using Godot;

public partial class globals : Node
{
  public static string[] Levels = new string[] {
	  "res://levels/start.tscn",
	  "res://levels/level_base.tscn",
	  "res://levels/game_over.tscn",
	  };

  public int CurrentLevelIndex = 0;

  public void RestartGame() {
    CurrentLevelIndex = 0;
    GetTree().ChangeSceneToFile("res://levels/start.tscn");
  }

  public void NextLevel()
  {
    CurrentLevelIndex++;
    GetTree().ChangeSceneToFile(Levels[CurrentLevelIndex]);
  }
}
