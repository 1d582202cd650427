/*
 * Runs one play session. Start locks the screen and calls InitGame, which pauses, resets the floor
 * factory, character, camera and key display, then unpauses and starts the tutorial and
 * credit-check coroutines. Buttons, the escape key and the win and fall callbacks all go through
 * the PauseGameLogic and UnpauseGameLogic pair. Update advances the on-screen timer and shows the
 * current credits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour {	
    public GameObject pausePanel;
    public FinishLevelScript endGamePanel;
    public GameObject gameHUDPanel;
    public TutorialTableScript tutorialPanel;    
    public Text timeText;
    public Text healthText;
    public KeysGUIControllerScript keysGUIScript;

    public MonetizationDialog monetizationDialog;

    public GoogleAnalyticsV4 googleAnalytics;

    private float timeSinceStartup;
    private CharacterScript character;

    private float lastRemScoreTime; 
	// Use this for initialization
	private void Awake () {
        PrefabsLoader.currentLevel = GameProgressManager.instance.GetCurrentLevel();
        googleAnalytics = GoogleAnalyticsV4.getInstance();
	}

    void Start() {
        googleAnalytics.LogScreen("GamePlay");
        character = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterScript>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.orientation = ScreenOrientation.Portrait;
        InitGame();
    }

// GAME BUTTONS
    public void _StartGame() {
    }

    public void _RestartGame() {
        if (endGamePanel.gameObject.activeSelf) {
            endGamePanel.gameObject.SetActive(false);
            gameHUDPanel.SetActive(true);
        }
        InitGame();
    }

    public void _ExitGame() {
        Application.Quit();
    }

    public void _OnMenuOpen() {
        // A pause must not carry over into the next scene.
        UnpauseGameLogic();
        Application.LoadLevel("MainMenuScene");

    }

    public void _OnLevelSelect() {
        // A pause must not carry over into the next scene.
        UnpauseGameLogic();
        Application.LoadLevel("SelectLevelScene");
    }

    public void _TogglePause() {
        if (pausePanel.activeSelf) {
            _ResumeGame();
        } else {
            _PauseGame();
        }
    }

    public void _PauseGame() {
        PauseGameLogic();
        pausePanel.SetActive(true);
    }

    public void _ResumeGame() {
        pausePanel.SetActive(false);
        UnpauseGameLogic();
    }

    public void _OnNextLevel() {
        var currentLvl = GameProgressManager.instance.GetCurrentLevel();
        
        var nextLvl = currentLvl + 1;

        GameProgressManager.instance.LoadLevel(nextLvl);
    }


// HANDLE GAME
    private void InitGame() {
        // The resets run while paused, and the timers are cleared before play resumes. The
        // factory's Init recycles every live floor, so the tower rebuilds from floor 0.
        PauseGameLogic();

        // reset factory
        GameObject.FindGameObjectWithTag("LevelFactory").GetComponent<FloorFactory>().Init();

        // reset character
        character.Init();
        // reset camera
        Camera.main.GetComponent<CameraScript>().InitGame();
        keysGUIScript.Init();

        lastRemScoreTime = 0.0f;
        timeSinceStartup = 0.0f;

        UnpauseGameLogic();

        endGamePanel.gameObject.SetActive(false);

        StartCoroutine(StartTutorialAnimation());

        StartCoroutine(TryShowMonetizationDialog());
    }


    IEnumerator TryShowMonetizationDialog() {
        yield return new WaitForSeconds(0.25f);
        // WaitForSeconds counts scaled time, so the 0.25 s delay starts after the unpause. The
        // dialog is offered when fewer than six credits remain.
        if (CreditsManager.instance.GetCredits() < 6) {
            ShowMonetizationDialog();
        }
    }
    public void ShowMonetizationDialog() {
        if (CreditsManager.instance.IsUnlimited()) {
            // There is nothing to monetize anymore
            return;
        }

        // Both callbacks are static assignments that replace any earlier handler. Getting credits
        // hides the dialog. On close, an empty balance sends the player to level select; otherwise
        // play resumes.
        CreditsManager.OnGotCredits = () => {
            // close current window
            monetizationDialog.Hide();
        };

        MonetizationDialog.OnDialogClose = () => {
            if (CreditsManager.instance.NoCredits()) {
                _OnLevelSelect();
            } else {
                UnpauseGameLogic();
            }
        };
        PauseGameLogic();
        monetizationDialog.Show();

    }

    /// <summary>
    /// Both callbacks pass elapsed time truncated to whole seconds; only OnFall pauses the game
    /// here.
    /// </summary>
    public void OnReachTop(int keyCount) {
        gameHUDPanel.SetActive(false);
        endGamePanel.OnFinishLevel(keyCount, (int) timeSinceStartup, true);
    }

    public void OnFall(int keyCount) {
        PauseGameLogic();
        gameHUDPanel.SetActive(false);
        endGamePanel.OnFinishLevel(keyCount, (int) timeSinceStartup, false);
    }

    public void PauseGameLogic() {
        // Set near zero rather than to zero; Time.deltaTime scales with it, so UpdateTimer and
        // other scaled time almost stop while paused.
        Time.timeScale = 0.0000001f;

        AudioManager.instance.PauseAllSounds();
    }

    public void UnpauseGameLogic() {
        Time.timeScale = 1;

        AudioManager.instance.ResumeAllSounds();
    }
    private void Update () {
        HandleEscape();

        UpdateTimer();

        healthText.text = CreditsManager.instance.GetCredits().ToString();
	}

    void UpdateTimer() {
        timeSinceStartup += Time.deltaTime;

        // For example, 125.7 s gives minutes 2 and seconds 5, shown as 2:05.
        int minutes = Mathf.FloorToInt(timeSinceStartup / 60F);
        int seconds = Mathf.FloorToInt(timeSinceStartup - minutes * 60);
        timeText.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public void OnKeyGet() {
        keysGUIScript.OnGetKey(character.GetKeyCount());
        AudioManager.instance.PlaySound(SoundType.Key, gameObject, false);
    }

    public IEnumerator StartTutorialAnimation () {
        yield return new WaitForSeconds(0.1f);

        // A missing key reads as 0, so the tutorial shows on first play; this method never sets
        // the key.
        bool didTutorialShown = PlayerPrefs.GetInt("didTutorialShown") == 1;

        if (!didTutorialShown) {
            PauseGameLogic();
            tutorialPanel.gameObject.SetActive(true);
        }
    }

    private void OnLeftAnimaEnd() {
    }

    private void HandleEscape() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape on the end screen goes to level select; otherwise it toggles pause, with
            // pausePanel's visibility deciding the direction.
            if (endGamePanel.gameObject.activeSelf) {
                _OnLevelSelect();
            } else {
                _TogglePause();
            }
        }
    }

    /// <summary>
    /// Keeps the screen awake only while this component is enabled, and returns control to the
    /// system setting when it is disabled.
    /// </summary>
    private void OnEnable() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnDisable() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
