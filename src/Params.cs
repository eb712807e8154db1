using System;
using UnityEngine;

/// <summary>
/// Game-wide settings and progress; the saved ones live in PlayerPrefs.
/// </summary>
public static class Params
{
    public static bool LevelSelection;

    public static Mode GameMode;

    public static bool DontSpawnEnemies;

    public static float GlobalShootRange = 50;

    public static event Action<bool> OnSoundValueChanged;

    public static bool SoundEnabled
    {
        get { return PlayerPrefs.GetInt("SoundEnabled", 1) > 0; }
        set
        {
            PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0);
            PlayerPrefs.Save();
            AudioListener.volume = value ? 1 : 0;
            if (OnSoundValueChanged != null)
            {
                OnSoundValueChanged(value);
            }
        }
    }

    public static int Money
    {
        get { return PlayerPrefs.GetInt("Money", 0); }
        set
        {
            PlayerPrefs.SetInt("Money", value);
            PlayerPrefs.Save();
        }
    }

    public static bool IsRecordGameplay
    {
        get { return PlayerPrefs.GetInt("RecordGameplay", 1) > 0; }
    }

    /// <summary>
    /// Level 1 is always open; each later level opens once the one before it is finished.
    /// </summary>
    public static bool IsLevelAccessible(int level)
    {
        return level == 1 || PlayerPrefs.GetInt("LevelComplete" + (level - 1), 0) > 0;
    }

    public static void LevelComplete(int level)
    {
        PlayerPrefs.SetInt("LevelComplete" + level, 1);
        PlayerPrefs.Save();
    }
}
