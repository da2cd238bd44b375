/*
 * Runs the in-game pause menu. A single static instance shows or hides its Window, pauses the game
 * and installs controller navigation over its three buttons. Each frame it handles the dismiss
 * action, applies the UI scale slider and writes the volume labels as percentages. Settings open
 * through the MainMenuUI taken from optionsMenuPrefab, and while that menu is open, dismiss is
 * left to it. Quitting asks for confirmation first, and the message depends on whether the player
 * is in the kingdom.
 */
using System;
using System.Collections.Generic;
using BelowTheStone;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenuCanvas : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; static Show reads it directly, so it needs a live
    /// pause canvas.
    /// </summary>
    static PauseMenuCanvas instance;
    public static PauseMenuCanvas Instance { get => instance; }

    Canvas canvas;
    public Image QR_CodeImage; 
    public Slider masterVolumeSlider, musicVolumeSlider, soundVolumeSlider;
    public Slider UIScaleSlider;
    public AudioMixer audioMixer;

    public TMP_Text text;

    public Window window;
    public Transform tutorial;
    public Transform panelMain, panelSettings;

    public TMP_Text labelMasterVolumeValue;
    public TMP_Text labelMusicVolumeValue;
    public TMP_Text labelSoundVolumeValue;
    public TMP_Text labelUiScaleValue;

    public GameObject optionsMenuPrefab;
    MainMenuUI mainMenuUI;

    void Awake()
    {
        instance = this;
        canvas = GetComponent<Canvas>();

        // The volume sliders start at full on every load; only the UI scale is read from
        // GameSettings.
        masterVolumeSlider.value = 1f;
        musicVolumeSlider.value = 1f;
        soundVolumeSlider.value = 1f;

        UIScaleSlider.value = GameSettings.UiScale;
        mainMenuUI = optionsMenuPrefab.GetComponent<MainMenuUI>();
    }
    
    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        // Dismiss is ignored while the options menu is open, so a single press does not close both
        // menus.
        if (!mainMenuUI.IsOpen && BelowTheStoneMainLogic.UIActions.Dismiss.triggered)
        {
            //dismiss the tutorial screen instead if it's open
            if (tutorial.gameObject.activeSelf)
            {
                tutorial.gameObject.SetActive(false);

            }
            else if (window.ShownFull)
            {
                Show(false);
            }
        }

        // The scale is applied every frame, so moving the slider takes effect at once; only
        // SaveSettings writes it to storage.
        GameSettings.SetUiScale(UIScaleSlider.value);

        // Slider values are cut off rather than rounded, so 0.999 shows as "99%".
        labelMasterVolumeValue.text = ((int)(masterVolumeSlider.value * 100)).ToString() + "%";
        labelMusicVolumeValue.text = ((int)(musicVolumeSlider.value * 100)).ToString() + "%";
        labelSoundVolumeValue.text = ((int)(soundVolumeSlider.value * 100)).ToString() + "%";
        labelUiScaleValue.text = UIScaleSlider.value.ToString();
    }

    public void SetTo4K()
    {
        Console.WriteLine("UPDATE RES");
        print("UPDATE RES2");
        Screen.fullScreen = true;
    }

    private void SaveSettings()
    {
        GameSettings.SetUiScale(UIScaleSlider.value);
        GameSettings.SetVolumeMaster(masterVolumeSlider.value);
        GameSettings.SetVolumeMusic(musicVolumeSlider.value);
        GameSettings.SetVolumeSound(soundVolumeSlider.value);
        GameSettings.SaveSettings();
    }

    public static void Show(bool show)
    {
        // Showing an already shown window returns early, so Game.Pause(true) is not repeated;
        // hiding always runs.
        if (show && instance.window.Shown) return;

        Game.Pause(show);

        if (show)
        {
            instance.window.Show(true);
            
            // Hiding calls Clear on the input manager, so the navigation is built again on each
            // show.
            instance.SetupMenuNavigation();
        }
        else
        {
            instance.window.Hide(true);
            Singleton<UIInputManager>.Current.Clear();
        }
    }

    public void QuitToMainMenu()
    {
        var message = "Are you sure? Your progress will be rolled back to when you were last in the kingdom.";
        // Outside the kingdom the message warns of a rollback; inside the kingdom it says progress
        // will be saved.
        if (BelowTheStoneMainLogic.CurrentGameState == GameState.Type.kingdom) message = "Are you sure? Your progress will be saved.";
        // Cancelling the confirmation also closes the pause menu.
        MessageBox.ShowConfirmation("Quit to Main Menu", message, () => { OnQuitToMenu(); }, () => { Show(false); });
    }

    private void OnQuitToMenu()
    {
        BelowTheStoneMainLogic.LoadGameState(GameState.Type.mainMenu);
    }

    public void ShowSettings(bool show)
    {
        if (!show)
            Debug.LogError("TODO: What is calling this ShowSettings function?");
        mainMenuUI.OpenMenu("options");
    }

    private void SetupMenuNavigation()
    {
        // The buttons are found by fixed hierarchy paths, so renaming or moving any of them breaks
        // this lookup.
        IUIInputNavigable navResume = instance.transform.Find("Window/Main Menu Options/Menu Label Button - Resume").GetComponent<IUIInputNavigable>();
        IUIInputNavigable navSettings = instance.transform.Find("Window/Main Menu Options/Menu Label Button - Settings").GetComponent<IUIInputNavigable>();
        IUIInputNavigable navQuit = instance.transform.Find("Window/Main Menu Options/Menu Label Button - Quit").GetComponent<IUIInputNavigable>();

        // Resume, Settings and Quit form a vertical chain: down goes from Resume to Settings to
        // Quit, and up goes back. The ends do not wrap.
        Dictionary<IUIInputNavigable, List<UIInputNavigation>> definition = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>
            {
                {
                    navResume,
                    new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.down, navSettings)
                    }
                },
                {
                    navSettings,
                    new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, navResume),
                        new UIInputNavigation(UIInputNavigation.Direction.down, navQuit)
                    }
                },
                {
                    navQuit,
                    new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, navSettings)
                    }
                }
            };

        // Resume gets the first focus.
        Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(definition, navResume, null));
    }
}
