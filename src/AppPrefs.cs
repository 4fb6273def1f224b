/*
 * Wraps PlayerPrefs so that the first access of any kind in a launch runs a one-time version check
 * before the call is passed through. The check compares the app version with the one saved under
 * AppPrefsVersion, migrates data when none is saved yet, then stores the current version and
 * saves. The static init flag keeps that check to once per launch.
 */
using UnityEngine;


public static class AppPrefs
{
    private static bool init = false;

    /// <summary>
    /// An empty saved version means none was ever recorded, so a coin total stored as an int is
    /// rewritten as an encrypted string under the same key; either way the current version is
    /// returned.
    /// </summary>
    private static string UpgradeVersion(string current)
    {
        if (current == string.Empty) // Key not found, upgrade
        {
            Debug.Log("Creating new AppPrefs.");

            if (PlayerPrefs.HasKey("totalCoins"))
            {
                int value = PlayerPrefs.GetInt("totalCoins");
                PlayerPrefs.SetString("totalCoins", GameController.OnEncrypt(value));
            }
            return Application.version;
        }
        else
        {
            return Application.version;
        }
    }

    private static void Init()
    {     
        string currentVersion = Application.version;
        string savedVersion = PlayerPrefs.GetString("AppPrefsVersion", string.Empty);

        // UpgradeVersion always returns Application.version, so this body runs at most once, and
        // with no saved version it performs the migration first.
        while (currentVersion != savedVersion)
        {
            savedVersion = UpgradeVersion(savedVersion);
        }
        PlayerPrefs.SetString("AppPrefsVersion", currentVersion);
        PlayerPrefs.Save();
        init = true;
    }

    public static void DeleteAll()
    {
        if (!init)
        {
            Init();
        }

        // This also removes AppPrefsVersion, but init stays true, so the version check runs again
        // only on the next launch.
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        if (!init)
        {
            Init();
        }

        PlayerPrefs.DeleteKey(key);
    }

    public static float GetFloat(string key)
    {
        if (!init)
        {
            Init();
        }

        // The one-argument getters delegate to the two-argument ones with 0, 0.0f or an empty
        // string as default.
        return GetFloat(key, 0.0f);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        if (!init)
        {
            Init();
        }

        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static int GetInt(string key)
    {
        if (!init)
        {
            Init();
        }

        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (!init)
        {
            Init();
        }

        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string GetString(string key)
    {
        if (!init)
        {
            Init();
        }

        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        if (!init)
        {
            Init();
        }

        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        if (!init)
        {
            Init();
        }

        return PlayerPrefs.HasKey(key);
    }

    public static void Save()
    {
        if (!init)
        {
            Init();
        }

        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        if (!init)
        {
            Init();
        }

        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        if (!init)
        {
            Init();
        }

        PlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value)
    {
        if (!init)
        {
            Init();
        }

        PlayerPrefs.SetString(key, value);
    }
}
