using UnityEngine;

/// <summary>
/// Keeps the level being played; the level screen and the Next button load a level through it.
/// </summary>
public class GameProgressManager
{
    public static readonly GameProgressManager instance = new GameProgressManager();

    private const string GAME_SCENE = "GameScene";

    private int currentLevel = 1;

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public void LoadLevel(int level)
    {
        currentLevel = level;
        Application.LoadLevel(GAME_SCENE);
    }
}
