using SmartLocalization;

/// <summary>
/// Tells which language the texts were loaded in.
/// </summary>
public class CityJumperLocalizationManager
{
    public static readonly CityJumperLocalizationManager instance = new CityJumperLocalizationManager();

    public string currentlyLanguageCode
    {
        get { return LanguageManager.Instance.LoadedLanguage; }
    }
}
