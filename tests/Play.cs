using System.Linq;
using System.Reflection;
using ChartboostSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a level as the example does, with its scenes and physics, on a fresh phone.
/// </summary>
public static class Play
{
    public static GameManagerScript manager;
    public static CharacterScript character;
    private static bool physicsOn;

    public static void Level(int level, bool tutorialSeen = true)
    {
        Scenes.Setup();
        if (!physicsOn)
            Physics.Start();
        physicsOn = true;
        FreshPhone();
        if (tutorialSeen)
            PlayerPrefs.SetInt("didTutorialShown", 1);
        GameProgressManager.instance.LoadLevel(level);
        manager = Find<GameManagerScript>();
        character = Find<CharacterScript>();
        Frames(0.5f);
    }

    /// <summary>Nothing saved, 20 lives, as at the first start.</summary>
    public static void FreshPhone()
    {
        PlayerPrefs.DeleteAll();
        StartLives();
        Time.timeScale = 1;
        Input.acceleration = Vector3.zero;
    }

    /// <summary>Loads the lives as a new start of the game does.</summary>
    public static void StartLives()
    {
        typeof(CreditsManager).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(CreditsManager.instance, null);
    }

    /// <summary>A new start of the game's ads manager, the only one listening to the ad network.</summary>
    public static AdsManager StartAds()
    {
        Scenes.Setup();
        var ads = AdsManager.instance;
        Frames(0.02f);
        typeof(Chartboost).GetField("didCompleteRewardedVideo", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(AdsManager).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ads, null);
        return ads;
    }

    public static void Frames(float seconds)
    {
        for (var t = 0f; t < seconds; t += 1f / 60)
            Host.Frame(1f / 60);
    }

    public static T Find<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Holds the character still at a height, beside the windows, so the camera rises and the tower is
    /// built up to it; then lets it go.
    /// </summary>
    public static void Raise(float y)
    {
        var body = character.GetComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.velocity = Vector2.zero;
        character.transform.position = new Vector3(-3.5f, y);
        Frames(2);
        body.isKinematic = false;
    }

    /// <summary>The first addon of that name, with the character held just below it.</summary>
    public static GameObject RaiseTo(string addon)
    {
        for (var y = 2f; y < 40; y += 5)
        {
            Raise(y);
            var found = Resources.FindObjectsOfTypeAll<PowerUpPoolScript>().FirstOrDefault(p => p.gameObject.activeInHierarchy && p.name == addon + "(Clone)");
            if (found != null)
            {
                Raise(found.transform.position.y - 1.5f);
                return found.gameObject;
            }
        }
        return null;
    }

    public static void Trigger(GameObject other)
    {
        other.SendMessage("OnTriggerEnter2D", character.GetComponent<BoxCollider2D>());
    }

    public static void Collide(GameObject other)
    {
        other.SendMessage("OnCollisionEnter2D", new Collision2D(character.gameObject));
    }

    public static string Title()
    {
        return manager.endGamePanel.transform.FindChild("Panel").FindChild("TitleText").GetComponent<UnityEngine.UI.Text>().text;
    }
}
