/// <summary>
/// Two store modes, Select and Buy, valued 0 and 1.
/// </summary>
public enum StoreState
{
    Select,
    Buy
}
