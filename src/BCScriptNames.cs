/// <summary>
/// Four string constants, each value identical to its own identifier, so callers name scripts
/// without repeating literals.
/// </summary>
public static class BCScriptNames
{
    public const string CustomConfirmGooglePurchase = "CustomConfirmGooglePurchase";
    public const string CustomConfirmItunesPurchase = "CustomConfirmItunesPurchase";
    public const string PurchaseSkinWithToken = "PurchaseSkinWithToken";
    public const string ClaimReward = "ClaimReward";
}
