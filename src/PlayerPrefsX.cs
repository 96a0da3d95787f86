using UnityEngine;

/// <summary>
/// Bools and bool arrays kept through PlayerPrefs: a bool as the int 1 or 0, an array as a string
/// of '1' and '0'. A missing key gives false or an empty array.
/// </summary>
public static class PlayerPrefsX
{
    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1;
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    public static bool[] GetBoolArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        bool[] values = new bool[stored.Length];
        for (int i = 0; i < stored.Length; i++)
        {
            values[i] = stored[i] == '1';
        }
        return values;
    }

    public static void SetBoolArray(string key, bool[] values)
    {
        char[] stored = new char[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            stored[i] = values[i] ? '1' : '0';
        }
        PlayerPrefs.SetString(key, new string(stored));
    }
}
