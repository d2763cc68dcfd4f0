// Replacement for PlayerPrefsX (arrays in Unity's PlayerPrefs): each array is kept as one string on PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

public class PlayerPrefsX
{
    public static int[] GetIntArray(string key)
    {
        return Array.ConvertAll(Items(key), s => int.Parse(s, CultureInfo.InvariantCulture));
    }

    public static float[] GetFloatArray(string key)
    {
        return Array.ConvertAll(Items(key), s => float.Parse(s, CultureInfo.InvariantCulture));
    }

    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
        return true;
    }

    public static bool SetFloatArray(string key, float[] floatArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(floatArray, f => f.ToString("R", CultureInfo.InvariantCulture))));
        return true;
    }

    static string[] Items(string key)
    {
        return PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries);
    }
}
