/*
 * Decides when Chartboost interstitials and rewarded videos are shown, and tracks whether ads are
 * removed, either permanently or for some months, in PlayerPrefs. The manager is a lazily created
 * singleton. Start subscribes to the rewarded-video completion event, loads the removal state into
 * vip_adpass and grants the launch free turns. TriyngToShowAds spends free turns before it shows
 * an interstitial. ShowVideo allows a rewarded video only if more than 30 minutes have passed
 * since the saved timestamp. A completed video grants credits through CreditsManager and then
 * raises OnVideoViewComplete.
 */
using UnityEngine;
using System;
using ChartboostSDK;
using SmartLocalization;

public class AdsManager : MonoBehaviour
{
    private const string ADS_REMOVED_KEY = "no_ads_product";
    private const string LAST_TIME_SHOW_ARG = "last_time_show";
    private const int VIDEO_SHOW_DELAY_MIN = 30;
	
	private const int FREE_GAME_COUNT_IF_APP_LAUNCH = 2;
	private const int FREE_GAME_COUNT_IF_ADS_SHOWED = 1;
	
	/// <summary>
	/// Counts how many coming TriyngToShowAds calls skip the ad. Start sets it to 2, and it goes
	/// back to 1 after each shown ad. From launch, calls 1 and 2 skip, call 3 shows, call 4 skips,
	/// call 5 shows, and so on.
	/// </summary>
	private int adpass;
	/// <summary>
	/// True while ads are removed. Both TriyngToShowAds and ShowAds return early without showing an
	/// interstitial.
	/// </summary>
	private bool vip_adpass;

    private static AdsManager _instance = null;
    /// <summary>
    /// Starts as an empty lambda, so it can be invoked without a null check when nothing has
    /// subscribed.
    /// </summary>
    public static System.Action OnVideoViewComplete = () => { };

    /// <summary>
    /// The first access creates a GameObject that survives scene loads and adds the manager to it;
    /// later accesses return the same component.
    /// </summary>
    public static AdsManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("_Ads_Manager");
                DontDestroyOnLoad(gameObject);
                _instance = gameObject.AddComponent<AdsManager>();
            }
            return _instance;
        }
    }


    public void TriyngToShowAds()
    {
		// Removed ads end the call before the pass counter is touched, so adpass stays unchanged.
		if (vip_adpass)
			return;
		
		if (adpass > 0)
		{
			adpass--;
			Debug.Log("Ads are not showed, you have " + adpass + " avail. turns without ads");
			return;
		}

		// The pass is refilled before the ad is shown. With adpass at 0, this call shows the ad
		// and the next call is skipped.
		adpass += FREE_GAME_COUNT_IF_ADS_SHOWED;

		ShowAds();
    }

    public void RemoveAds(bool active)
    {
		// Passing false clears only the permanent flag. An unexpired month-based removal in
		// adsVipTime still makes IsAdsRemoved return true at the next Start.
		vip_adpass = active;
		
		// The permanent flag follows what was passed, so it holds across launches.
		PlayerPrefs.SetInt(ADS_REMOVED_KEY, active ? 1 : 0);
		PlayerPrefs.Save();
    }

	/// <summary>
	/// Has no body. Calling it through instance still creates the manager object if none exists
	/// yet.
	/// </summary>
	public void Init()
	{
	}
	
	/// <summary>
	/// The rewarded video callback is subscribed even when ads are removed, so a video watched in
	/// that state still grants lives.
	/// </summary>
	void Start()
	{
		Chartboost.didCompleteRewardedVideo += OnCompleteRewardedVideo;
		vip_adpass = IsAdsRemoved();
		if (vip_adpass)
			return;

		// Free turns and ad caching are set up only when ads are not removed.
		adpass = FREE_GAME_COUNT_IF_APP_LAUNCH;
		
		Chartboost.setAutoCacheAds(true);
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}
	
	/// <summary>
	/// The lives argument is not read. The amount granted is decided inside
	/// CreditsManager.GiveForVideo.
	/// </summary>
	void OnCompleteRewardedVideo(CBLocation location, int lives){
		CreditsManager.instance.GiveForVideo();
        OnVideoViewComplete();
	}

    /// <summary>
    /// Extends from the later of now and the saved end date. If the saved end is 2 months ahead and
    /// count is 1, the new end is 3 months from now.
    /// </summary>
    public void RemoveAdsForMonths(int count)
    {
		vip_adpass = true;
        var now = DateTime.Now;
        if (!String.IsNullOrEmpty(PlayerPrefs.GetString("adsVipTime")))
        {
            var vipLastDay = DateTime.Parse(PlayerPrefs.GetString("adsVipTime"));
            if (vipLastDay > now)
                now = vipLastDay;
        }
        var finalDay = now.AddMonths(count);
        // The round-trip "o" format is written so that DateTime.Parse in this method and in
        // IsAdsRemoved reads it back.
        PlayerPrefs.SetString("adsVipTime", finalDay.ToString("o"));
		PlayerPrefs.Save();

        Debug.Log("Ads has been removed for + " + count + "months");
    }
	
	private void ShowAds()
	{
        if (vip_adpass)
		{
			return;
		}
        Chartboost.showInterstitial(CBLocation.Default);
    }

    public bool CanShowVideo()
    {
        if (!Chartboost.hasRewardedVideo(CBLocation.Default))
            return false;

        // No saved timestamp means no video has been shown yet, so only Chartboost availability
        // matters.
        if (!PlayerPrefs.HasKey(LAST_TIME_SHOW_ARG))
            return true;

        var now = DateTime.Now;
        // Reads the DateTime.ToBinary value that ShowVideo stores as a string.
        var lastShow = Convert.ToInt64(PlayerPrefs.GetString(LAST_TIME_SHOW_ARG));
        var lastShowDT = DateTime.FromBinary(lastShow);

        var diff = now.Subtract(lastShowDT).TotalMinutes;

        // Strictly greater: a video shown 31 minutes ago allows another, while exactly 30 minutes
        // does not.
        return diff > VIDEO_SHOW_DELAY_MIN;
    }

    public void ShowVideo()
    {
        if (CanShowVideo())
        {
            Chartboost.showRewardedVideo(CBLocation.Default);

            var now = DateTime.Now;
            // The timestamp is saved when the video is requested, not when it completes, so the
            // 30-minute wait starts even if the player closes it early.
            PlayerPrefs.SetString(LAST_TIME_SHOW_ARG, now.ToBinary().ToString());
            PlayerPrefs.Save();
        }
        else
        {
            ModalWindow.Show("Video not available", new ButtonInfo(LanguageManager.Instance.GetTextValue("Modal.Ok"), () => { }));
        }
        // Runs after every attempt, shown or refused, so a video can be ready for the next
        // CanShowVideo check.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    private bool IsAdsRemoved()
    {
		if (PlayerPrefs.GetInt(ADS_REMOVED_KEY, 0) == 1)
		{
			return true;
		}
		// Month-based removal counts only while its saved end date is in the future.
		var time = PlayerPrefs.GetString("adsVipTime");
		var timeDT = DateTime.Now;
		// On an empty or unparsable string, TryParse sets timeDT to DateTime.MinValue, so the
		// result is false.
		DateTime.TryParse(time, out timeDT);
		return timeDT > DateTime.Now;
	}
}
