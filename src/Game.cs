/*
 * Holds global game state in static members: UI toggle flags, pause state, launch time, the audio
 * mixer, and accessors for the current session data and game defines. LoadAndInit loads the mixer
 * from Resources, GameStart records the launch time and seeds Rand from it, and Pause drives
 * Time.timeScale and the screen fade together.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;

public static class Game
{
    public static bool InventoryToggled;
    public static bool JournalToggled;

    public static bool IsInGame => !BelowTheStoneMainLogic.IsMenuLoaded;
    public static bool IsInUIMenu { get; set; }
    private static bool paused;
    public static bool Paused => paused;
    public static bool IsOnLoadingScreen => LoadingScreen.LoadingScreenShown;

    private static long timeGameWasLaunched;
    public static long TimeGameWasLaunched => timeGameWasLaunched;

    private static AudioMixer mixer;

    public static AudioMixer AudioMixer => mixer;
    /// <summary>
    /// With no current GameState, each access blocks until the SessionData addressable finishes
    /// loading; otherwise the current state's own session data is returned.
    /// </summary>
    public static SessionData SessionData => GameState.current == null ? 
        Addressables.LoadAssetAsync<SessionData>("SessionData").WaitForCompletion(): 
        GameState.current.sessionData;

    public static GameDefines GameDefines => GameState.current?.gameDefines;

    public static void LoadAndInit()
    {
        mixer = Resources.Load<AudioMixer>("Mixer");
    }

    public static void GameStart()
    {
        timeGameWasLaunched = BtsUtil.GetUnixTime();
        // Unix time modulo uint.MaxValue is always below uint.MaxValue, so the cast to uint cannot
        // overflow.
        Rand.SetSeed((uint)(timeGameWasLaunched % uint.MaxValue));
    }

    public static void GenerateAndGoToCave( BelowTheStone.LevelSystem.CaveLayer caveLayer )
    {
        // Game time stays frozen here; the cave load starts only after the additive loading-screen
        // scene completes, through LoadingScreen.current.
        Time.timeScale = 0;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Loading Screen", LoadSceneMode.Additive);
        asyncLoad.completed += (AsyncOperation operation) => LoadingScreen.current.LoadCaveSceneAndGenerateLevel(caveLayer);
    }

    public static void Pause( bool pause )
    {
        paused = pause;
        Time.timeScale = pause ? 0 : 1;
        // Pausing fades the screen to 0.15 and unpausing clears the fade, in step with the time
        // scale.
        BelowTheStoneMainLogic.SetScreenFadeOut(pause ? 0.15f : 0f);
    }

    public static void TogglePause()
    {
        Pause(!paused);
    }
}
