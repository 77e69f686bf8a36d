/*
 * Steps through a fixed list of level scenes, one per NextLevel call, and goes back to the start
 * scene after the last.
 */
using Godot;

public partial class globals : Node
{
	/// <summary>
	/// Starts at -1 so the first NextLevel call loads index 0.
	/// </summary>
	public int CurrentLevelIndex = -1;
	public static string[] Levels = {
		"levels/level_2.tscn",
		"levels/level_3.tscn",
		"levels/level_4.tscn",
		"levels/level_5.tscn",
		"levels/level_52.tscn",
		"levels/level_6.tscn",
		"levels/game_over.tscn"
	};

	public void RestartGame()
	{
		CurrentLevelIndex = -1;
		GetTree().ChangeSceneToFile("levels/start.tscn");
	}
	
	public void NextLevel()
	{
		CurrentLevelIndex++;
		if(CurrentLevelIndex>Levels.Length-1)
		{
			RestartGame();
		}
		else
			GetTree().ChangeSceneToFile(Levels[CurrentLevelIndex]);
	}
}
