public enum DroneType
{
    /// <summary>
    /// Common is first, so it is the value a new field holds.
    /// </summary>
    Common,
    Super
}
