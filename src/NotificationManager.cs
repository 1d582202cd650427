/*
 * Schedules and cancels Android local notifications through static calls on a native Java helper
 * class, and picks a scene when the app is opened from one. Awake makes the newest instance a
 * persistent singleton, then drives all launch-time scheduling from a launch counter kept in
 * PlayerPrefs. StartFromNotification stores the opening notification's id in a static field, which
 * ProcessNotification later reads.
 */
using UnityEngine;
using System;
using SmartLocalization;

public class NotificationManager : MonoBehaviour
{
    public static NotificationManager Instance { get; private set; }

    private LanguageManager _lang;
    /// <summary>
    /// Static, so the stored id outlives any one instance until ProcessNotification reads it.
    /// </summary>
    private static NotificationType _activeNotification;

    static string fullClassName = "evvodor.android.UnityNotificationManager";
    static string unityClass = "evvodor.android.MainActivity";

    private void Awake()
    {
        // The newer instance wins: the old GameObject is destroyed, so the launch scheduling below
        // runs again.
        if (Instance != null) {
            Destroy(Instance.gameObject);
            Instance = null;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        _lang = LanguageManager.Instance;
        // Activity reminders depend on LaunchCount still being 0, so they must run before
        // RateGameNotification increments it.
        RunActivityNotifications();
        RunInactivityNotifications();
        RateGameNotification();
    }

    void RunActivityNotifications()
    {
        // Delays are in seconds: 30 * 60 = 1800 s, and 43200 s is 12 hours.
        if (LaunchCount == 0)
        {
            SendNotification((int)NotificationType.Activity30min, 30 * 60, _lang.GetTextValue("Notification.Activity30min.Title"), _lang.GetTextValue("Notification.Activity30min.Description"), new Color32(255, 68, 68, 255));
            SendNotification((int)NotificationType.Activity12hours, 43200, _lang.GetTextValue("Notification.Activity12hours.Title"), _lang.GetTextValue("Notification.Activity12hours.Description"), new Color32(255, 68, 68, 255));
        }
    }

    void RunInactivityNotifications()
    {
        // Cancelling and re-sending the same id restarts the 86400 s (24 h) countdown on each
        // launch, so it fires only after a full idle day.
        CancelNotification((int)NotificationType.Inactivity24hours);
        SendNotification((int)NotificationType.Inactivity24hours, 86400, _lang.GetTextValue("Notification.Inactivity24hours.Title"), _lang.GetTextValue("Notification.Inactivity24hours.Description"), new Color32(255, 68, 68, 255));
    }

    public void RunRecurringNotifications()
    {
        CancelNotification((int)NotificationType.Recurring2_5hours);
        SendNotification((int)NotificationType.Recurring2_5hours, 9000, _lang.GetTextValue("Notification.Recurring2_5hours.Title"), _lang.GetTextValue("Notification.Recurring2_5hours.Description"), new Color32(255, 68, 68, 255));
    }

    private void RateGameNotification()
    {
        // The prompt fires only when the count becomes exactly 3, so only on the third launch, 10
        // s later, under id 1000.
        LaunchCount++;
        if (LaunchCount == 3)
        {
            SendNotification(1000, 10, "http://play.google.com/store/apps/details?id=evvodor.cityjumper", 
                _lang.GetTextValue("Notification.RateGame.Title"), 
                _lang.GetTextValue("Notification.RateGame.Description"), new Color32(255, 68, 68, 255));
        }
    }

    /// <summary>
    /// Reads 0 when the key is absent; the setter calls PlayerPrefs.Save so the count is written at
    /// once.
    /// </summary>
    public int LaunchCount { get { return PlayerPrefs.HasKey("BoutupsCount") ? PlayerPrefs.GetInt("BoutupsCount") : 0; } set { PlayerPrefs.SetInt("BoutupsCount", value); PlayerPrefs.Save(); } }
    /// <summary>
    /// Kept as the DateTime.ToBinary value in string form; with no stored key the getter returns
    /// the current time.
    /// </summary>
    public DateTime LastLaunch { get { return PlayerPrefs.HasKey("LastLunch") ? DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("LastLunch"))) : DateTime.Now; } set { PlayerPrefs.SetString("LastLunch", DateTime.Now.ToBinary().ToString()); } }

    public void ProcessNotification()
    {
        switch (_activeNotification)
        {
            case NotificationType.Activity12hours:
                SceneManager.LoadScene("MainMenuScene", null);
                break;
            case NotificationType.Activity30min:
                SceneManager.LoadMainMenu(true, false);
                break;
            case NotificationType.Inactivity24hours:
                // Only this case grants a reward, one credit, before loading the menu.
                CreditsManager.instance.GiveCredits(1);
                Application.LoadLevel("MainMenuScene");
                break;
            case NotificationType.Recurring2_5hours:
                Application.LoadLevel("MainMenuScene");
                break;
            default:
                Application.LoadLevel("MainMenuScene");
                break;
        }
    }

    public void StartFromNotification(string id)
    {
        // The string must be the numeric enum value; int.Parse throws FormatException on other
        // text, and unlisted numbers reach the default branch.
        _activeNotification = (NotificationType)int.Parse(id);
    }

    /// <summary>
    /// Delay is sent in milliseconds and the colour as 0xRRGGBB: (255, 68, 68) gives 255*65536 +
    /// 68*256 + 68 = 16729156, i.e. 0xFF4444.
    /// </summary>
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass obj = new AndroidJavaClass(fullClassName);
        if (obj != null)
            obj.CallStatic("SetNotification", id, unityClass, delay*1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "ic_launcher", bgColor.r*65536 + bgColor.g*256 + bgColor.b);
    }

    /// <summary>
    /// Identical, except the caller's url string takes the place of the activity class name.
    /// </summary>
    public static void SendNotification(int id, long delay, string url, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass obj = new AndroidJavaClass(fullClassName);
        if (obj != null)
            obj.CallStatic("SetNotification", id, url, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "ic_launcher", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
    }

    /// <summary>
    /// timeout is also given in seconds and sent in milliseconds.
    /// </summary>
    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass obj = new AndroidJavaClass(fullClassName);
        if (obj != null)
            obj.CallStatic("SetRepeatingNotification", id, unityClass, delay*1000, title, message, message, timeout*1000, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "ic_launcher", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
    }

    public static void SendNotification(string url, string title, string message)
    {
        AndroidJavaClass obj = new AndroidJavaClass(fullClassName);
        if (obj != null)
            obj.CallStatic("SetNotification", url, title, message);
    }

    public static void CancelNotification(int id)
    {
        AndroidJavaClass obj = new AndroidJavaClass(fullClassName);
        if (obj != null)
            obj.CallStatic("CancelNotification", id);
    }
}
