/// <summary>
/// Groups the AdMob and Vungle app, unit and placement identifiers plus one test device identifier
/// as string constants, which are inlined into callers at compile time.
/// </summary>
public static class IDMaster
{
    public const string adMobAppId = "YOUR_ADMOB_APP_ID";
    public const string adMobInterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    public const string adMobRewardAdUnitId = "YOUR_ADMOB_REWARD_AD_UNIT_ID";

    public const string vungleInterstitialId = "YOUR_VUNGLE_INTERSTITIAL_PLACEMENT_ID";
    public const string vungleRewardedId = "YOUR_VUNGLE_REWARDED_PLACEMENT_ID";
    
    public const string WeiSamsungS9PId = "YOUR_TEST_DEVICE_ID";
}
