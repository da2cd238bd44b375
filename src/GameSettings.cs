/*
 * Keeps sound, music and master volume and UI scale in static fields mirrored to PlayerPrefs. Each
 * setter updates its field and writes its key, but the writes reach disk only when SaveSettings
 * calls PlayerPrefs.Save. LoadSettings reads all four back, and ResetAll wipes every PlayerPrefs
 * key without touching the cached fields.
 */
using UnityEngine;

public static class GameSettings
{
    static private float volumeSound = 1;
    public static float VolumeSound { get => volumeSound; private set { } }
    
    /// <summary>
    /// Music starts at 0.6 only until LoadSettings runs.
    /// </summary>
    static private float volumeMusic = 0.6f;
    public static float VolumeMusic { get => volumeMusic; private set { } }

    static private float volumeMaster = 1;
    public static float VolumeMaster { get => volumeMaster; private set { } }

    static private float uiScale = 1;
    public static float UiScale { get => uiScale; private set { } }

    private static string key_VolumeSound = "volumeSound";
    private static string key_VolumeMusic = "volumeMusic";
    private static string key_VolumeMaster = "volumeMaster";
    private static string key_UiScale = "uiScale";

    public static void SetVolumeSound( float value )
    {
        volumeSound = value;
        PlayerPrefs.SetFloat(key_VolumeSound, value);
    }

    public static void SetVolumeMusic(float value)
    {
        volumeMusic = value;
        PlayerPrefs.SetFloat(key_VolumeMusic, value);
    }

    public static void SetVolumeMaster(float value)
    {
        volumeMaster = value;
        PlayerPrefs.SetFloat(key_VolumeMaster, value);
    }

    public static void SetUiScale( float value )
    {
        uiScale = value;
        PlayerPrefs.SetFloat(key_UiScale, value);
    }

    public static void SaveSettings()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Every missing key falls back to 1, so with nothing stored music reads 1 rather than its 0.6
    /// initial value.
    /// </summary>
    public static void LoadSettings()
    {
        volumeSound = PlayerPrefs.GetFloat(key_VolumeSound, 1f);
        volumeMusic = PlayerPrefs.GetFloat(key_VolumeMusic, 1f);
        volumeMaster = PlayerPrefs.GetFloat(key_VolumeMaster, 1f);
        uiScale = PlayerPrefs.GetFloat(key_UiScale, 1.0f);
    }

    public static void ResetAll()
    {
        // Cached values stay in memory until LoadSettings runs again, which then reads the
        // fallback of 1 for each setting.
        PlayerPrefs.DeleteAll();
    }
}
