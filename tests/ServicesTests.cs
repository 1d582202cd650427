/*
 * Checks the services around play: how often interstitial ads show, ad-removal passes, rewarded
 * videos that give lives, Android notifications scheduled at each start, starts from a
 * notification, the sound and music switches, sound pausing and fading, per-language fonts and the
 * invite screen. Android, ad-network, analytics and social calls are read back from the recording
 * stubs they go through, such as AndroidJavaClass.calls, Chartboost.interstitialsShown and
 * GoogleAnalyticsV4.hits. Several of these, along with SocialManager.friendsInvited, are shared
 * static state, so the tests rely on running one at a time and on resetting what they change.
 */
using System;
using System.Globalization;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Calls the show attempt the given number of times and returns the running total of
    /// interstitials shown since the first call; for example {0,0,1,1,2} means ads showed on the
    /// third and fifth calls.
    /// </summary>
    private static int[] Interstitials(AdsManager ads, int calls)
    {
        var before = Chartboost.interstitialsShown;
        return Enumerable.Range(0, calls).Select(i => { ads.TriyngToShowAds(); return Chartboost.interstitialsShown - before; }).ToArray();
    }

    [Fact]
    public void AfterAStartTwoCallsShowNothingThenEveryOtherShowsUnlessAdsAreRemoved()
    {
        Play.FreshPhone();
        var ads = Play.StartAds();
        Assert.Equal(new[] { 0, 0, 1, 1, 2 }, Interstitials(ads, 5));

        ads.RemoveAds(true);
        Assert.Equal(new[] { 0, 0, 0 }, Interstitials(ads, 3));
        // The removal must hold across a new start of the ads manager.
        Assert.Equal(new[] { 0, 0, 0 }, Interstitials(Play.StartAds(), 3));
        Play.StartAds().RemoveAds(false);
        // Once removal is turned off, a fresh start gives the same opening pattern again: two
        // empty calls, then a show.
        Assert.Equal(new[] { 0, 0, 1 }, Interstitials(Play.StartAds(), 3));
    }

    [Fact]
    public void APassBoughtWhileOneRunsIsExtendedFromItsEnd()
    {
        Play.FreshPhone();
        // An existing pass runs one more month and is stored in round-trip "o" format.
        PlayerPrefs.SetString("adsVipTime", DateTime.Now.AddMonths(1).ToString("o"));

        Play.StartAds().RemoveAdsForMonths(2);

        var end = DateTime.Parse(PlayerPrefs.GetString("adsVipTime"));
        // Two more months bought on top of that one should end about three months from now; the
        // range allows one minute of slack.
        Assert.InRange(end, DateTime.Now.AddMonths(3).AddMinutes(-1), DateTime.Now.AddMonths(3));
        Assert.Equal(new[] { 0, 0, 0 }, Interstitials(Play.StartAds(), 3));
    }

    [Fact]
    public void AVideoGivesTwoLivesAtMostOnceInThirtyMinutesEvenWithAdsRemoved()
    {
        Play.FreshPhone();
        var ads = Play.StartAds();
        var lives = CreditsManager.instance.GetCredits();

        ads.ShowVideo();
        Assert.Equal(lives + 2, CreditsManager.instance.GetCredits());
        // A second video straight after the first is refused: lives stay the same and a modal
        // explains why.
        ads.ShowVideo();
        Assert.Equal(lives + 2, CreditsManager.instance.GetCredits());
        var modal = Play.Find<ModalWindow>();
        Assert.Equal("Video not available", modal.transform.GetChild(0).GetComponent<Text>().text);
        modal._OnButtonClick(0);
        Assert.True(Chartboost.hasRewardedVideo(CBLocation.Default));

        // The limit is thirty minutes from the last video: 29.99 minutes ago still blocks, and
        // 30.01 minutes ago allows.
        PlayerPrefs.SetString("last_time_show", DateTime.Now.AddMinutes(-29.99).ToBinary().ToString());
        Assert.False(ads.CanShowVideo());
        PlayerPrefs.SetString("last_time_show", DateTime.Now.AddMinutes(-30.01).ToBinary().ToString());
        Assert.True(ads.CanShowVideo());

        Play.FreshPhone();
        ads.RemoveAds(true);
        ads = Play.StartAds();
        Chartboost.cacheRewardedVideo(CBLocation.Default);
        ads.ShowVideo();
        // The fresh phone starts with 20 lives, so 22 shows that videos still reward even with ads
        // removed.
        Assert.Equal(22, CreditsManager.instance.GetCredits());
    }

    [Fact]
    public void NotificationsAreScheduledByStartCount()
    {
        Scenes.Setup();
        Play.FreshPhone();
        // Each pass adds a new NotificationManager, which counts as one game start, and keeps only
        // the SetNotification calls, each with its argument array.
        var starts = Enumerable.Range(0, 3).Select(i =>
        {
            AndroidJavaClass.calls.Clear();
            new GameObject("NotificationManager").AddComponent<NotificationManager>();
            return AndroidJavaClass.calls.Where(c => (string)c[1] == "SetNotification").Select(c => (object[])c[2]).ToArray();
        }).ToArray();

        // The first start schedules ids 1, 2 and 10, the second only 10, and the third 10 and
        // 1000, where 1000 carries a store link and a prompt.
        Assert.Equal(new[] { 1, 2, 10 }, starts[0].Select(a => (int)a[0]));
        Assert.Equal(new object[] { 1800000L, "Your lives are waiting" }, new[] { starts[0][0][2], starts[0][0][3] });
        Assert.Equal(new[] { 10 }, starts[1].Select(a => (int)a[0]));
        Assert.Equal(new[] { 10, 1000 }, starts[2].Select(a => (int)a[0]));
        Assert.StartsWith("http://play.google.com/store/apps/details", (string)starts[2][1][1]);
        Assert.Equal("Enjoying the climb?", starts[2][1][3]);

        AndroidJavaClass.calls.Clear();
        CreditsManager.instance.GiveSilently(1 - CreditsManager.instance.GetCredits());
        CreditsManager.instance.TakeOne();
        // Running out of lives is expected to schedule notification id 100.
        Assert.Equal(100, ((object[])AndroidJavaClass.calls.Last()[2])[0]);
    }

    [Fact]
    public void AStartFromANotificationGoesToTheMainMenuWithItsArguments()
    {
        Scenes.Setup();
        Play.FreshPhone();
        var lives = CreditsManager.instance.GetCredits();

        NotificationManager.Instance.StartFromNotification("1");
        NotificationManager.Instance.ProcessNotification();
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        // Notification 1 opens the main menu with showFBLogin set; an argument that was never set
        // reads as false.
        Assert.True(SceneManager.GetArgument<bool>("showFBLogin"));
        Assert.False(SceneManager.GetArgument<bool>("missing"));

        NotificationManager.Instance.StartFromNotification("10");
        NotificationManager.Instance.ProcessNotification();
        // Notification 10 is expected to add one life.
        Assert.Equal(lives + 1, CreditsManager.instance.GetCredits());
        NotificationManager.Instance.StartFromNotification("2");
        NotificationManager.Instance.ProcessNotification();
        Assert.False(SceneManager.GetArgument<bool>("showFBLogin"));
    }

    [Fact]
    public void SoundAndMusicSwitchesSetTheMixerAndHoldAcrossStarts()
    {
        Scenes.Setup();
        var audio = AudioManager.instance;
        float volume;

        audio.TurnSound(false);
        audio.TurnMusic(true);

        // Sound off puts SoundVolume at -80 and music on puts MusicVolume at -10; the choice is
        // also saved in PlayerPrefs so it holds at the next start.
        Assert.True(audio.masterMixer.GetFloat("SoundVolume", out volume) && volume == -80);
        Assert.True(audio.masterMixer.GetFloat("MusicVolume", out volume) && volume == -10);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundVolume"));
        Assert.False(audio.IsSoundOn);
        audio.TurnSound(true);
        Assert.True(audio.masterMixer.GetFloat("SoundVolume", out volume) && volume == 0);
        Assert.True(audio.musicSource.isPlaying && audio.musicSource.loop);
    }

    [Fact]
    public void SoundsPauseAndResumeWithTheGameAndFadeOut()
    {
        Play.Level(1);
        var emitter = new GameObject("Emitter");
        var source = AudioManager.instance.PlaySound(SoundType.Sand, emitter, true);
        Assert.Equal("Sand", source.clip.name);

        Play.manager.PauseGameLogic();
        Assert.False(source.isPlaying);
        // While the game logic is paused, a new sound is refused and PlaySound returns null.
        Assert.Null(AudioManager.instance.PlaySound(SoundType.Key));
        Play.manager.UnpauseGameLogic();
        Assert.True(source.isPlaying);

        Play.manager.StartCoroutine(AudioManager.instance.FadeOut(emitter));
        Play.Frames(0.5f);
        // Half a second into the fade the volume should be about half; by 1.1 s the source should
        // have stopped.
        Assert.InRange(source.volume, 0.4f, 0.6f);
        Play.Frames(0.6f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TheBirdsLoopPlaysWhileABirdIsSeenAndOtherEmittersPlayTheirOwn()
    {
        Play.Level(1);
        var birds = BirdsAudioManager.instance.GetComponent<AudioSource>();
        var bird = Play.Find<PlayBirdsSound>();
        bird.SendMessage("OnBecameVisible");
        Play.Frames(0.1f);
        // The birds share one looping source on the BirdsAudioManager, which keeps playing while a
        // bird is visible and stops within 1.2 s after it hides.
        Assert.True(birds.isPlaying && birds.loop && birds.clip.name == "Birds");
        bird.SendMessage("OnBecameInvisible");
        Play.Frames(1.2f);
        Assert.False(birds.isPlaying);

        // The drone plays its own source and stops at once when it becomes invisible.
        var drone = Play.RaiseTo("Drone");
        drone.SendMessage("OnBecameVisible");
        Assert.True(drone.GetComponent<AudioSource>().isPlaying && drone.GetComponent<AudioSource>().clip.name == "DroneSound");
        drone.SendMessage("OnBecameInvisible");
        Assert.False(drone.GetComponent<AudioSource>().isPlaying);

        new GameObject("Button").AddComponent<PlaySoundOnClick>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
        Assert.Equal("Button", AudioManager.instance.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void TextsTakeTheFontOfTheLanguageOrTheDefault()
    {
        var device = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Play.Level(1);
            // With a Russian UI culture the Russian text is used, and texts switch to the
            // "UkraineAndRus" font.
            Assert.Equal("Вы упали!", SmartLocalization.LanguageManager.Instance.GetTextValue("Gameover.LoseTitle"));
            Assert.Equal("UkraineAndRus", Play.manager.timeText.font.name);

            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Play.Level(1);
            // German is not expected to be supported, so the language falls back to English and
            // the "Default" font.
            Assert.Equal("en", CityJumperLocalizationManager.instance.currentlyLanguageCode);
            Assert.Equal("Default", Play.manager.timeText.font.name);
        }
        finally
        {
            // Restores the machine's culture so that later tests do not run in another language.
            CultureInfo.CurrentUICulture = device;
        }
    }

    [Fact]
    public void InviteScreenSwitchesPanelsGoesBackAndGivesLivesForFiveFriends()
    {
        Scenes.Setup();
        Play.FreshPhone();
        // Builds the invite screen by hand, with one child panel each for the main, invite and
        // remove-ads views.
        var view = new GameObject("InviteView").AddComponent<RemoveAdsView>();
        view.panelMain = Scenes.Child(view.gameObject, "Main", 0, 0);
        view.panelInvites = Scenes.Child(view.gameObject, "Invites", 0, 0);
        view.panelRemoveAds = Scenes.Child(view.gameObject, "RemoveAds", 0, 0);
        Play.Frames(0.05f);
        Assert.Equal(new[] { true, false, false }, new[] { view.panelMain, view.panelInvites, view.panelRemoveAds }.Select(p => p.activeSelf));
        Assert.Equal("screen InviteFriends", GoogleAnalyticsV4.hits.Last());

        view._onShowRemoveAdsWindow();
        Assert.True(view.panelRemoveAds.activeSelf && !view.panelMain.activeSelf);
        view._onShowInviteMore();
        Assert.True(view.panelInvites.activeSelf && !view.panelRemoveAds.activeSelf);
        view._onBackButton();
        Assert.True(view.panelMain.activeSelf && !view.panelInvites.activeSelf);

        var lives = CreditsManager.instance.GetCredits();
        SocialManager.friendsInvited = 4;
        view._onSendInvites();
        // Four invited friends are too few: a modal explains and no lives are given.
        Assert.Equal("Invite at least five friends to get lives.", Play.Find<ModalWindow>().transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(lives, CreditsManager.instance.GetCredits());
        SocialManager.friendsInvited = 5;
        view._onSendInvites();
        // Five friends give five lives.
        Assert.Equal(lives + 5, CreditsManager.instance.GetCredits());
        // Reset because friendsInvited is static and would otherwise carry into other tests.
        SocialManager.friendsInvited = 0;

        // With a saved previous level, Back from the main panel returns to the game scene.
        PlayerPrefs.SetInt("previousLevel", 1);
        view._onBackButton();
        Assert.Equal(Scenes.GAME_SCENE, Application.loadedLevelName);
    }
}
