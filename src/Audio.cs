/*
 * Loads the main sound config from Resources again on each read of Config.
 */
using UnityEngine;

internal static class Audio
{
    public static MainSoundsConfig Config
    {
        get
        {
            return Resources.Load<MainSoundsConfig>("Sounds/MainSoundsConfig");
        }
    }
}
