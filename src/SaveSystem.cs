using UnityEngine;

/// <summary>
/// The game's saved ints (money, records, unlocks), kept in PlayerPrefs under their own keys.
/// </summary>
public static class SaveSystem
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
}
