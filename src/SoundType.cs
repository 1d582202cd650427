public enum SoundType
{
    /// <summary>
    /// Scenes.BuildFirstScene gives every value a one-second clip.
    /// </summary>
    Button,
    Key,
    JetPackSound,
    ElectroJetPackSound,
    DroneSound,
    SuperDroneSound,
    Sand,
    Freez,
    Electrocuted,
    PeoplePush,
    Birds
}
