/*
 * Holds the ordered scene paths and the current index, and switches the scene tree to them.
 * Restarting reloads the current entry. Advancing moves to the next entry, or loads the
 * mission-accomplished scene once past the last.
 */
using Godot;

public partial class globals : Node
{
    public static string[] Levels = new string[] {
        "res://levels/level_1.tscn",
        "res://levels/level_2.tscn",
        "res://levels/level_3.tscn",
        "res://levels/level_4.tscn",
        "res://levels/level_5.tscn",
        "res://levels/level_6.tscn",
        "res://levels/level_7.tscn",
        "res://levels/level_8.tscn",
        "res://levels/level_9.tscn",
        "res://levels/level_10.tscn",
        "res://levels/level_11.tscn",
        "res://levels/level_12.tscn",
        "res://levels/level_13.tscn",
        "res://levels/level_14.tscn",
        "res://ui/credits.tscn"
        };

    public int CurrentLevelIndex = 0;

    public void RestartGame()
    => GetTree().ChangeSceneToFile(Levels[CurrentLevelIndex]);

    public void NextLevel()
    {
    // With 15 entries, index 13 advances to 14 (credits). At 14 the test 15 > 15 fails, so the
    // fallback scene loads and the index stays 14.
    if (Levels.Length > CurrentLevelIndex + 1)
    {
        CurrentLevelIndex++;
        GetTree().ChangeSceneToFile(Levels[CurrentLevelIndex]);
    }
    else
    {
        GetTree().ChangeSceneToFile("res://ui/mission_accomplished.tscn");
    }
    }
}
