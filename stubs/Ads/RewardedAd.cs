// Stands in for the Google Mobile Ads rewarded ad: it loads and plays at once and reports the ad watched to the end.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class LoadAdError { }

    public class Reward { }

    public class RewardedAd
    {
        public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> adLoadCallback)
        {
            adLoadCallback(new RewardedAd(), null);
        }

        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            userRewardEarnedCallback(new Reward());
        }
    }
}
