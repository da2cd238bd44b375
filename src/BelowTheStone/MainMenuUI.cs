/*
 * Runs one menu window that shows a single panel at a time and remembers the panels it hid on a
 * stack, so Dismiss or Back walks back through them. When the stack is empty, Back closes the
 * window. Each time the visible panel changes, a navigation definition is chosen by the panel's
 * title and handed to UIInputManager. The definition that was active before the first open is
 * saved, then restored when the window closes. The class also owns one shared apply button that
 * panels show, engage and disengage, and the ApplyChanges input clicks it while it can be clicked.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using TMPro;
using BelowTheStone.UI;

namespace BelowTheStone
{
    public class MainMenuUI : Singleton<MainMenuUI>
    {
        /// <summary>
        /// Panels hidden by OpenMenu, with the most recently hidden on top; GoBackToPreviousMenu
        /// pops from here to decide what to show next.
        /// </summary>
        private Stack<MainMenuUIPanel> mainMenuVisitedStack = new Stack<MainMenuUIPanel>();

        [SerializeField] private GameObject menuWindow;
        [SerializeField] private TextMeshProUGUI windowTitleLable;
        [SerializeField] private BelowTheStone_Button applyButton;

        /// <summary>
        /// Lookup table for OpenMenu(string); the keys are the names that buttons pass in.
        /// </summary>
        [SerializeField] private UDictionary<string, MainMenuUIPanel> availableMenus;
        [SerializeField] private List<UIInputAction> uiInputActions;
        /// <summary>
        /// Null means no panel is shown and the window is closed; Update relies on this to ignore
        /// Dismiss while closed.
        /// </summary>
        private MainMenuUIPanel currentMenuPanel;
        /// <summary>
        /// The input definition in force before the menu opened, captured on the first open and
        /// handed back when the last panel closes.
        /// </summary>
        private UIInputDefinition lastUIInputDefinition;

        /// <summary>
        /// Uses activeInHierarchy, so this also reads false when a parent of the window is
        /// inactive.
        /// </summary>
        public bool IsOpen { get { return menuWindow.activeInHierarchy; } }

        protected override void Awake()
		{
            base.Awake();
		}

        private void Update()
        {
            // The null check matters because GoBackToPreviousMenu dereferences currentMenuPanel
            // without checking it.
            if (BelowTheStoneMainLogic.UIActions.Dismiss.triggered && currentMenuPanel != null)
            {
                GoBackToPreviousMenu();
            }

            // The shortcut only works when a pointer click would also work; invoking onClick runs
            // every listener added by EngageApplyButton, including the confirmation box.
            if (applyButton.gameObject.activeInHierarchy && applyButton.interactable)
            {
                if (BelowTheStoneMainLogic.UIActions.ApplyChanges.triggered)
                {
                    applyButton.onClick.Invoke();
                }
            }
        }

        /// <summary>
        /// The first open only shows the window, while later opens hide the current panel and push
        /// it. Activating the new panel runs its OnEnable, which may call RequestApplyButton.
        /// </summary>
        public void OpenMenu(MainMenuUIPanel menuPanel)
        {
            if (currentMenuPanel == null)
            {
                menuWindow.SetActive(true);
            }
            else
            {
                currentMenuPanel.gameObject.SetActive(false);
                mainMenuVisitedStack.Push(currentMenuPanel);
            }

            currentMenuPanel = menuPanel;
            windowTitleLable.text = menuPanel.MenuTitleName;
            menuPanel.gameObject.SetActive(true);

            // Captured only while null, so nested opens keep the outer definition. For example,
            // with definition A active, opening Options saves A; Options then opens Audio without
            // saving again, and two Backs restore A.
            if (lastUIInputDefinition == null)
            {
                lastUIInputDefinition = UIInputManager.Current.UIInputDefinition;
            }
            SetupMenuNavigation(menuPanel);
        }

        /// <summary>
        /// An unknown name is logged and ignored, and the current panel stays as it is.
        /// </summary>
        public void OpenMenu(string menuName)
        {
            if(!availableMenus.ContainsKey(menuName))
            {
                Debug.LogError($"Tried opening non-existent menu named \"{menuName}\"");
                return;
            }
            OpenMenu(availableMenus[menuName]);
        }

        /// <summary>
        /// Expects a panel to be showing. The apply button is hidden on every step back; a
        /// returning panel that wants it shows it again through its OnEnable when it is reactivated
        /// here.
        /// </summary>
        public void GoBackToPreviousMenu()
        {
            currentMenuPanel.gameObject.SetActive(false);
            applyButton.gameObject.SetActive(false);
            if (mainMenuVisitedStack.Count > 0)
            {
                currentMenuPanel = mainMenuVisitedStack.Pop();
                windowTitleLable.text = currentMenuPanel.MenuTitleName;
                currentMenuPanel.gameObject.SetActive(true);
            }
            else
            {
                currentMenuPanel = null;
                menuWindow.SetActive(false);
            }
            // When the window has just closed this receives null, which restores the saved
            // definition.
            SetupMenuNavigation(currentMenuPanel);
        }

        /// <summary>
        /// Only makes the button visible; whether it reacts is set by EngageApplyButton and
        /// DisengageApplyButton.
        /// </summary>
        public void RequestApplyButton()
        {
            applyButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clearing the listeners first keeps repeated engages from stacking handlers. onClickApply
        /// is added before the confirmation listener, so it runs first on each click, and then the
        /// box offers accept or cancel.
        /// </summary>
        public void EngageApplyButton(UnityAction onClickApply, UnityAction onAcceptChanges, UnityAction onCancelChanges)
        {
            applyButton.interactable = true;
            applyButton.onClick.RemoveAllListeners();
            if(onClickApply != null)
            {
                applyButton.onClick.AddListener(onClickApply);
            }
            applyButton.onClick.AddListener(() => { MessageBox.ShowConfirmation("Apply Changes?", "Are you sure you want to apply these settings?", onAcceptChanges, onCancelChanges, false); });
        }

        /// <summary>
        /// The button stays visible but cannot be clicked and has no listeners, which also stops
        /// the ApplyChanges shortcut in Update.
        /// </summary>
        public void DisengageApplyButton()
        {
            applyButton.onClick.RemoveAllListeners();
            applyButton.interactable = false;
        }

        /// <summary>
        /// Picks navigation by exact title text. A panel whose title matches none of the four
        /// strings leaves the previously installed definition active.
        /// </summary>
        private void SetupMenuNavigation(MainMenuUIPanel menuPanel)
        {
            if (menuPanel == null)
            {
                if (lastUIInputDefinition != null)
                {
                    UIInputManager.Current.UseUIInputDefinition(lastUIInputDefinition);
                    // Cleared so that the next OpenMenu captures the definition current at that
                    // time.
                    lastUIInputDefinition = null;
                }
                else
                {
                    UIInputManager.Current.Clear();
                }
                return;
            }

            UIInputDefinition uiDefinition = null;
            if (menuPanel.MenuTitleName == "Audio")
            {
                uiDefinition = GetAudioMenuUIInputDefinition();
            }
            else if (menuPanel.MenuTitleName == "Video Settings")
            {
                uiDefinition = GetVideoMenuUIInputDefinition();
            }
            else if (menuPanel.MenuTitleName == "Controls Settings")
            {
                uiDefinition = GetControlsMenuUIInputDefinition();
            }
            else if (menuPanel.MenuTitleName == "Options")
            {
                uiDefinition = GetOptionsMenuUIInputDefinition();
            }
            
            if (uiDefinition != null)
            {
                UIInputManager.Current.UseUIInputDefinition(uiDefinition);
            }
        }

        /// <summary>
        /// Each path must match the scene hierarchy under this object; Find returns null otherwise,
        /// and GetComponent on null throws.
        /// </summary>
        private UIInputDefinition GetAudioMenuUIInputDefinition()
        {
            IUIInputNavigable masterSlider = transform.Find("Menu Content Panel/Audio Menu/top panel/Master Volume Slider").GetComponent<IUIInputNavigable>();
            IUIInputNavigable musicSlider = transform.Find("Menu Content Panel/Audio Menu/left panel/Music Slider").GetComponent<IUIInputNavigable>();
            IUIInputNavigable uiSlider = transform.Find("Menu Content Panel/Audio Menu/left panel/UI Volume Slider").GetComponent<IUIInputNavigable>();
            IUIInputNavigable effectsSlider = transform.Find("Menu Content Panel/Audio Menu/right panel/Effects Slider").GetComponent<IUIInputNavigable>();
            IUIInputNavigable ambientSlider = transform.Find("Menu Content Panel/Audio Menu/right panel/Ambient Volume Slider").GetComponent<IUIInputNavigable>();

            // A vertical chain master, music, UI, effects, ambient, linked both up and down; the
            // two ends have only one link each.
            Dictionary<IUIInputNavigable, List<UIInputNavigation>> uiStructure = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>()
            {
                {
                    masterSlider, new List<UIInputNavigation> { new UIInputNavigation(UIInputNavigation.Direction.down, musicSlider) }
                },
                {
                    musicSlider, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, masterSlider),
                        new UIInputNavigation(UIInputNavigation.Direction.down, uiSlider)
                    }
                },
                {
                    uiSlider, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, musicSlider),
                        new UIInputNavigation(UIInputNavigation.Direction.down, effectsSlider)
                    }
                },
                {
                    effectsSlider, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, uiSlider),
                        new UIInputNavigation(UIInputNavigation.Direction.down, ambientSlider)
                    }
                },
                {
                    ambientSlider, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, effectsSlider)
                    }
                }
            };
            // The master slider is the initial selection, and all definitions share the same
            // uiInputActions list.
            return new UIInputDefinition(uiStructure, masterSlider, uiInputActions);
        }
        /// <summary>
        /// The same pattern as the audio menu, here a chain from UI scale through auto scale, vsync
        /// and the fps cap to fullscreen.
        /// </summary>
        private UIInputDefinition GetVideoMenuUIInputDefinition()
        {
            IUIInputNavigable uiScaleSlider = transform.Find("Menu Content Panel/Video Menu/Viewport/Content/UI Options/UI Scale").GetComponent<IUIInputNavigable>();
            IUIInputNavigable autoScaleCheckBox = transform.Find("Menu Content Panel/Video Menu/Viewport/Content/UI Options/AutoScale").GetComponent<IUIInputNavigable>();
            IUIInputNavigable vsyncCheckBox = transform.Find("Menu Content Panel/Video Menu/Viewport/Content/VSync toggle").GetComponent<IUIInputNavigable>();
            IUIInputNavigable fpsSlider = transform.Find("Menu Content Panel/Video Menu/Viewport/Content/fps cap slider").GetComponent<IUIInputNavigable>();
            IUIInputNavigable fullscreenCheckbox = transform.Find("Menu Content Panel/Video Menu/Viewport/Content/Full Screen Checkbox").GetComponent<IUIInputNavigable>();

            Dictionary<IUIInputNavigable, List<UIInputNavigation>> uiStructure = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>()
            {
                {
                    uiScaleSlider, new List<UIInputNavigation> { new UIInputNavigation(UIInputNavigation.Direction.down, autoScaleCheckBox) }
                },
                {
                    autoScaleCheckBox, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, uiScaleSlider),
                        new UIInputNavigation(UIInputNavigation.Direction.down, vsyncCheckBox)
                    }
                },
                {
                    vsyncCheckBox, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, autoScaleCheckBox),
                        new UIInputNavigation(UIInputNavigation.Direction.down, fpsSlider)
                    }
                },
                {
                    fpsSlider, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, vsyncCheckBox),
                        new UIInputNavigation(UIInputNavigation.Direction.down, fullscreenCheckbox)
                    }
                },
                {
                    fullscreenCheckbox, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, fpsSlider)
                    }
                }
            };
            return new UIInputDefinition(uiStructure, uiScaleSlider, uiInputActions);
        }
        /// <summary>
        /// A single item with an empty link list, so there is nothing to move to.
        /// </summary>
        private UIInputDefinition GetControlsMenuUIInputDefinition()
        {
            IUIInputNavigable invertScrollCheckbox = transform.Find("Menu Content Panel/Controls Menu/Viewport/Content/Invert Scroll").GetComponent<IUIInputNavigable>();

            Dictionary<IUIInputNavigable, List<UIInputNavigation>> uiStructure = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>()
            {
                { invertScrollCheckbox, new List<UIInputNavigation> { } }
            };
            return new UIInputDefinition(uiStructure, invertScrollCheckbox, uiInputActions);
        }

        /// <summary>
        /// A chain of the three settings buttons, audio to video to controls, with the audio button
        /// selected first.
        /// </summary>
        private UIInputDefinition GetOptionsMenuUIInputDefinition()
        {
            IUIInputNavigable audioSetup = transform.Find("Menu Content Panel/Options Menu/right panel/Audio Settings Button").GetComponent<IUIInputNavigable>();
            IUIInputNavigable videoSetup = transform.Find("Menu Content Panel/Options Menu/right panel/Video Settings Button").GetComponent<IUIInputNavigable>();
            IUIInputNavigable controlsSetup = transform.Find("Menu Content Panel/Options Menu/right panel/Controls Settings Button").GetComponent<IUIInputNavigable>();

            Dictionary<IUIInputNavigable, List<UIInputNavigation>> uiStructure = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>()
            {
                {
                    audioSetup, new List<UIInputNavigation> { new UIInputNavigation(UIInputNavigation.Direction.down, videoSetup) }
                },
                {
                    videoSetup, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, audioSetup),
                        new UIInputNavigation(UIInputNavigation.Direction.down, controlsSetup)
                    }
                },
                {
                    controlsSetup, new List<UIInputNavigation>
                    {
                        new UIInputNavigation(UIInputNavigation.Direction.up, videoSetup)
                    }
                }
            };
            return new UIInputDefinition(uiStructure, audioSetup, uiInputActions);
        }
    }
}
