/*
 * Bootstraps the game before the first scene loads, then runs as a persistent object that drives
 * global per-frame behaviour. AutoRun creates this component's GameObject, whose Awake sets up
 * input and scene-load tracking, and then initializes the game subsystems in a fixed order. Each
 * frame, Update relays config values again and handles the screenshot and debug hotkeys. Outside
 * the main menu it also runs the pause and session logic, and it always reapplies the screen fade
 * to the post-process volume in the current scene. LoadGameState and LeaveCave switch game states:
 * they save the profile where needed, record the previous and current state and load the matching
 * scene.
 */
using BelowTheStone;
using BelowTheStone.NewDatabase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class BelowTheStoneMainLogic : MonoBehaviour
{    
    #region fuckall
    /// <summary>
    /// Unity runs AutoRun once, when the first scene's objects are in memory but before any of
    /// their Awake calls, so every step below finishes first. The Addressables wait blocks until
    /// initialization completes.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void AutoRun()
    {
        //we are using addressables for everything
        Addressables.InitializeAsync().WaitForCompletion();

        // Adding a component through the GameObject constructor runs its Awake at once, so the
        // input actions and the sceneLoaded handler exist before the steps below.
        new GameObject("Below The Stone Main Logic", typeof(BelowTheStoneMainLogic));
        new GameObject("DEBUG MENU", typeof(DebugScreen));

        //the whole menu and loading system got scrapped, so simply calling these methods is what initializes the game state



        Game.LoadAndInit();

        // Config defaults are set up, then the file is loaded, then values are relayed out; Update
        // repeats only the relay step every frame.
        BelowTheStone.GameConfig.InitTomlTableWithDefaults();
        BelowTheStone.GameConfig.LoadConfigFile();
        BelowTheStone.GameConfig.RelayConfigValuesToRespectivePlaces();

        // Every SODatabase asset in any Resources folder goes into the shared AllDatabases array,
        // and each is initialized before settings, profiles and GameStart run.
        BelowTheStone.NewDatabase.SODatabase.AllDatabases = Resources.LoadAll<BelowTheStone.NewDatabase.SODatabase>("");
        foreach (SODatabase DB in SODatabase.AllDatabases)
        {
            DB.Init();

        }


        DebugScreen.LogMessage("Welcome! You found the debug screen!");
        DebugScreen.LogMessage("You probably had a feeling you'd find this here.");

        GameSettings.LoadSettings();

        //we need the profiles folder and the screenshots folder immediately
        //so make sure they exist at startup
        InitializeGamePaths();

        ProfileManager.Initialize();

        // GameStart comes last, after settings, folders and profiles are ready.
        Game.GameStart();
    }

    #endregion

    



    /// <summary>
    /// Looked up again in Awake, on each scene load, in Start and in Update whenever it compares
    /// null, so the fade targets a Volume in the loaded scene.
    /// </summary>
    public static Volume postProcessVolume;
    /// <summary>
    /// Filled by TryGet on every SetScreenFadeOut call, so it always comes from the current
    /// volume's profile.
    /// </summary>
    private static LiftGammaGain liftGammaGain;
    private static UnityEngine.Rendering.PostProcessing.DepthOfField dof;
    
    /// <summary>
    /// Pairs a game state with the name of the scene that LoadGameState loads for it.
    /// </summary>
    private struct GameStateDefine
    {
        public GameState.Type type;
        public string scene;
        public GameStateDefine(GameState.Type gameState, string sceneName) 
        {
            type = gameState;
            scene = sceneName;
        }
    }

    public static KeyCode keyInteract = KeyCode.E;
    public static float interactRange = 2.0f;
    public static int demoSessionDuraion = 30;

    /// <summary>
    /// Lookup table for GetSceneName; a state with no entry here, such as GameState.Type.empty, has
    /// no scene.
    /// </summary>
    private static readonly GameStateDefine[] gameStates = new GameStateDefine[]
    {
        new GameStateDefine(GameState.Type.mainMenu, "MainMenu"),
        new GameStateDefine(GameState.Type.kingdom,  "KingdomScene"),
        new GameStateDefine(GameState.Type.cave,     "CaveScene"),
        new GameStateDefine(GameState.Type.tutorial, "Tutorial")
    };

    /// <summary>
    /// Set once when the class is first used: the type of GameState.current if that object exists
    /// then, otherwise empty. After that, only SetCurrentGameState and SetCurrentGameStateClean
    /// change it.
    /// </summary>
    public static GameState.Type CurrentGameState  { get; private set; } = GameState.current ? GameState.current.type : GameState.Type.empty;
    public static GameState.Type PreviousGameState { get; private set; } = GameState.Type.empty;
    public static bool IsMenuLoaded { get; private set; }

    public static BTSControlls BTSControlls;
    public static BTSControlls.UIActions UIActions;
    public static BTSControlls.PlayerActions PlayerActions;

	/// <summary>
	/// Update passes this to SetScreenFadeOut every frame, so a value assigned from elsewhere takes
	/// effect on the next frame.
	/// </summary>
	static public float screenFadeOut = 0.0f; //0 is unfaded (normal) 1 is faded (black)

    //service
    void Awake()
    {
        // Keeps this object alive across scene loads, so the sceneLoaded subscription and the
        // static input actions last for the whole session.
        DontDestroyOnLoad(this.gameObject);
        SceneManager.sceneLoaded += SceneLoaded;
        postProcessVolume = FindObjectOfType<Volume>();
        // Only the UI action map is enabled here; PlayerActions is stored but this class does not
        // enable it.
        BTSControlls = new BTSControlls();
        UIActions = BTSControlls.UI;
        PlayerActions = BTSControlls.Player;
        UIActions.Enable();
    }

    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        postProcessVolume = FindObjectOfType<Volume>();

        // IsMenuLoaded tracks the last loaded scene by name; only "MainMenu" sets it true.
        IsMenuLoaded = scene.name == "MainMenu";
    }

    void Start()
    {
        // Clears session data left from before the first frame; the null-conditional skips this
        // when no session exists.
        Game.SessionData?.Clear();
        postProcessVolume = FindObjectOfType<Volume>();
    }

    void Update()
    {
        if (!postProcessVolume)
            postProcessVolume = FindObjectOfType<Volume>();



        //reload config every Update() for debugging
        BelowTheStone.GameConfig.RelayConfigValuesToRespectivePlaces();


        //Shift+F12: screenshot
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F12))
        {
            // The file name joins month, day, hour, minute and second with dashes, without zero
            // padding, inside the screenshots folder created at startup.
            DateTime now = DateTime.Now;
            (int month, int day, int hour, int minute, int second) t = (now.Month, now.Day, now.Hour, now.Minute, now.Second);

            ScreenCapture.CaptureScreenshot(GameDefines.PathScreenshots + "/" + "bts-screen-" + t.month.ToString() + "-" + t.day.ToString() + "-" + t.hour.ToString() + "-" + t.minute.ToString() + "-" + t.second.ToString() + ".png");
        }

        //Shift+F6: 'goodbye, have a good day!'
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F6))
        {
            ThankYouForPlaying.ToggleCountdown();
        }

        //close message boxes if any up
        if (UIActions.Cancel.triggered && MessageBox.IsShown())
            MessageBox.CloseMessageBox();


        // Pause handling and session updates run in every scene except the one named "MainMenu".
        if (SceneManager.GetActiveScene().name != "MainMenu")
            InGameLogic();


        // Applied after the hotkeys and game logic, so a fade value changed this frame shows at
        // once.
        SetScreenFadeOut(screenFadeOut);

    }

    /// <summary>
    /// Coroutine that fades the screen to black over the timer, saves the active profile and then
    /// loads the kingdom state.
    /// </summary>
    public static IEnumerator LeaveCave() {

        InlineTimer timer = new InlineTimer(1,false);

        timer.Start();
        while(timer.Running) {
            timer.Update();

            // The timer's normalized time drives the fade from 0 toward 1; yield return null waits
            // one frame between steps.
            SetScreenFadeOut(timer.NormalizedTime);

            yield return null;
        }
        // The last timer step may stop short of 1, so the fade is forced fully black before the
        // save and the scene load.
        SetScreenFadeOut(1);

        ProfileManager.SaveActiveProfile();


        LoadGameState(GameState.Type.kingdom);

    }

    #region Ingame logic
    private void InGameLogic()
    {


        // A pause press is ignored on loading screens and otherwise does one thing, in priority
        // order. It closes an open menu or kingdom UI unless a dialog is up, else closes a message
        // box, else opens the pause menu if neither the journal nor a dialog is shown.
        if (UIActions.Pause.triggered && !Game.IsOnLoadingScreen)
        {
            if (Game.IsInUIMenu || KingdomUIManager.UiOpen)
            {
                if (!MasterUI.DialogShown)
                    KingdomUIManager.current?.CloseUI();
            }
            else if (MessageBox.IsShown())
                MessageBox.CloseMessageBox();
            else if ((!BelowTheStone.Journal.IsShown() && !MasterUI.DialogShown))
                PauseMenuCanvas.Show(true);

        }

        if (Game.SessionData)
        {
            // Session data advances once per frame outside the main menu, and only when it exists.
            Game.SessionData.Update();
        }
    }
    #endregion

    #region Statics
    /// <summary>
    /// Turns a fade amount into Lift Gamma Gain alpha shifts and a depth-of-field focus distance on
    /// the current volume. Without a volume nothing happens and screenFadeOut keeps its old value.
    /// The profile must contain both a Lift Gamma Gain and a Depth Of Field override, since their
    /// TryGet results are used directly.
    /// </summary>
    public static void SetScreenFadeOut(float amount)
    {
        if (postProcessVolume == null)
            return;
        
        screenFadeOut = amount;

        const float shiftForward = -0.8444904f;
        const float shiftBackward = -0.24716784f;

        postProcessVolume.profile.TryGet(out liftGammaGain);
        postProcessVolume.profile.TryGet(out UnityEngine.Rendering.Universal.DepthOfField _DepthOfField);

        //use the LGG's alpha channels to manipulate the final blackout shift
        //0.0 is normal brightness, -1.0 is maximum blackout
        if (amount == 0)
        {
            // At exactly 0 both overrides are switched off instead of set to neutral values, which
            // skips the interpolation below.
            liftGammaGain.active = false;
            _DepthOfField.active = false;

            return;
        }
        else
        {
            liftGammaGain.active = true;
            _DepthOfField.active = true;

        }

        Vector4 gain = liftGammaGain.gain.value;
        // Lerp clamps its t to 0..1, so amount*2 reaches the full shift at amount 0.5 and stays
        // there up to 1. Example: amount 0.25 gives t 0.5, a gain alpha of -0.422, a gamma alpha
        // of -0.124 and a focus distance of 2.0.
        gain.w = Mathf.Lerp(0, shiftForward, amount * 2);
        gain.w = Mathf.Clamp(gain.w, -1, 1);
        liftGammaGain.gain.value = gain;

        Vector4 gamma = liftGammaGain.gamma.value;
        gamma.w = Mathf.Lerp(0, shiftBackward, amount * 2);
        gamma.w = Mathf.Clamp(gamma.w, -1, 1);
        liftGammaGain.gamma.value = gamma;

        // Focus distance moves from 3 to 1 over the same range and reaches 1 at amount 0.5.
        _DepthOfField.focusDistance.value = Mathf.Lerp(3.0f, 1.0f, amount * 2);
    }


    /// <summary>
    /// Reloads the active scene by name without changing CurrentGameState or PreviousGameState.
    /// </summary>
    public static void RestartState()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Saves the profile when leaving the kingdom for another state and unpauses when going to the
    /// main menu. It then records the state change and loads the scene from the gameStates table.
    /// GameState.current must exist, because its type is read first.
    /// </summary>
    public static void LoadGameState(GameState.Type gameState)
    {
        //check if the current state is kingdom
        //if so, save the player. you're leaving
        if (GameState.current.type == GameState.Type.kingdom && gameState != GameState.Type.kingdom)
        {
            ProfileManager.SaveActiveProfile();
        }

        if (gameState == GameState.Type.mainMenu)
        {
            Game.Pause(false);
        }
        SetCurrentGameState(gameState);
        SceneManager.LoadScene(GetSceneName(gameState));
    }

    /// <summary>
    /// Linear search of gameStates; returns an empty string for a type with no entry.
    /// </summary>
    public static string GetSceneName(GameState.Type sceneType)
    {
        foreach (GameStateDefine gs in gameStates)
        {
            if (gs.type == sceneType)
            {
                return gs.scene;
            }
        }
        return "";
    }





    /// <summary>
    /// Sets the current state and leaves PreviousGameState as it was.
    /// </summary>
    public static void SetCurrentGameStateClean(GameState.Type gameState)
    {
        CurrentGameState = gameState;
    }

    /// <summary>
    /// Moves the old current state into PreviousGameState, so two calls with the same type make
    /// both properties equal.
    /// </summary>
    public static void SetCurrentGameState(GameState.Type gameState)
    {
        PreviousGameState = CurrentGameState;
        CurrentGameState = gameState;
    }

    #endregion

    #region initialization utility
    /// <summary>
    /// Directory.CreateDirectory does nothing for a folder that exists and creates any missing
    /// parents, so later launches leave existing folders and their files as they are.
    /// </summary>
    private static void InitializeGamePaths()
    {
        Directory.CreateDirectory(GameDefines.PathProfiles);
        Directory.CreateDirectory(GameDefines.PathScreenshots);
    }

    #endregion
}
