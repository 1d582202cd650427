/*
 * Drives whole game flows through the Play helpers and checks both the visible and the saved
 * results: winning and counting the score, losing a life, pausing, the HUD, the tutorial, the
 * lives dialog, life respawn and the modal window. Each level test starts with Play.Level, which
 * wipes PlayerPrefs and reloads the lives, so saved progress from one test does not carry into the
 * next. EndPanel, Score and Win read and drive the end-of-game panel that most of these tests
 * inspect.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    private static Transform EndPanel(string name)
    {
        var end = Play.manager.endGamePanel.transform;
        // Looks on the panel itself first, then under its "Panel" child, then under
        // "ButtonsPanel", so callers can name a label or button without knowing which of these it
        // sits under.
        return end.FindChild(name) ?? end.FindChild("Panel").FindChild(name) ?? end.FindChild("ButtonsPanel").FindChild(name);
    }

    private static string Score()
    {
        return EndPanel("ScoreText").GetComponent<Text>().text;
    }

    /// <summary>Wins with that many keys after that many seconds, and lets the score count up.</summary>
    private static void Win(int keys, int seconds)
    {
        for (var i = 0; i < keys; i++)
            Play.character.GetKey();
        Play.manager.endGamePanel.OnFinishLevel(keys, seconds, true);
        Play.Frames(5);
    }

    [Fact]
    public void WinCountsTheScoreSavesTheBestAndUnlocksTheNextLevel()
    {
        Play.Level(1);
        var lives = CreditsManager.instance.GetCredits();
        for (var i = 0; i < 2; i++)
            Play.character.GetKey();
        Play.Frames(1);

        Play.character.ReachTop();
        Play.Frames(0.05f);
        // Read 0.05 s after reaching the top, while the score is still counting up: the label is
        // expected to show "+" and the part of 2000 the score does not show yet.
        Assert.Equal("+" + (2000 - int.Parse(Score())), EndPanel("StatusLabel").GetComponent<Text>().text);
        Play.Frames(5);

        Assert.Equal("You made it!", Play.Title());
        // Counts the key icons, out of three, that show the unlocked sprite; two keys were
        // collected, so two should.
        Assert.Equal(2, Enumerable.Range(1, 3).Count(i => EndPanel("Key" + i).GetComponent<Image>().sprite == Play.manager.endGamePanel.unlockedKey));
        // The scores asserted across these tests fit 1000 plus 1000 per key, minus one per elapsed
        // second: 2 keys after about 1 s give 2999, 3 keys in 10 s give 3990, and 2 keys in 1200 s
        // give 1800.
        Assert.Equal("2999", Score());
        Assert.False(EndPanel("StatusLabel").gameObject.activeSelf);
        Assert.True(EndPanel("NextButton").gameObject.activeSelf);
        Assert.False(Play.manager.gameHUDPanel.activeSelf);
        var levels = LevelsPanelManagerScript.LoadLevels();
        Assert.Equal(2, levels[0].keyCount);
        Assert.Equal(2999, levels[0].maxScore);
        Assert.False(levels[1].isLocked);
        Assert.True(levels[2].isLocked);
        // The win is expected to add two lives to the count taken before the level ended.
        Assert.Equal(lives + 2, CreditsManager.instance.GetCredits());
        // Only the last two recorded social calls are compared, so any earlier calls are ignored.
        Assert.Equal(new[] { "story level 1 score 2999", "leaderboard score 2999" }, SocialManager.calls.Skip(SocialManager.calls.Count - 2));
        Assert.Contains("event GamePlay/Score/Level1 = 2999", GoogleAnalyticsV4.hits);

        Play.manager._OnNextLevel();
        Assert.Equal(2, GameProgressManager.instance.GetCurrentLevel());
        // The manager is looked up again after the level change so that later reads come from the
        // one now active.
        Play.manager = Play.Find<GameManagerScript>();
        Play.Frames(0.1f);
        // The factory's floor total must match the floor count parsed from level 2's own file,
        // which shows that the new level's data was loaded.
        Assert.Equal(LevelFileParser.ParseLevel(Resources.Load<TextAsset>("Level2/level.txt")).floors.Count, Play.Find<FloorFactory>().GetMaxFloorCount());
    }

    [Fact]
    public void LossTakesALifeCountsTheFailsAndKeepsTheBest()
    {
        Play.Level(1);
        // The first win scores 3990 with 3 keys; the second scores 1500 with 1 key in 500 s and
        // must not replace the saved best.
        Win(3, 10);
        Play.manager._RestartGame();
        Win(1, 500);
        // Lives are counted after both wins, so the check below measures the loss alone.
        var lives = CreditsManager.instance.GetCredits();
        Play.manager._RestartGame();
        // A key picked up before dying still scores 0 and leaves the saved key count at 3.
        Play.character.GetKey();

        Play.character.Die();
        Play.Frames(1);

        Assert.Equal("You fell!", Play.Title());
        Assert.Equal("0", Score());
        Assert.Equal(lives - 1, CreditsManager.instance.GetCredits());
        // It reads 1 because the two earlier rounds were wins.
        Assert.Equal("event GamePlay/FailCount/Level1 = 1", GoogleAnalyticsV4.hits.Last(h => h.Contains("FailCount")));
        Assert.Equal(3, LevelsPanelManagerScript.LoadLevels()[0].keyCount);
        Assert.Equal(3990, LevelsPanelManagerScript.LoadLevels()[0].maxScore);
        Assert.False(EndPanel("NextButton").gameObject.activeSelf);

        Play.manager._RestartGame();
        Assert.False(Play.manager.endGamePanel.gameObject.activeSelf);
        // After a restart the character should stand at the ground's height less half a floor,
        // compared to three decimal places.
        Assert.Equal(Play.Find<GroundScript>().transform.position.y - Scenes.FLOOR_HEIGHT / 2, Play.character.transform.position.y, 3);
    }

    [Fact]
    public void ScoreLosesAPointASecondPastTheTimeBonus()
    {
        Play.Level(1);
        Win(2, 1200);
        Assert.Equal("1800", Score());
    }

    [Fact]
    public void LastLevelHasNoNextButton()
    {
        Play.Level(10);
        Win(0, 60);
        Assert.False(EndPanel("NextButton").gameObject.activeSelf);
    }

    [Fact]
    public void NumberCountsUpAndDownOntoItsTarget()
    {
        var number = new IndissolubleNumber(1, 1000, 1);
        // Starting from 1000, the number must land exactly on 1010 within five updates and then on
        // 998 within two more.
        number.SetTargetValue(1010);
        for (var i = 0; i < 5; i++)
            number.Update();
        Assert.Equal(1010, number.IntValue);
        number.SetTargetValue(998);
        number.Update();
        number.Update();
        Assert.Equal(998, number.IntValue);
    }

    [Fact]
    public void PauseEscapeMenusAndExit()
    {
        Play.Level(1);
        Host.PressKey(KeyCode.Escape);
        Play.Frames(0.05f);
        Assert.True(Play.manager.pausePanel.activeSelf);
        Assert.True(Time.timeScale < 0.001f);
        Play.manager._TogglePause();
        Assert.Equal(1, Time.timeScale);

        // Host only records the quit request, so the menu calls that follow still run.
        Play.manager._ExitGame();
        Assert.True(Host.quitRequested);
        Play.manager._TogglePause();
        Play.manager._OnMenuOpen();
        Assert.Equal("MainMenuScene", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);

        Play.Level(1);
        // After a death, Escape is expected to leave for level selection instead of pausing, with
        // time and sounds left running.
        Play.character.Die();
        Host.PressKey(KeyCode.Escape);
        Play.Frames(0.05f);
        Assert.Equal("SelectLevelScene", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioManager.instance.IsSoundsPaused);
    }

    [Fact]
    public void HudShowsTheTimeAndTheLives()
    {
        Play.Level(1);
        // 130 frames of half a second make 65 seconds, shown as 1:05; the pattern accepts 1:04 to
        // 1:06 to allow for frame rounding.
        for (var i = 0; i < 130; i++)
            Host.Frame(0.5f);
        Assert.Matches("^1:0[4-6]$", Play.manager.timeText.text);
        Assert.Equal(CreditsManager.instance.GetCredits().ToString(), Play.manager.healthText.text);
    }

    [Fact]
    public void TutorialShowsPausedOnTheFirstGameOnly()
    {
        // Passing false leaves the didTutorialShown flag unset, so this start counts as the first
        // game.
        Play.Level(1, false);
        Assert.True(Play.manager.tutorialPanel.gameObject.activeSelf);
        Assert.True(Time.timeScale < 0.001f);

        Play.manager.tutorialPanel._OnClose();
        Assert.Equal(1, Time.timeScale);
        Play.manager._RestartGame();
        Play.Frames(0.5f);
        Assert.False(Play.manager.tutorialPanel.gameObject.activeSelf);
    }

    [Fact]
    public void LivesDialogOpensBelowSixAndAVideoGivesTwo()
    {
        Play.Level(1);
        Play.StartAds();
        // GiveSilently takes a change, not a total: adding 5 minus the current count leaves
        // exactly 5 lives, below the six at which the dialog opens on restart.
        CreditsManager.instance.GiveSilently(5 - CreditsManager.instance.GetCredits());
        Play.manager._RestartGame();
        Play.Frames(0.5f);
        var dialog = Play.manager.monetizationDialog;
        Assert.True(dialog.gameObject.activeSelf);
        Assert.True(Time.timeScale < 0.001f);

        Play.Frames(0.1f);
        dialog._OnWatchVideo();

        // The video adds two lives, taking 5 to 7.
        Assert.Equal(7, CreditsManager.instance.GetCredits());
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);

        CreditsManager.instance.GiveUnlimited();
        Play.manager._RestartGame();
        Play.manager.ShowMonetizationDialog();
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0, "SelectLevelScene")]
    [InlineData(3, "GameScene")]
    public void ClosingTheLivesDialogResumesOrLeavesWithNoneLeft(int lives, string scene)
    {
        Play.Level(1);
        // Sets the lives to exactly the case value, 0 or 3.
        CreditsManager.instance.GiveSilently(lives - CreditsManager.instance.GetCredits());
        Play.manager.ShowMonetizationDialog();

        Play.manager.monetizationDialog._OnClose();

        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OutOfLivesFiveComeBackAHundredAndFiftyMinutesLaterAtTheNextStart()
    {
        Play.FreshPhone();
        CreditsManager.instance.GiveSilently(1 - CreditsManager.instance.GetCredits());

        // Taking the last life starts a respawn timer of 150 minutes; the range allows for the
        // time that passes before the check.
        CreditsManager.instance.TakeOne();

        Assert.True(CreditsManager.instance.NoCredits());
        Assert.InRange(CreditsManager.instance.TimeToRespawn.TotalMinutes, 149.9, 150);
        Play.StartLives();
        Assert.Equal(0, CreditsManager.instance.GetCredits());
        // Stores the respawn moment one second in the past, as DateTime.ToBinary text, so the next
        // start finds it due and restores 5 lives.
        PlayerPrefs.SetString("re_spawn_arg", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
        Play.StartLives();
        Assert.Equal(5, CreditsManager.instance.GetCredits());
    }

    [Fact]
    public void ModalShowsItsMessageAndRunsThePressedButton()
    {
        Scenes.Setup();
        var pressed = "";
        var modal = ModalWindow.Show("Sure?", new ButtonInfo("Yes", () => pressed = "yes"), new ButtonInfo("No", () => pressed = "no", -1));

        // Child 0 holds the message and children 1 and 2 hold the button labels, in the order
        // given.
        Assert.Equal(new[] { "Sure?", "Yes", "No" }, Enumerable.Range(0, 3).Select(i => modal.transform.GetChild(i).GetComponent<Text>().text));
        modal._OnButtonClick(1);

        Assert.Equal("no", pressed);
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // window removed itself after the click.
        Assert.True(modal == null);
    }
}
