using UnityEngine;

/// <summary>
/// An int kept in PlayerPrefs under the key given to the constructor; it reads 0 until first set.
/// </summary>
public class PlayerPrefInt
{
    private readonly string key;

    public PlayerPrefInt(string key)
    {
        this.key = key;
    }

    public int Value
    {
        get { return PlayerPrefs.GetInt(key, 0); }
        set { PlayerPrefs.SetInt(key, value); }
    }

    public static implicit operator int(PlayerPrefInt pref)
    {
        return pref.Value;
    }
}
