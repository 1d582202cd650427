using UnityEngine;

/// <summary>
/// Picks the colour of a flock: 1 to 3.
/// </summary>
public class BirdsColorLogic
{
    public static readonly BirdsColorLogic instance = new BirdsColorLogic();

    public int RandomColorId
    {
        get { return Random.Range(1, 4); }
    }
}
