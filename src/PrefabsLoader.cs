using UnityEngine;

/// <summary>
/// Loads a level's assets: each level has its own folder, "Level&lt;n&gt;/".
/// </summary>
public static class PrefabsLoader
{
    public static int currentLevel = 1;

    public static Object GetPrefab(string name)
    {
        return Resources.Load("Level" + currentLevel + "/" + name);
    }

    public static Sprite GetSprite(string name)
    {
        return Resources.Load<Sprite>("Level" + currentLevel + "/" + name);
    }
}
