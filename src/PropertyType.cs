/// <summary>
/// Eight kinds of data, from scores to skin prices, valued 0 to 7 in declaration order.
/// </summary>
public enum PropertyType
{
    GlobalScore,
    SocialScore,
    SkinNamePairs,
    LoginDetail,
    SkinBundleUrls,
    PlayerProfile,
    SkinsOwned,
    SkinPrice
}
