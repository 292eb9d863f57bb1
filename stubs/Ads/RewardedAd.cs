// Stands in for the rewarded-ad service: it plays the ad at once and reports it watched to the end.
using System;

namespace Ads
{
    public static class RewardedAd
    {
        public static void Show(string adUnitId, Action<bool> onClosed)
        {
            onClosed(true);
        }
    }
}
