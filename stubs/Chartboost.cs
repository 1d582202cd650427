// Stand-in for the Chartboost ad network SDK: no ads are served here. Caching makes one rewarded
// video available, showing it uses it up and reports it completed; interstitials are counted.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        private static bool autoCacheAds;
        public static int interstitialsShown { get; private set; }
        private static bool videoCached;

        public static void setAutoCacheAds(bool autoCache)
        {
            autoCacheAds = autoCache;
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            videoCached = true;
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return videoCached;
        }

        public static void showInterstitial(CBLocation location)
        {
            interstitialsShown++;
            Console.WriteLine("ads: interstitial shown (" + interstitialsShown + " in all)");
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!videoCached)
                return;
            videoCached = false;
            Console.WriteLine("ads: rewarded video shown");
            if (didCompleteRewardedVideo != null)
                didCompleteRewardedVideo(location, 0);
        }
    }
}
