/*
 * Drives the end-of-level panel: it scores the run, animates the score and saves level progress.
 * OnFinishLevel computes 1000 points per key plus 1000 minus the seconds spent, and logs
 * analytics. It pauses all sounds and shows the key icons and the title. A win then starts a
 * two-stage count-up that Update advances each frame, while a loss shows 0 and takes a life.
 * SaveLevel updates the saved LevelProgress list: it grants credits for new keys, records a better
 * score, unlocks the next level and reports the sum of best scores. Update also eases the panel's
 * parent toward half the camera's pixel height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class FinishLevelScript : MonoBehaviour {

    public GoogleAnalyticsV4 googleAnalytics;
    public Sprite lockedKey;
    public Sprite unlockedKey;    
    public GameObject[] keys;
    static readonly int TIME_MAX_POINTS = 1000;
    static readonly int KEY_POINTS = 1000;
    
    Text labelText;    
    Text scoreText;
    Transform nextButton;

    [SerializeField]
    private GameObject ScoreLabel;
    [SerializeField]
    private GameObject TimeLabel;
    [SerializeField]
    private Text statusLabel;


    float cameraHeight;
    bool showNumberGrow = false;
    bool showNumberDeduct = false;
    IndissolubleNumber keyPointsCounter;
    IndissolubleNumber scoreCounter;

    private void Awake(){
        googleAnalytics = GoogleAnalyticsV4.getInstance();

        this.cameraHeight = Camera.main.pixelHeight;
        // Whatever the inspector assigned to keys is replaced by the three named children of
        // Panel.
        this.keys = new GameObject[3];
        Transform panel = this.transform.FindChild("Panel");
        this.keys[0] = panel.FindChild("Key1").gameObject;
        this.keys[1] = panel.FindChild("Key2").gameObject;
        this.keys[2] = panel.FindChild("Key3").gameObject;
        this.labelText = panel.FindChild("TitleText").gameObject.GetComponent<Text>();        
        this.scoreText = panel.FindChild("ScoreText").gameObject.GetComponent<Text>();
        var buttonsPanel = this.transform.FindChild("ButtonsPanel");
        this.nextButton = buttonsPanel.FindChild("NextButton");
    }

    public void OnFinishLevel(int keysCount, int spentSeconds, bool didWin)
    {
        int keyPoints = keysCount * KEY_POINTS;
        // Three keys in 120 seconds give 3000 + 880 = 3880. Past 1000 seconds, the time part turns
        // negative.
        int timePoints = TIME_MAX_POINTS - spentSeconds;
        int score = keyPoints + timePoints;
        
        // Analytics run before TakeOne, so the lives logged there do not yet include this loss.
        TrackToAnalytics(keysCount, score, didWin);

        AudioManager.instance.PauseAllSounds();
        this.gameObject.SetActive(true);
        for (int i = 0; i < keys.Length; i++)
        {
            // The first keysCount icons are unlocked: with 2 keys, icons 0 and 1 show unlockedKey
            // and icon 2 shows lockedKey.
            Sprite key = i < keysCount ? unlockedKey : lockedKey;
            keys[i].GetComponent<Image>().sprite = key;
        }
        labelText.text = SmartLocalization.LanguageManager.Instance.GetTextValue( didWin ? "Gameover.WinTitle" : "Gameover.LoseTitle");

        statusLabel.gameObject.SetActive(false);
        ScoreLabel.SetActive(false);
        TimeLabel.SetActive(false);
        if (didWin)
        {
            /// Start scoring
            keyPointsCounter = new IndissolubleNumber(1, 1, 1);
            keyPointsCounter.SetTargetValue(keyPoints);
            scoreCounter = new IndissolubleNumber(1, keyPoints, 1);
            scoreCounter.SetTargetValue(score);
            showNumberGrow = true;
            showNumberDeduct = false;

            statusLabel.gameObject.SetActive(true);
            ScoreLabel.SetActive(true);
            statusLabel.text = "+" + keyPoints;
        }
        else
        {
            scoreText.text = "0";
            CreditsManager.instance.TakeOne();
        }
        // A loss passes 0 keys and 0 score, so SaveLevel grants no key credits and keeps the best
        // score.
        SaveLevel(didWin ? keysCount : 0, didWin ? score : 0, didWin);
    }

    private void SaveLevel(int keyCount, int score, bool didWin)
    {
        List<LevelProgress> savedLvls = LevelsPanelManagerScript.LoadLevels();

        int currentLevel = GameProgressManager.instance.GetCurrentLevel();
        // Level numbers start at 1 and the saved list starts at 0.
        int index = currentLevel - 1;

        LevelProgress currentLevelProgress = savedLvls[index];

        int prevKeyCount = currentLevelProgress.keyCount;
        if (keyCount > prevKeyCount)
        {
            // Only keys beyond the previous best earn credits. Going from 1 to 3 keys gives 2
            // credits, without raising OnGotCredits.
            CreditsManager.instance.GiveSilently(keyCount - prevKeyCount);
            currentLevelProgress.keyCount = keyCount;
        }

        if (didWin && score > currentLevelProgress.maxScore)
        {
            currentLevelProgress.maxScore = score;
            // The story is published only when a win beats the saved best score.
            SocialManager.GetInstance().PublishFinishStory(currentLevel, score, id => { });
        }
        
        // The next level is unlocked, and the Next button shown, only on a win when a following
        // level exists.
        if (didWin && index + 1 < savedLvls.Count)
        {
            savedLvls[index + 1].isLocked = false;
            nextButton.gameObject.SetActive(true);
        }
        else
        {
            nextButton.gameObject.SetActive(false);
        }

        // The leaderboard value is the total of every level's best score; bests of 3880 and 2500
        // report 6380.
        int leaderboardScore = 0;
        foreach(LevelProgress l in savedLvls){
            leaderboardScore += l.maxScore;
        }
        LevelsPanelManagerScript.SaveLevels(savedLvls);
        SocialManager.GetInstance().ReportScore( leaderboardScore );
    }

    private void SetMovingAnimation(bool isWin)
    {
        float movedCameraHeight = Camera.main.transform.position.y + (isWin ? 1 : -1) * Camera.main.pixelHeight;
        this.transform.parent.position = new Vector3(this.transform.parent.position.x, movedCameraHeight);
    }

    void Update()
    {
        // Lerp with 0.05 moves the panel 5% of the remaining distance each frame, easing it into
        // place.
        if (this.transform.parent.position.y != cameraHeight / 2)
        {
            this.transform.parent.position = new Vector3(this.transform.parent.position.x, Mathf.Lerp(this.transform.parent.position.y, cameraHeight / 2, 0.05f));
        }
        if (showNumberGrow)
        {
            keyPointsCounter.Update();
            scoreText.text = keyPointsCounter.IntValue.ToString();
            // The status label shows the points still to count.
            statusLabel.text = "+" + (keyPointsCounter.IntTargetValue - keyPointsCounter.IntValue);
            if (keyPointsCounter.IntValue == keyPointsCounter.IntTargetValue)
            {
                showNumberGrow = false;
                showNumberDeduct = true;
                ScoreLabel.SetActive(false);
                TimeLabel.SetActive(true);
            }
        }
        if (showNumberDeduct)
        {
            scoreCounter.Update();
            scoreText.text = scoreCounter.IntValue.ToString();
            statusLabel.text = "+" + (scoreCounter.IntTargetValue - scoreCounter.IntValue);
            // When the total is reached, both stages stop and every status label is hidden.
            if (scoreCounter.IntValue == scoreCounter.IntTargetValue)
            {
                showNumberGrow = false;
                showNumberDeduct = false;
                ScoreLabel.SetActive(false);
                TimeLabel.SetActive(false);
                statusLabel.gameObject.SetActive(false);
            }
        }

    }

    public void TrackToAnalytics(int keys, int score, bool didWin)
    {
        int currentLevel = GameProgressManager.instance.GetCurrentLevel();
        googleAnalytics = GoogleAnalyticsV4.getInstance();
        
        if (didWin)
        {            
            googleAnalytics.LogEvent( "GamePlay", "KeysCollected"         , "Level" + currentLevel, keys );
            googleAnalytics.LogEvent( "GamePlay", "Score"         , "Level" + currentLevel, score );            
            SaveFails(currentLevel, 0 );
        }
        else
        {
            googleAnalytics.LogEvent( "GamePlay", "FallDown", "Level" + currentLevel, 1);            
            // A loss raises the saved fail count for this level and logs the new total: with 2
            // earlier fails it logs 3. A win resets the count to 0.
            int fails = PlayerPrefs.GetInt("LevelFail"+currentLevel, 0);
            googleAnalytics.LogEvent( "GamePlay", "FailCount", "Level" + currentLevel, ++fails);            
            SaveFails(currentLevel, fails);
        }
        googleAnalytics.LogEvent("GamePlay", "FinishLevelWithLives", "Level" + currentLevel, CreditsManager.instance.GetCredits());        
    }

    private void SaveFails(int level, int count){
        PlayerPrefs.SetInt("LevelFail"+level, count);
        PlayerPrefs.Save();
    }

}
