/*
 * Persistent singleton that sets the font of every loaded UI Text to match the current language
 * code. It does this once at start and again after each scene load. Russian and Ukrainian share
 * one font, and any code without its own case gets the default font.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class FontsController : MonoBehaviour
{
    public static FontsController Instance { get; private set; }

    [SerializeField]
    private Font Arabic;

    [SerializeField]
    private Font Chinese;

    [SerializeField]
    private Font Japanese;

    [SerializeField]
    private Font Korean;

    [SerializeField]
    private Font UkraineAndRus;

    [SerializeField]
    private Font Default;

    void Awake()
    {
        // A newer instance wins: the older one's GameObject is destroyed and replaced.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    // The first scene gets no scene-loaded call, so its texts are set here.
    void Start()
    {
        UpdateFont();
    }

    private void UpdateFont()
    {
        Debug.Log(CityJumperLocalizationManager.instance.currentlyLanguageCode);

        Font font;

        var code = CityJumperLocalizationManager.instance.currentlyLanguageCode;

        switch (code)
        {
            case "ru":
                    font = UkraineAndRus;
                break;
            case "uk":
                font = UkraineAndRus;
                break;
            case "zh-CN":
                font = Chinese;
                break;
            case "ja":
                font = Japanese;
                break;
            case "ko":
                font = Korean;
                break;
            case "ar":
                font = Arabic;
                break;
            // Other languages go back to the default font.
            default: 
                font = Default;
                break;
        }

        // FindObjectsOfTypeAll also returns inactive Text components, so hidden UI gets the font
        // too.
        var texts = Resources.FindObjectsOfTypeAll<Text>();

        foreach (var text in texts)
        {
            text.font = font;
        }


    }

    void OnLevelWasLoaded(int level)
    {
        UpdateFont();
    }

    void Update()
    {
    }
}
