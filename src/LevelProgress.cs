/// <summary>
/// A level's saved best: keys and score, and whether it is still locked.
/// </summary>
public class LevelProgress
{
    public int keyCount;
    public int maxScore;
    public bool isLocked;
}
