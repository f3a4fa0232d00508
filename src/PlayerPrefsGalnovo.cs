/*
 * Static wrapper whose members forward straight to Unity's PlayerPrefs: typed getters with and
 * without defaults, setters, key checks, deletion and Save. No explicit load step is used, so
 * IsLoaded always reports true and Load does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that allows to create and access the local preference file (PlayerPrefs).
/// Variables such as GamePreferences are then accessed through this class.
/// </summary>
[Serializable]
public class PlayerPrefsGalnovo
{
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Without a default, PlayerPrefs returns 0 for a missing key; the two-argument overload lets
    /// the caller choose the fallback.
    /// </summary>
    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// A missing key yields an empty string here, which cannot be told apart from a stored empty
    /// value without HasKey.
    /// </summary>
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static bool IsLoaded()
    {
        return true;
    }

    /// <summary>
    /// The body is empty, so onFinished is never invoked.
    /// </summary>
    public static void Load(System.Action onFinished)
    {
    }

    /// <summary>
    /// Writes pending Set calls to disk; PlayerPrefs otherwise persists them on application quit.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
