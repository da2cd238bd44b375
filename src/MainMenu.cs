/*
 * Runs the title screen. Awake registers the static instance, picks a random splash line from
 * Splashes.txt in streaming assets, and shows the app version. It also starts two timers that
 * reveal the drill pod after 2 seconds and play the animator's show state after 7. Start fills
 * each profile slot from the profile with the same index, and the public methods act as UI
 * callbacks for starting the game or tutorial, opening links, quitting and playing sounds.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using BelowTheStone;
using BelowTheStone.Util;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class MainMenu : MonoBehaviour {
    static MainMenu instance;
    
    public CanvasGroup canvasGroup;
    public SpriteRenderer logoRend;
    public GameObject drillPod;
    public CharacterCreation characterCreation;
    public SoundEffectPlayer uiSoundPlayer;
    public SoundEffectGroup uiClickSound;
    public AudioClip logoAppearSound;
    public TextMeshProUGUI versionText;
    public TextMeshProUGUI splashTextRend;
    [SerializeField] ProfileSlot[] profileSlots;
    public Animator mainAnimator;
    public bool ReadMenuMessage;
    
    InlineTimer drillPodWaitTimer = new InlineTimer();
    InlineTimer logoWaitTimer = new InlineTimer();

    InlineTimer logoFadeInTimer = new InlineTimer();

    void Awake() {
        instance = this;

        // Both timers are polled in Update, and a timer's Update returning true triggers its
        // reveal.
        drillPodWaitTimer.Restart(2);
        logoWaitTimer.Restart(7);

        drillPod.SetActive(false);
        
        // The whole file is read each time the menu wakes, and one line is chosen uniformly.
        string[] splashoo = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Splashes.txt"));
        string splashFoo = splashoo[UnityEngine.Random.Range(0, splashoo.Length)];
        splashTextRend.text = splashFoo;
        
        versionText.text = Application.version;
    }

    void Current_onTextInput(char obj) {
        Debug.Log(obj);
    }

    void Start() {
        for (int i = 0; i < profileSlots.Length; i++) {
            PlayerProfile profile = ProfileManager.GetPlayerProfile(i);

            profileSlots[i].Setup(profile, i);
        }
    }


    void Update() {
        if (drillPodWaitTimer.Update()) {
            drillPod.SetActive(true);
        }

        if (logoWaitTimer.Update()) {
            mainAnimator.Play("show");
        }

        // Setting this flag from outside starts the game on the next frame; it is cleared first so
        // the load is requested once.
        if (ReadMenuMessage)
        {
            ReadMenuMessage = false;
            StartGame();
        }

    }

    void OnDestroy() {
        if (Keyboard.current != null)
            Keyboard.current.onTextInput -= Current_onTextInput;
    }

    public void StartGame() {
        // Loading the kingdom state waits for the loading screen's shown callback, so the state
        // change happens behind that screen.
        LoadingScreen.Show("Loading...", OnLoadingScreenShown);
    }

    void OnLoadingScreenShown() {
        BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
    }

    public void NewGamePrompt() {
    }

    public void StartTutorial() {
        // Session data is cleared before the tutorial loads, and this path shows no loading
        // screen.
        Game.SessionData.Clear();
        BelowTheStoneMainLogic.LoadGameState(GameState.Type.tutorial);
    }

    public void OpenBrowserWithPrompt(String url) {
        MessageBox.ShowConfirmation("Just so you know", "We are about to open your browser to:\n\n<color=#EBCA3B><u>" + url +"</u></color>\n\n Click \"yes\" if you wish to do this.", () => {
            Application.OpenURL(url);
        });
    }

    public void OpenBrowser(String url) {
        Application.OpenURL( url );
    }
    
    public void ExitGame() {
        Application.Quit();
    }


    public void PlayUIClick() {
        uiSoundPlayer.PlaySoundEffect(uiClickSound);
    }

    public void OnLogoAppear() {
        uiSoundPlayer.PlayAudioClip(logoAppearSound, .75f, 0.8f);
    }

    public void OnLabelAppear() {
        SoundPlayer.PlaySound( SoundPlayer.SoundBank.buttonHover.PickRandomSound(), SoundPlayer.ChannelType.ui , 1.1f, 1.4f);
    }

    public static void ShowCharacterCreation(UnityAction OnCharacterCreated) {
        instance.characterCreation.Show(OnCharacterCreated);
    }
}
