/*
 * Drives a fixed script of play through the game and prints what changed, one "> " line at a time.
 * Main seeds the random numbers, routes Physics contacts to PrintContact and builds the scenes. It
 * then alternates button presses with Play, which steps 1/60 s frames, tilts the character toward
 * a target chosen by TargetX, and after each frame calls Watch. Watch passes readings of the
 * game's objects to Probe, which prints only values that differ from the last one under the same
 * name. Refresh finds the cached manager and character again after scene loads; quiet, pushed and
 * topFloor are flags shared across runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the engine would and plays it as a player and the physics would: a win and
/// Next, then losses. It prints a line for each thing the game did, read from the game's objects.
/// </summary>
public static class Program
{
    /// <summary>
    /// Simulated step per frame; Play counts its seconds in these steps, whatever Time.timeScale
    /// is.
    /// </summary>
    private const float FRAME = 1f / 60;
    /// <summary>
    /// X the Off aim steers to once the character is high enough.
    /// </summary>
    private const float SIDE_WINDOW_X = -2.7f;

    /// <summary>
    /// Top climbs the middle column and steers into people until pushed; Birds seeks flocks above;
    /// Off heads for the side from floor index 3.
    /// </summary>
    private enum Aim { Top, Birds, Off }

    /// <summary>
    /// Cached by Refresh; looked up again only when one of the two is null.
    /// </summary>
    private static GameManagerScript manager;
    private static CharacterScript character;
    /// <summary>
    /// While set, only the lives and lives-dialog probes and no climb, tower or contact lines are
    /// printed.
    /// </summary>
    private static bool quiet;
    /// <summary>
    /// Set by PrintContact on a bird or people contact and cleared by PlayToEnd, so each run steers
    /// into people at most until the first such contact.
    /// </summary>
    private static bool pushed;
    /// <summary>
    /// Highest floor index reached alive this run; reset by PlayToEnd.
    /// </summary>
    private static int topFloor;
    /// <summary>
    /// Last value per probe name, so Probe prints only changes.
    /// </summary>
    private static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// Active floor objects already announced, with the name they were printed under.
    /// </summary>
    private static readonly Dictionary<GameObject, string> floors = new Dictionary<GameObject, string>();

    public static int Main(string[] args)
    {
        // With no argument, level 1 is played.
        var level = args.Length > 0 ? int.Parse(args[0]) : 1;
        // Seeding with the level number makes runs of the same level draw the same Random values.
        UnityEngine.Random.InitState(level);
        // Hooks go in before Scenes.Setup loads the first scene, so every step from then on
        // reports contacts through PrintContact.
        Physics.Start();
        Physics.OnContact = PrintContact;
        Scenes.Setup();
        Say("start: lives " + CreditsManager.instance.GetCredits() + "; saved " + Progress());

        // The level screen loads the level.
        GameProgressManager.instance.LoadLevel(level);
        // False means the lives dialog sent the player back to the level screen, and the script
        // ends there.
        if (!Begin())
            return 0;
        Say("press: Escape");
        // Each key press is followed by a short Play so the frames show what the press changed.
        Host.PressKey(KeyCode.Escape);
        Play(Aim.Top, 0.2f);
        Say("press: Escape");
        Host.PressKey(KeyCode.Escape);
        Play(Aim.Top, 0.2f);
        Say("press: pause button");
        // The pause button is pressed twice, the second press resuming.
        manager._TogglePause();
        Play(Aim.Top, 0.2f);
        Say("press: resume button");
        manager._TogglePause();
        PlayToEnd(Aim.Top);
        // NextShown is read twice on the same frame, so the printed button and the pressed one
        // match.
        Say("press: " + (NextShown() ? "Next" : "Restart"));
        if (NextShown())
            manager._OnNextLevel();
        else
            manager._RestartGame();
        if (!Begin())
            return 0;

        // The Birds aim seeks the flock, so this run ends on a bird hit rather than at the top.
        PlayToEnd(Aim.Birds);
        // The player keeps falling until the lives dialog opens.
        for (var i = 0; i < 25 && CreditsManager.instance.GetCredits() >= 6; i++)
        {
            // Silent restarts until lives drop below 6, with at most 25 so the loop ends even if
            // lives never drop.
            quiet = true;
            manager._RestartGame();
            PlayToEnd(Aim.Off);
        }
        quiet = false;
        Say("press: Restart");
        manager._RestartGame();
        if (!Begin())
            return 0;
        // Off steers to the side from floor index 3, ending the run by a fall.
        PlayToEnd(Aim.Off);
        Say("press: Escape");
        Host.PressKey(KeyCode.Escape);
        Play(Aim.Top, 0.1f);

        // The level screen opens the level again; then the menu button, and exit.
        GameProgressManager.instance.LoadLevel(level);
        // Half a second lets the reloaded scene start before its menu button is pressed.
        Play(Aim.Top, 0.5f);
        Say("press: menu");
        manager._OnMenuOpen();
        Play(Aim.Top, 0.1f);
        // The level is opened once more so the exit button is pressed in a live game scene.
        GameProgressManager.instance.LoadLevel(level);
        Play(Aim.Top, 0.5f);
        Say("press: exit");
        manager._ExitGame();
        // Prints whether the exit button asked the host to quit.
        Say("quit: " + Host.quitRequested);
        return 0;
    }

    /// <summary>
    /// The start of a game: past the tutorial and the lives dialog. False when the dialog sent the
    /// player, out of lives, to the level screen.
    /// </summary>
    private static bool Begin()
    {
        // Half a second of frames lets the tutorial appear before its panel is checked.
        Play(Aim.Top, 0.5f);
        if (manager.tutorialPanel.gameObject.activeSelf)
        {
            Say("press: tutorial close");
            manager.tutorialPanel._OnClose();
        }
        Play(Aim.Top, 0.5f);
        // The lives dialog opens when the game has no lives to start with; a video is watched to
        // get past it.
        if (manager.monetizationDialog.gameObject.activeSelf)
            WatchVideo();
        // After a scene change the manager may be gone; Refresh then returns false.
        if (Refresh())
            return true;
        // F0 rounds the minutes to a whole number.
        Say("stop: no lives left; " + CreditsManager.instance.TimeToRespawn.TotalMinutes.ToString("F0") + " minutes to the refill");
        return false;
    }

    private static void WatchVideo()
    {
        Say("press: watch video");
        manager.monetizationDialog._OnWatchVideo();
        // The modal is looked up at once after the press, before any frame runs.
        var modal = Resources.FindObjectsOfTypeAll<ModalWindow>().FirstOrDefault(m => m.gameObject.activeInHierarchy);
        Play(Aim.Top, 0.1f);
        if (modal != null)
        {
            Say("press: modal OK");
            // Presses the modal's button with index 0, then closes the lives dialog behind it.
            modal._OnButtonClick(0);
            Say("press: lives dialog close");
            manager.monetizationDialog._OnClose();
        }
        Play(Aim.Top, 0.1f);
    }

    private static bool NextShown()
    {
        // The path matches the children BuildGameScene gives the end panel.
        return manager.endGamePanel.transform.FindChild("ButtonsPanel").FindChild("NextButton").gameObject.activeSelf;
    }

    /// <summary>Plays until the end panel has counted the score, then reports the run.</summary>
    private static void PlayToEnd(Aim aim)
    {
        // Both reset per run: the Top aim may again steer into people, and climbing is reported
        // from floor 1 again.
        pushed = false;
        topFloor = 0;
        // First up to 120 s until the end panel opens, then up to 10 s until its status label
        // hides, which ends the score count.
        Play(aim, 120f, () => manager.endGamePanel.gameObject.activeSelf);
        Play(aim, 10f, () => !manager.endGamePanel.transform.FindChild("StatusLabel").gameObject.activeSelf);
        Say("HUD time: " + manager.timeText.text);
        Say("saved: " + Progress());
        // The end screen is where the game asks for an interstitial.
        AdsManager.instance.TriyngToShowAds();
    }

    private static void Play(Aim aim, float seconds, Func<bool> until = null)
    {
        // A scene load since the last call would leave stale references.
        Refresh();
        // until is checked before each frame, so if it already holds, no frame runs.
        for (var t = 0f; t < seconds && (until == null || !until()); t += FRAME)
        {
            if (character != null)
                Input.acceleration = new Vector3(Mathf.Clamp((TargetX(aim) - character.transform.position.x) * 2, -1f, 1f), 0, 0);
            Host.Frame(FRAME);
            Physics.UpdateVisibility();
            // Watch runs after visibility is updated, so it sees this frame's OnBecameVisible
            // effects.
            Watch();
        }
    }

    /// <summary>Where the player tilts to: up the middle column, into people once, into birds, or off the side.</summary>
    private static float TargetX(Aim aim)
    {
        // Floor indices start at 0 just above the ground, so this is the fourth floor counted from
        // 1.
        if (aim == Aim.Off && character.currentFloor >= 3)
            return SIDE_WINDOW_X;
        // Birds take priority; people are the fallback until a bird or people contact sets pushed,
        // and then the middle column.
        var ahead = aim == Aim.Birds ? Ahead<BirdCollisionScript>() : null;
        if (ahead == null && !pushed)
            ahead = Ahead<PeopleThrowingScript>();
        return ahead != null ? ahead.transform.position.x : 0;
    }

    /// <summary>
    /// Returns the first match in search order, not the nearest.
    /// </summary>
    private static Component Ahead<T>() where T : Component
    {
        // BuildGameScene offsets the character's box by half its height, so its position y is the
        // bottom of its box.
        var feet = character.transform.position.y;
        // Only objects less than 4 units above the feet count as ahead.
        return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.transform.position.y > feet && c.transform.position.y < feet + 4);
    }

    // WHAT THE GAME DID
    private static void Watch()
    {
        // The value includes the count of loaded scenes, so a change in that count alone prints a
        // line too, shown as only the scene name.
        Probe("scene", Host.loadedScenes.Count + " " + Application.loadedLevelName, "loaded " + Application.loadedLevelName);
        Probe("lives", CreditsManager.instance.GetCredits().ToString());
        Probe("interstitials shown", Chartboost.interstitialsShown.ToString());
        // Scales below 0.001 are read as paused.
        Probe("time scale", Time.timeScale < 0.001f ? "paused" : Time.timeScale.ToString());
        var modal = Resources.FindObjectsOfTypeAll<ModalWindow>().FirstOrDefault(m => m.gameObject.activeInHierarchy);
        // Joins the texts of the modal's direct children.
        Probe("modal", modal == null ? "closed" : string.Join(" | ", InChildren<Text>(modal.transform).Select(t => t.text)));
        // Outside the game scene there is no manager, so the game-scene probes are skipped.
        if (!Refresh())
            return;
        Probe("HUD lives", manager.healthText.text);
        Probe("pause panel", Shown(manager.pausePanel));
        Probe("tutorial", Shown(manager.tutorialPanel.gameObject));
        Probe("lives dialog", Shown(manager.monetizationDialog.gameObject));
        Probe("HUD", Shown(manager.gameHUDPanel));
        // One mark per key image, such as "#--" for one filled key.
        Probe("HUD keys", string.Concat(InChildren<Image>(manager.keysGUIScript.transform).Select(i => i.sprite == manager.keysGUIScript.keyFilled ? "#" : "-")));
        Probe("keys", character.GetKeyCount().ToString());
        var powerUps = character.GetComponent<CharacterPowerUpsScript>();
        var sound = character.GetComponent<AudioSource>();
        Probe("power-up", powerUps.hasPowerUp ? character.GetComponent<Animator>().state + " with " + (sound != null && sound.isPlaying ? sound.clip.name + (sound.loop ? " looping" : "") : "no sound") : "none");
        // Only a higher floor while alive counts, so falling back down prints nothing.
        if (character.currentFloor > topFloor && character.isAlive)
        {
            topFloor = character.currentFloor;
            if (!quiet)
                Say("climb: reached floor " + (topFloor + 1));
        }
        // The compared value leaves out the camera height, so a moving view does not reprint the
        // line; the printed text adds it.
        Probe("character", character.isAlive ? "alive" : "out (" + character.GetComponent<Animator>().state + ")", character.isAlive ? "alive" : "out (" + character.GetComponent<Animator>().state + "), view at y " + Camera.main.transform.position.y.ToString("F1"));
        WatchFloors();
        // A broken balcony is found by its disabled collider; its first child tells whether the
        // halves are still shown.
        var broken = Resources.FindObjectsOfTypeAll<BrokenBalconyScript>().Where(b => b.gameObject.activeInHierarchy && !b.GetComponent<BoxCollider2D>().enabled);
        var halves = string.Join(", ", broken.Select(b => b.transform.GetChild(0).gameObject.activeSelf ? "halves falling" : "halves hidden"));
        Probe("broken balcony", halves == "" ? "none" : halves);
        var end = manager.endGamePanel;
        // While the panel is shown its value includes the camera height, so each change of that
        // height to one decimal reprints the panel.
        Probe("end panel", Shown(end.gameObject) + (end.gameObject.activeSelf ? ": view at y " + Camera.main.transform.position.y.ToString("F1") + ", " + end.transform.FindChild("Panel").FindChild("TitleText").GetComponent<Text>().text + ", keys lit " + InChildren<Image>(end.transform.FindChild("Panel")).Count(i => i.sprite == end.unlockedKey) + ", Next " + Shown(end.transform.FindChild("ButtonsPanel").FindChild("NextButton").gameObject) : ""));
        if (end.gameObject.activeSelf)
        {
            // The stage alone is compared, so each counting stage prints once with its score and
            // status.
            var stage = end.transform.FindChild("ScoreLabel").gameObject.activeSelf ? "counting keys" : end.transform.FindChild("TimeLabel").gameObject.activeSelf ? "counting time" : "counted";
            Probe("score", stage, stage + ": " + end.transform.FindChild("Panel").FindChild("ScoreText").GetComponent<Text>().text + " (" + end.transform.FindChild("StatusLabel").GetComponent<Text>().text + ")");
        }
    }

    /// <summary>Finds the game's objects again after a scene load.</summary>
    private static bool Refresh()
    {
        if (manager == null || character == null)
        {
            // Only an active manager counts.
            manager = Resources.FindObjectsOfTypeAll<GameManagerScript>().FirstOrDefault(m => m.gameObject.activeInHierarchy);
            var player = GameObject.FindGameObjectWithTag("Player");
            character = player == null ? null : player.GetComponent<CharacterScript>();
            // Floors seen belonged to the old scene.
            floors.Clear();
        }
        return manager != null;
    }

    private static void WatchFloors()
    {
        var live = Resources.FindObjectsOfTypeAll<FloorPoolScript>().Where(f => f.gameObject.activeInHierarchy).Select(f => f.gameObject).ToList();
        // Each floor is recorded even while quiet, so a later loud run neither announces nor
        // recycles it.
        foreach (var floor in live.Where(f => !floors.ContainsKey(f)))
        {
            var label = floor.transform.FindChild("FloorIndex");
            // A floor without a FloorIndex child prints as "floor ?".
            var name = floor.tag == "RoofFloor" ? "roof" : "floor " + (label == null ? "?" : label.GetComponent<TextMesh>().text);
            floors[floor] = name;
            if (quiet)
                continue;
            var windows = Enumerable.Range(0, floor.transform.childCount).Select(i => floor.transform.GetChild(i)).Where(t => t.GetComponent<WindowPoolScript>() != null).ToList();
            var devider = floor.transform.FindChild("devider");
            Say("tower: built " + name + (name == "roof" ? "" : " with sprite " + floor.GetComponent<SpriteRenderer>().sprite.name
                + (devider != null && devider.GetComponent<SpriteRenderer>().sprite != null ? ", devider" : "")
                + (floor.transform.FindChild("Bridge8(Clone)") != null ? ", bridge" : "")
                + ", windows " + string.Join(" ", windows.Select(Describe))));
        }
        // Keys are copied to a list first, because removing entries while enumerating a Dictionary
        // throws.
        foreach (var floor in floors.Keys.Where(f => !live.Contains(f)).ToList())
        {
            if (!quiet)
                Say("tower: recycled " + floors[floor]);
            floors.Remove(floor);
        }
    }

    /// <summary>
    /// Such as "W+chair+balcony": W for a shown window, x for a hidden one, then one suffix per
    /// decor, balcony or power-up child.
    /// </summary>
    private static string Describe(Transform window)
    {
        var text = window.GetComponent<SpriteRenderer>().enabled ? "W" : "x";
        foreach (var child in Enumerable.Range(0, window.childCount).Select(window.GetChild))
        {
            // Substring(5) drops "Decor", so "DecorChair" becomes "+chair"; an inactive decor
            // child adds nothing.
            if (child.gameObject.activeSelf && child.name.StartsWith("Decor"))
                text += "+" + child.name.Substring(5).ToLower();
            else if (child.GetComponent<BalconyPoolScript>() != null)
                text += "+" + child.name.Replace("(Clone)", "").ToLower();
            else if (child.GetComponent<PowerUpPoolScript>() != null)
                text += "+" + child.name.Replace("(Clone)", "");
        }
        return text;
    }

    private static void PrintContact(string message, GameObject other)
    {
        // A contact with the flock or the people ends the steering toward people for this run.
        if (other.name == "Birds(Clone)" || other.GetComponent<PeopleThrowingScript>() != null)
            pushed = true;
        // ", taken" marks an object its handler deactivated during the message.
        if (!quiet)
            Say("contact: " + message + " " + other.name.Replace("(Clone)", "") + " at floor " + (character.currentFloor + 1) + (other.activeInHierarchy ? "" : ", taken"));
    }

    private static string Progress()
    {
        var levels = LevelsPanelManagerScript.LoadLevels();
        // Prints entries such as "L1 3 keys 120", leaving out locked levels with no score; indices
        // match because Select maps one to one.
        return string.Join(", ", levels.Select((l, i) => "L" + (i + 1) + " " + l.keyCount + " keys " + l.maxScore + (l.isLocked ? " locked" : "")).Where((s, i) => !levels[i].isLocked || levels[i].maxScore > 0))
            + " (" + levels.Count(l => l.isLocked) + " locked)";
    }

    private static IEnumerable<T> InChildren<T>(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<T>()).Where(c => c != null);
    }

    private static string Shown(GameObject gameObject)
    {
        return gameObject.activeSelf ? "shown" : "hidden";
    }

    private static void Probe(string name, string value, string print = null)
    {
        string old;
        if (shown.TryGetValue(name, out old) && old == value)
            return;
        shown[name] = value;
        // The lives probes print even while quiet, so the silent restarts still show lives
        // falling.
        if (!quiet || name == "lives" || name == "lives dialog")
            Say(name + ": " + (print ?? value));
    }

    private static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }
}
