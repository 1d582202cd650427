using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level screen's progress store: the ten levels' best keys and scores and their locks.
/// </summary>
public class LevelsPanelManagerScript : MonoBehaviour
{
    public static readonly int LEVELS_COUNT = 10;

    public static List<LevelProgress> LoadLevels()
    {
        var levels = new List<LevelProgress>();
        for (int i = 1; i <= LEVELS_COUNT; i++)
        {
            var level = new LevelProgress();
            level.keyCount = PlayerPrefs.GetInt("LevelKeys" + i, 0);
            level.maxScore = PlayerPrefs.GetInt("LevelScore" + i, 0);
            // Only the first level is open until something is saved.
            level.isLocked = PlayerPrefs.GetInt("LevelLocked" + i, i == 1 ? 0 : 1) == 1;
            levels.Add(level);
        }
        return levels;
    }

    public static void SaveLevels(List<LevelProgress> levels)
    {
        for (int i = 1; i <= levels.Count; i++)
        {
            PlayerPrefs.SetInt("LevelKeys" + i, levels[i - 1].keyCount);
            PlayerPrefs.SetInt("LevelScore" + i, levels[i - 1].maxScore);
            PlayerPrefs.SetInt("LevelLocked" + i, levels[i - 1].isLocked ? 1 : 0);
        }
        PlayerPrefs.Save();
    }
}
