/// <summary>
/// All paths are relative, start at Game Prefabs/FX, and carry no file extension.
/// </summary>
public static class EffectPath
{
    // this path always point to Asset/Game Prefabs/FX/ since its the shared root for all path
    public const string lineClear = "Game Prefabs/FX/ani_clear_frame_small";
    public const string headAppear = "Game Prefabs/FX/";
    public const string headDisappear = "Game Prefabs/FX/";
    public const string newArrival = "Game Prefabs/FX/";
    public const string tap = "Game Prefabs/FX/tap_fx";
    public const string burst = "Game Prefabs/FX/fx_small_disappear";
    public const string tetris = "Game Prefabs/FX/ani_clear_frame_big";
}
