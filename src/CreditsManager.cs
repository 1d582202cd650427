/*
 * Keeps the player's lives balance in PlayerPrefs and refills it on a timer. A static constructor
 * creates the single instance and loads the balance, which defaults to 20. If a saved respawn time
 * has passed and the balance is under 5, the balance is set to 5. TakeOne spends a life; on
 * reaching zero it saves a respawn time 150 minutes ahead and starts recurring notifications.
 * GiveCredits and its wrappers raise OnGotCredits, while GiveSilently and GiveUnlimited do not,
 * and every change to the balance is saved at once.
 */
using System;
using UnityEngine;

public class CreditsManager
{
    public static Action OnGotCredits = () => { };
    public static CreditsManager instance = null;

    private static readonly string CREDITS_ARG = "credits_arg";
    private static readonly string FACEBOOK_LOGIN_ARG = "facebook_login_arg";
    private static readonly string RE_SPAWN_ARG = "re_spawn_arg";
    private static readonly string UNLIMITED_ARG = "unlimited_arg";

    private int creditsBalance;
    private bool isUnlimited;

    private static readonly int RE_SPAWN_MINUTES = 150;
    private static readonly int MAX_SHOWN_COUNT = 99;
    private static readonly int INITIAL_LIVES_COUNT = 20;
    private static readonly int LEVEL_UNLOCK_COUNT = 3;
    private static readonly int FACEBOOK_LOGIN_COUNT = 10;
    private static readonly int INVITE_COUNT = 1;
    private static readonly int VIDEO_VIEW_COUNT = 2;
    private static readonly int RE_SPAWN_COUNT = 5;

    /// <summary>
    /// Runs once, before the type is first used, so instance is set by the time any caller reads
    /// it.
    /// </summary>
    static CreditsManager()
    {
        if (instance == null)
            instance = new CreditsManager();

        instance.Init();
    }


    private void Init()
    {
        creditsBalance = PlayerPrefs.GetInt(CREDITS_ARG, INITIAL_LIVES_COUNT);
        isUnlimited = PlayerPrefs.GetInt(UNLIMITED_ARG, 0) == 1;
        // TryReSpawn is called only from here, so an expired timer refills the balance only when
        // the type is first loaded.
        if (creditsBalance < RE_SPAWN_COUNT && PlayerPrefs.HasKey(RE_SPAWN_ARG))
        {
            TryReSpawn();
        }
    }

    public int GetCredits()
    {
        // A display clamp only: an unlimited balance of int.MaxValue / 2 shows as 99.
        return creditsBalance > MAX_SHOWN_COUNT ? MAX_SHOWN_COUNT : creditsBalance;
    }

    public bool NoCredits()
    {
        return creditsBalance < 1;
    }

    public bool IsUnlimited()
    {
		return isUnlimited;
	}

    public void TakeOne()
    {
        if (creditsBalance < 1)
        {
			Debug.Log("No more credits to take");
            return;
        }
        SaveBalance(creditsBalance - 1);
        // The respawn is scheduled only on the step from 1 to 0, because the guard above stops any
        // step below 0.
        if (creditsBalance == 0)
        {
            ScheduleReSpawn();
        }
    }

	public void GiveForLevelUnlock()
	{
        GiveCredits(LEVEL_UNLOCK_COUNT);
    }
	
	public void GiveForFacebookLoginOnce()
	{
		if (PlayerPrefs.GetInt(FACEBOOK_LOGIN_ARG, 0) == 1)
			return;
		//one time award
		GiveCredits(FACEBOOK_LOGIN_COUNT);
		PlayerPrefs.SetInt(FACEBOOK_LOGIN_ARG, 1);
		PlayerPrefs.Save();
	}
	
    public bool IsGotForFacebook()
    {
         return PlayerPrefs.GetInt(FACEBOOK_LOGIN_ARG, 0) == 1;
     }

    public void GiveForVideo()
    {
        GiveCredits(VIDEO_VIEW_COUNT);
    }

    public void GiveForInvite(int count)
    {
        GiveCredits(count);
    }

    public void GiveUnlimited()
    {
        // Half of int.MaxValue leaves room for later additions before the int would overflow.
        SaveBalance(int.MaxValue / 2);
        isUnlimited = true;
        PlayerPrefs.SetInt(UNLIMITED_ARG, 1);
        PlayerPrefs.Save();
    }

    public void GiveCredits(int count)
    {
        SaveBalance(creditsBalance + count);
        OnGotCredits();
    }

    public void GiveSilently(int count)
    {
        SaveBalance(creditsBalance + count);
    }

    private void ScheduleReSpawn()
    {
		// An existing respawn time is kept, so reaching zero again does not push the refill later.
		if (PlayerPrefs.HasKey(RE_SPAWN_ARG))
			return;
		NotificationManager.Instance.RunRecurringNotifications();
        var now = DateTime.Now;
        var respawnDate = now.AddMinutes(RE_SPAWN_MINUTES);
        // Stored as a DateTime.ToBinary string; TimeToRespawn reads it back.
        PlayerPrefs.SetString(RE_SPAWN_ARG, respawnDate.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    public TimeSpan TimeToRespawn
    {
        get
        {
            if (!PlayerPrefs.HasKey(RE_SPAWN_ARG))
                return TimeSpan.FromMinutes(RE_SPAWN_MINUTES);

            var now = DateTime.Now;
            var respawnDate = Convert.ToInt64(PlayerPrefs.GetString(RE_SPAWN_ARG));
            var respawnDT = DateTime.FromBinary(respawnDate);

            // Becomes negative once the respawn time has passed; TryReSpawn treats any value of 0
            // or less as due.
            return respawnDT.Subtract(now);
        }
    }
    
    private void TryReSpawn()
    {
        if (TimeToRespawn.TotalMinutes <= 0)
        {
            // Sets the balance to 5 rather than adding to it: a balance of 2 becomes 5.
            SaveBalance(RE_SPAWN_COUNT);
            PlayerPrefs.DeleteKey(RE_SPAWN_ARG);
            PlayerPrefs.Save();
        }
    }

    private void SaveBalance(int count)
    {
        creditsBalance = count;
        PlayerPrefs.SetInt(CREDITS_ARG, count);
        PlayerPrefs.Save();
    }

}
