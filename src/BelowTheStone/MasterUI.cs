/*
 * Runs the in-game HUD from one scene instance reached through static accessors. Awake registers
 * the instance, and the static Show and Hide methods toggle the hotbar, health bar, inventory,
 * minimap, journal, dialog and tooltips held in its serialized children. Each frame, Update reads
 * player input while the game is unpaused to toggle windows and to enter or leave a
 * keyboard-driven inventory organization mode built from a cached navigation graph. Update also
 * fades the whole HUD through a canvas group and drives the demo countdown. Inventory and journal
 * visibility can be written back to Game as remembered preferences, and ShowDialog hides the HUD
 * while queuing close callbacks that restore it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone
{
    using UI;
    using Game = global::Game;

    public class MasterUI : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. Every static member that uses instance without a
        /// null check needs a live MasterUI, so calling one before Awake or after destruction
        /// fails.
        /// </summary>
        public static MasterUI Instance => instance;
        public BackgroundUI BackgroundUI => backgroundUI;
        public static CursorTooltipController TooltipController => instance.tooltipController;
        public InventoryWindow Inventory => inventory;
        /// <summary>
        /// Reports false instead of failing when no MasterUI exists. The setter does nothing, so
        /// the value always comes from the dialog window.
        /// </summary>
        public static bool DialogShown
        {
            get => instance != null && instance.dialog.Shown;
            private set { }
        }
        /// <summary>
        /// Start seeds this with the serialized first hotbar slot.
        /// SetupInventoryOrganizationNavigation uses it as the initially selected slot each time
        /// organization mode opens.
        /// </summary>
        public static InventoryUISlotInteraction LastSelectedSlot
        {
            get;
            set;
        }
        /// <summary>
        /// Update sets this true when the organization input fires and false on cancel. While it is
        /// true, Update polls the UI cancel action to leave the mode.
        /// </summary>
        public static bool IsInventoryOrganizationMode
        {
            get;
            set;
        }

        static MasterUI instance;

        [SerializeField] PlayerHotbarUI hotbar;
        [SerializeField] InventoryUISlotInteraction firstHotbarSlot;
        [SerializeField] HealthBarUI healthBar;
        [SerializeField] InventoryWindow inventory;
        [SerializeField] HudButton buttonJournal;
        [SerializeField] HudButton buttonInventory;
        [SerializeField] HudButton buttonMinimap;
        [SerializeField] DialogWindow dialog;
        [SerializeField] Window minimap;
        [SerializeField] Journal journal;
        [SerializeField] ThankYouForPlaying thankYouForPlaying;
        [SerializeField] CursorTooltipController tooltipController;
        [SerializeField] HurtOverlay hurtOverlay;
        [SerializeField] BackgroundUI backgroundUI;

        // for hiding all (cutscene)
        enum GeneralState { on, off, goingOn, goingOff }
        /// <summary>
        /// Faded by Update for HideAll and ShowAll; its alpha is the only value those fades change.
        /// </summary>
        [SerializeField] CanvasGroup canvasGroup;
        [SerializeField] GameObject journalButtonIcon;
        [SerializeField] GameObject bagButtonIcon;
        [SerializeField] GameObject mapButtonIcon;
        [SerializeField] GameObject inventoryOrganizationButtonIcon;
        /// <summary>
        /// HideAll and ShowAll only set goingOff or goingOn, and Update then moves alpha until the
        /// state settles at off or on. It starts as on, the enum's first value.
        /// </summary>
        GeneralState generalState;

        [
            SerializeField,
            Tooltip("The navigation of the" +
            " inventory window. Must contain at least the" +
            " rests/abort action from the UI action map.")
        ]
        List<UIInputAction> inventoryOrganizationUIInputActions;

        static Canvas masterCanvas;

        /// <summary>
        /// Set by ShowInventoryLocked. While it is true, Update ignores the open-inventory,
        /// organization and organization-cancel inputs, so the player cannot toggle the inventory.
        /// </summary>
        static bool isInventoryLocked = false;

        /// <summary>
        /// Built once from Start by GetInventoryOrganizationNavigationDefinition and then reused.
        /// SetupInventoryOrganizationNavigation reads it directly, so it relies on Start having
        /// run.
        /// </summary>
        UIInputDefinition inventoryOrganizationUIInputDefinition;

        void Start()
        {
            inventory.gameObject.SetActive(false);
            dialog.gameObject.SetActive(false);

            journal.Initialize();

            // The tutorial hides the journal button and the minimap, and the cave shows both. Any
            // other state deactivates the minimap object outright instead of calling its Hide.
            if (BelowTheStoneMainLogic.CurrentGameState == GameState.Type.tutorial)
            {
                ShowJournalButton(false);
                ShowMinimap(false);
                ShowJournalButton(false);
            }
            else if (BelowTheStoneMainLogic.CurrentGameState ==
                GameState.Type.cave)
            {
                minimap.SetShown();
                ShowJournalButton(true);
            }
            else minimap.gameObject.SetActive(false);

            // all other game states
            buttonMinimap.gameObject.SetActive(false);

            // This must come before the build below, because the definition captures
            // LastSelectedSlot as its initial selection when it is created.
            LastSelectedSlot = firstHotbarSlot;

            // Builds and caches the navigation graph now, so entering organization mode later only
            // has to assign the first selected slot; the return value is not needed here.
            GetInventoryOrganizationNavigationDefinition();
        }

        private void Awake()
        {
           // In a loaded scene Unity runs every Awake before any Start, so other components can
           // use the static accessors from their own Start.
           instance = this; 
            masterCanvas = GetComponent<Canvas>();
        }
        void OnDestroy() => instance = null;

        void Update()
        {
            // for hiding everything
            if (generalState == GeneralState.goingOff)
            {
                // Alpha moves by 2 per unscaled second, so a full fade takes half a second and
                // still runs when time scale is zero; at 60 fps each frame changes it by about
                // 0.033.
                canvasGroup.alpha -= Time.unscaledDeltaTime * 2f;
                if (canvasGroup.alpha <= 0)
                {
                    canvasGroup.alpha = 0f;
                    generalState = GeneralState.off;
                }
            }
            else if (generalState == GeneralState.goingOn)
            {
                canvasGroup.alpha += Time.unscaledDeltaTime * 2f;
                if (canvasGroup.alpha >= 1f)
                {
                    canvasGroup.alpha = 1f;
                    generalState = GeneralState.on;
                }
            }

            // All hotkeys are ignored while the game is paused, but the fade above and the demo
            // countdown below still run.
            if (!Game.Paused)
            {
                if (!isInventoryLocked)
                {
                    if (BelowTheStoneMainLogic.PlayerActions.OpenInventory.triggered)
                    {
                        // Toggles against the current Shown state and records the choice in
                        // Game.InventoryToggled through the saving overload.
                        ShowInventory(!inventory.Shown);
                    }
                    if (
                        BelowTheStoneMainLogic
                            .PlayerActions
                            .OpenInventoryOrganization
                            .triggered
                    )
                    {
                        // To enter organization mode, the inventory opens and player actions are
                        // disabled so gameplay input stops. The UI input manager then takes over
                        // with the cached slot graph, the camera stops following the mouse and the
                        // HUD button icons are hidden.
                        ShowInventory(true);
                        IsInventoryOrganizationMode = true;
                        BelowTheStoneMainLogic.PlayerActions.Disable();
                        SetupInventoryOrganizationNavigation();
                        Camera
                            .main
                            .GetComponent<CameraController>()
                            .FollowMouse(false, true);
                        ShowMasterIcons(false);
                    }
                    // Leaving closes the inventory, drops the UI input definition through Clear,
                    // re-enables player actions and shows the icons again.
                    if (
                        IsInventoryOrganizationMode &&
                        BelowTheStoneMainLogic.UIActions.Cancel.triggered
                    )
                    {
                        ShowInventory(false);
                        IsInventoryOrganizationMode = false;
                        Singleton<UIInputManager>.Current.Clear();
                        BelowTheStoneMainLogic.PlayerActions.Enable();
                        ShowMasterIcons(true);
                    }
                }
                // The map hotkey only works in the cave state; elsewhere the minimap stays as
                // Start left it.
                if (
                    BelowTheStoneMainLogic.PlayerActions.OpenMap.triggered &&
                    BelowTheStoneMainLogic.CurrentGameState ==
                        GameState.Type.cave
                )
                {
                    ShowMinimap(!minimap.Shown);
                }
                // The journal hotkey works in every game state, unlike the map hotkey.
                if (BelowTheStoneMainLogic.PlayerActions.OpenJournal.triggered)
                    ShowJournal(!journal.Shown);
            }

            // Thank you for playing
            bool s = BelowTheStoneMainLogic.CurrentGameState ==
                GameState.Type.kingdom ||
                BelowTheStoneMainLogic.CurrentGameState == GameState.Type.cave;
            // The countdown's parent object is shown only in the kingdom or cave states, and only
            // while the countdown is enabled. The null checks skip this when no component or
            // countdown is assigned.
            if (thankYouForPlaying && thankYouForPlaying.demoCountdown)
            {
                thankYouForPlaying
                    .demoCountdown
                    .transform
                    .parent
                    .gameObject
                    .SetActive(s && thankYouForPlaying.CountdownEnabled);
            }
            // Outside the kingdom and cave states, the session timer is neither advanced nor
            // checked.
            if (!s) return;
            if (!thankYouForPlaying.Visible && thankYouForPlaying.CountdownEnabled)
            {
                // The configured demo length is multiplied by 60 before being compared with
                // SessionDuration; a value of 30 gives y = 1800.
                int y = BelowTheStoneMainLogic.demoSessionDuraion * 60;
                // They just loaded the game "again", or we are in the demo
                if (Game.SessionData.SessionDuration < y)
                {
                    // The duration is only refreshed while it is below the limit, so once it
                    // reaches y it stops advancing here.
                    Game.SessionData.UpdateSessionDuration();
                }

                if (Game.SessionData.SessionDuration < y)
                {
                    // The remaining time is the limit minus the truncated duration: with y = 1800
                    // and a duration of 1750.6, this gives 50.
                    thankYouForPlaying.secondsPlayingLeft =
                        y - (int)Game.SessionData.SessionDuration;
                }

                // You have finished your demo, congratulations
                if (Game.SessionData.SessionDuration >= y &&
                    !EscapePod.IsEscapeSequence)
                {
                    // The window is shown once the limit is reached, unless the escape sequence is
                    // running; in that case the check repeats on later frames.
                    thankYouForPlaying.Show(true);
                }
                thankYouForPlaying.UpdateTimer();
            }
        }

        /// <summary>
        /// ShowBottomBar(false) also hides the master icons, by way of ShowHotbar, so leaving for
        /// the cave clears those icons as well.
        /// </summary>
        internal static void OnLeaveForTheCave()
        {
            ShowBagButton(false);
            ShowBottomBar(false);
            ShowJournalButton(false);
            ShowHealthbar(false);
        }

        /// <summary>
        /// This is the core toggle behind both ShowInventory overloads and ShowInventoryLocked, and
        /// it only acts on a real change of state. Opening hides the bag button and shows the
        /// window's back button; closing shows the bag button again. When saveOption is true, the
        /// requested state is stored in Game.InventoryToggled even if nothing changes.
        /// </summary>
        void _ShowInventory(bool show, bool saveOption)
        {
            if (saveOption)
            {
                Game.InventoryToggled = show;
            }
            // Show if its supposed to be shown and the inventory is not shown currently
            if (show && !inventory.Shown)
            {
                inventory.Show(false);
                ShowBagButton(false);
                inventory.ShowBackButton(true);
            }
            // Hide if its suppozed to be hidden and the inventory is shown currently
            else if (!show && inventory.Shown)
            {
                ShowBagButton(true);
                inventory.Hide(false);
            }
        }

        /// <summary>
        /// The health bar follows the hotbar only in the cave state; in other states it is left
        /// untouched.
        /// </summary>
        public static void ShowBottomBar(bool show)
        {
            ShowHotbar(show);
            if (BelowTheStoneMainLogic.CurrentGameState ==
                GameState.Type.cave)
            {
                ShowHealthbar(show);
            }
        }
        /// <summary>
        /// Guards against repeated Show or Hide calls on the hotbar, but always forwards the flag
        /// to ShowMasterIcons. Hiding the hotbar therefore also hides the four HUD button icons.
        /// </summary>
        public static void ShowHotbar(bool show)
        {
            if (show && !instance.hotbar.Shown)
            {
                instance.hotbar.Show();
            }
            if (!show && instance.hotbar.Shown)
            {
                instance.hotbar.Hide();
            }

            ShowMasterIcons(show);
        }

        public static void ShowHealthbar(bool show) =>
            instance.healthBar.Show(show, false);
        /// <summary>
        /// Keeps the minimap and its open button mutually exclusive: showing the map hides the
        /// button, and hiding the map shows it.
        /// </summary>
        public static void ShowMinimap(bool show)
        {
            if (show)
            {
                instance.minimap.Show(false);
            }
            else
            {
                instance.minimap.Hide(true);
            }
            instance.buttonMinimap.gameObject.SetActive(!show);
        }
        public static void ShowJournal(bool show) => _ShowJournal(show, true);
        /// <summary>
        /// ShowJournal always passes true and so saves the choice to Game.JournalToggled; passing
        /// false changes the journal without touching that preference. The master icons are shown
        /// only while the journal is closed.
        /// </summary>
        public static void _ShowJournal(bool show, bool saveOption)
        {
            if (saveOption)
            {
                Game.JournalToggled = show;
            }
            if (show)
            {
                instance.journal.Show(true);
            }
            else
            {
                instance.journal.Hide(true);
            }
            // reverse logic, as multiple journal logics
            instance.buttonJournal.gameObject.SetActive(!show);

            ShowMasterIcons(!show);
        }

        public static void ShowJournalButton(bool show) =>
            instance.buttonJournal.gameObject.SetActive(show);
        /// <summary>
        /// Locking (true) stores the flag, opens the inventory without saving the preference and
        /// hides its back button. Unlocking (false) leaves the window as is and restores the back
        /// button if Game.InventoryToggled is true. Otherwise it closes the inventory and keeps the
        /// back button hidden.
        /// </summary>
        public static void ShowInventoryLocked(bool show)
        {
            isInventoryLocked = show;
            if (!show && Game.InventoryToggled)
            {
                instance.inventory.ShowBackButton(true);
            }
            else
            {
                instance._ShowInventory(show, false);
                instance.inventory.ShowBackButton(false);
            }
        }
        public static void ShowBagButton(bool show) =>
            instance.buttonInventory.gameObject.SetActive(show);
        /// <summary>
        /// Saves the requested state as the player's preference; the two-argument overload changes
        /// visibility without saving it.
        /// </summary>
        public static void ShowInventory(bool show) => 
            instance._ShowInventory(show, true);
        public static void ShowInventory(bool show, bool saveOption) =>
            instance._ShowInventory(show, saveOption);

        public static bool InventoryShown() => instance.inventory.Shown;

        /// <summary>
        /// The hotbar is always re-shown on close, while the health bar and inventory are restored
        /// only if they were visible when this was called. The caller's onCloseAction is added
        /// after those callbacks. ShowInventory(false) here also clears Game.InventoryToggled, and
        /// player actions are disabled.
        /// </summary>
        public static void ShowDialog(
            DialogData dialogData,
            Transform ownerTransform,
            UnityAction onCloseAction = null,
            List<GameObject> item = null
        )
        {
            // item may be null, which is the parameter's default.
            instance.dialog.SetDialogDimAnimationObjects(item);
            instance.dialog.ShowDialog(dialogData, ownerTransform);
            instance
                .dialog
                .AddOnCloseEvent(() =>
                {
                    ShowHotbar(true);
                });
            // This is read before ShowHealthbar(false) below; reversing the order would make it
            // always false, and the bar would not come back after the dialog.
            if (instance.healthBar.Shown)
            {
                instance
                    .dialog
                    .AddOnCloseEvent(() =>
                    {
                        ShowHealthbar(true);
                    });
            }
            // This is read before ShowInventory(false) for the same reason; checking it afterwards
            // would always find the inventory closed.
            if (instance.inventory.Shown)
            {
                instance
                    .dialog
                    .AddOnCloseEvent(() =>
                    {
                        ShowInventory(true);
                    });
            }
            if (onCloseAction != null)
            {
                instance.dialog.AddOnCloseEvent(onCloseAction);
            }

            BelowTheStoneMainLogic.PlayerActions.Disable();
            ShowHealthbar(false);
            ShowHotbar(false);
            ShowInventory(false);

            // In the tutorial, the journal button is hidden too, and no close callback restores
            // it.
            if (GameUtil.IsTutorial()) ShowJournalButton(false);

            ShowMasterIcons(false);
        }

        /// <summary>
        /// Starts the fade-out and hides the inventory (saving that as the preference), the bottom
        /// bar and the minimap. ShowMinimap(false) re-activates the minimap button.
        /// </summary>
        public static void HideAll()
        {
            instance.generalState = GeneralState.goingOff;

            ShowInventory(false);
            ShowBottomBar(false);
            ShowMinimap(false);

            ShowMasterIcons(false);
        }
        /// <summary>
        /// Fades back in but restores only the bottom bar and its master icons; the inventory and
        /// minimap closed by HideAll stay closed until reopened.
        /// </summary>
        public static void ShowAll()
        {
            instance.generalState = GeneralState.goingOn;

            ShowBottomBar(true);
        }

        /// <summary>
        /// Shared buffer for effect tooltips. It is cleared at the start of each build so text from
        /// the previous call does not carry over; 128 is only its starting capacity.
        /// </summary>
        StringBuilder stringBuilder = new StringBuilder(128);

        /// <summary>
        /// The tooltip is opened before it is filled; both text fields start empty and
        /// GetTooltipString overwrites them.
        /// </summary>
        public static void ShowTooltip(ItemType itemType)
        {
            instance.tooltipController.ShowTooltip(true);

            string itemName = "";
            string itemDescription = "";
            instance.GetTooltipString(itemType, ref itemName, ref itemDescription);

            instance.tooltipController.SetTooltip(itemName, itemDescription);
        }
        public static void ShowTooltip(EntityEffects.AppliedEffect effect)
        {
            instance.tooltipController.ShowTooltip(true);

            string itemName = "";
            string itemDescription = "";
            instance.GetTooltipString(effect, ref itemName, ref itemDescription);

            instance.tooltipController.SetTooltip(itemName, itemDescription);
        }
        public static void ShowTooltip(
            string inputName,
            string inputDescription
        )
        {
            instance.tooltipController.ShowTooltip(true);
            instance.tooltipController.SetTooltip(inputName, inputDescription);
        }
        /// <summary>
        /// Tolerates a missing instance or controller, as after OnDestroy has cleared instance.
        /// </summary>
        public static void HideTooltip()
        {
            if (instance != null && instance.tooltipController)
                instance.tooltipController.ShowTooltip(false);
        }

        /// <summary>
        /// The name falls back to an empty string, a non-empty description is wrapped in a grey
        /// rich-text color tag, and non-empty stats go on a line above it. Stats "+2 damage" with
        /// description "Sharp" give "+2 damage\n&lt;color=grey&gt;Sharp&lt;/color&gt;", and with no
        /// description the result is "+2 damage\n".
        /// </summary>
        void GetTooltipString(
            ItemType itemType,
            ref string itemName,
            ref string itemDescription
        )
        {
            // Display item name and desc
            itemName = itemType.DisplayName ?? "";
            if (!String.IsNullOrEmpty(itemType.Description)) itemDescription =
                "<color=grey>" + itemType.Description + "</color>";
            else itemDescription = "";

            var stats = itemType.Stats;
            if (!String.IsNullOrEmpty(stats)) itemDescription =
                stats + "\n" + itemDescription;
        }
        /// <summary>
        /// Unlike the item version, the grey description comes first and a line break is always
        /// appended; the effect type then writes its stats into the same builder. An effect with no
        /// description therefore starts with an empty line.
        /// </summary>
        void GetTooltipString(
            EntityEffects.AppliedEffect effect,
            ref string itemName,
            ref string itemDescription
        )
        {
            var type = effect.EffectType;
            itemName = effect.EffectType.DisplayName ?? "";

            stringBuilder.Clear();

            if (!String.IsNullOrEmpty(type.Description))
            {
                stringBuilder.Append("<color=grey>");
                stringBuilder.Append(type.Description);
                stringBuilder.Append("</color>");
            }
            stringBuilder.AppendLine();
            type.AppendStatsToString(stringBuilder);

            itemDescription = stringBuilder.ToString();
        }

        public static void ShowHurtOverlay() => instance.hurtOverlay.Show();

        /// <summary>
        /// Called from the hotbar, journal, dialog and organization-mode paths, so whichever ran
        /// last decides whether the four icons show.
        /// </summary>
        public static void ShowMasterIcons(bool show)
        {
            instance.journalButtonIcon.SetActive(show);
            instance.bagButtonIcon.SetActive(show);
            instance.mapButtonIcon.SetActive(show);
            instance.inventoryOrganizationButtonIcon.SetActive(show);
        }

        /// <summary>
        /// Relies on the definition cached in Start. The first selected slot is refreshed on each
        /// entry, so navigation resumes at LastSelectedSlot.
        /// </summary>
        void SetupInventoryOrganizationNavigation()
        {
            inventoryOrganizationUIInputDefinition
                .FirstSelectedObject = LastSelectedSlot;
            Singleton<UIInputManager>
                .Current
                .UseUIInputDefinition(inventoryOrganizationUIInputDefinition);
        }

        /// <summary>
        /// Builds the organization navigation graph on first call and returns the cached one
        /// afterwards. It finds the slot containers and fixed slots under this transform by child
        /// path and name, then maps each navigable slot to its directional neighbours. A renamed or
        /// missing child makes Find return null, so the chained lookups throw.
        /// </summary>
        UIInputDefinition GetInventoryOrganizationNavigationDefinition()
        {
            if (inventoryOrganizationUIInputDefinition == null)
            {
                var hotbarSlots = transform.Find("Hotbar/Slots/slots");
                var inventorySlots = transform.Find(
                    "Player Inventory/Slots - Inventory"
                );
                var armorSlots = transform.Find(
                    "Player Inventory/Slots - Equipment - Armor"
                );
                var accessorySlots = transform.Find(
                    "Player Inventory/Slots - Equipment - Accessory"
                );
                var firstHotbarSlot = hotbarSlots
                    .Find("new Inventory Slot 9")
                    .GetComponent<InventoryUISlotInteraction>();
                var firstInventorySlot = inventorySlots
                    .Find("Inventory Slot - Item 15")
                    .GetComponent<InventoryUISlotInteraction>();
                var headSlot = armorSlots
                    .Find("Inventory Slot - Armor - Head")
                    .GetComponent<InventoryUISlotInteraction>();
                var shoulderSlot = armorSlots
                    .Find("Inventory Slot - Armor - Shoulders")
                    .GetComponent<InventoryUISlotInteraction>();
                var chestSlot = armorSlots
                    .Find("Inventory Slot - Armor - Chest")
                    .GetComponent<InventoryUISlotInteraction>();
                var gloveSlot = armorSlots
                    .Find("Inventory Slot - Armor - Glove")
                    .GetComponent<InventoryUISlotInteraction>();
                var acc1Slot = accessorySlots
                    .Find("Inventory Slot - Accessory 1")
                    .GetComponent<InventoryUISlotInteraction>();
                var acc2Slot = accessorySlots
                    .Find("Inventory Slot - Accessory 2")
                    .GetComponent<InventoryUISlotInteraction>();

                // Keys must be unique because Dictionary.Add throws on a repeated key. Each
                // equipment slot is added exactly once, from the single inventory index that links
                // to it.
                var assignments = new Dictionary<
                    IUIInputNavigable,
                    List<UIInputNavigation>
                >();

                // Hotbar
                for (int i = 0; i < hotbarSlots.childCount; i++)
                {
                    var slot = hotbarSlots
                        .GetChild(i)
                        .GetComponent<InventoryUISlotInteraction>();
                    // Every hotbar slot goes up to the same inventory slot. Left and right link to
                    // neighbours without wrapping, so slot 0 has no left entry and the last slot
                    // has no right entry.
                    var nav = new List<UIInputNavigation>();
                    nav.Add(
                        new UIInputNavigation(
                            UIInputNavigation.Direction.up,
                            firstInventorySlot
                        )
                    );
                    if (i > 0)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                hotbarSlots
                                    .GetChild(i - 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                    }
                    if (i < hotbarSlots.childCount - 1)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                hotbarSlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                    }
                    assignments.Add(slot, nav);
                }

                // Inventory
                const int width = 3;
                // The inventory is a grid three slots wide, laid out row by row, so index i sits
                // in row i / 3 and column i % 3. Index 7, for example, is in zero-based row 2,
                // column 1.
                for (int i = 0; i < inventorySlots.childCount; i++)
                {
                    var slot = inventorySlots
                        .GetChild(i)
                        .GetComponent<InventoryUISlotInteraction>();
                    var nav = new List<UIInputNavigation>();

                    // Up
                    if (i >= width)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.up,
                                inventorySlots
                                    .GetChild(i - width)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                    }

                    // Down
                    if (i < inventorySlots.childCount - width)
                    {
                        // Any slot with another slot at i + 3 goes down to it. The remaining ones,
                        // the bottom row, go down to the hotbar instead.
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.down,
                                inventorySlots
                                    .GetChild(i + width)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                    }
                    else
                    {
                        // With 21 slots, for example, indices 18 to 20 fail i < 18 and link down
                        // to the hotbar.
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.down,
                                firstHotbarSlot
                            )
                        );
                    }

                    // Left/Right
                    if (i == 0)
                    {
                        // The first slots of rows 0 to 5 (indices 0, 3, 6, 9, 12, 15) link left to
                        // the equipment column, from the head down to the second accessory. Each
                        // equipment slot gets its own entry pointing right to that row's first
                        // slot, so left then right returns to the starting slot.
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                headSlot
                            )
                        );
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                headSlot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        shoulderSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else if (i == 3)
                    {
                        // Index 3 has the same value as width: the second row's first slot, paired
                        // with the shoulder slot.
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                shoulderSlot
                            )
                        );
                        // i will never be out of array range
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                shoulderSlot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.up,
                                        headSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        chestSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else if (i == 2 * width)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                chestSlot
                            )
                        );
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                chestSlot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.up,
                                        shoulderSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        gloveSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else if (i == 3 * width)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                gloveSlot
                            )
                        );
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                gloveSlot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.up,
                                        chestSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        acc1Slot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else if (i == 4 * width)
                    {
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                acc1Slot
                            )
                        );
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                acc1Slot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.up,
                                        gloveSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        acc2Slot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else if (i == 5 * width)
                    {
                        // The last equipment slot continues down to the hotbar's first slot, so
                        // moving down from the equipment column leaves it for the hotbar.
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.left,
                                acc2Slot
                            )
                        );
                        nav.Add(
                            new UIInputNavigation(
                                UIInputNavigation.Direction.right,
                                inventorySlots
                                    .GetChild(i + 1)
                                    .GetComponent<InventoryUISlotInteraction>()
                            )
                        );
                        // Mutations
                        assignments
                            .Add(
                                acc2Slot,
                                new List<UIInputNavigation>()
                                {
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.up,
                                        acc1Slot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.down,
                                        firstHotbarSlot
                                    ),
                                    new UIInputNavigation(
                                        UIInputNavigation.Direction.right,
                                        slot
                                    )
                                }
                            );
                    }
                    else
                    {
                        // The remaining slots get only in-row links: column 0 (reached here only
                        // from row 6 on) links right, column 1 both ways and column 2 left, with
                        // no wrap between rows. Index 7 (column 1), for example, links right to 8
                        // and left to 6.
                        var x = i % width;

                        if (x == 0 || x == 1)
                        {
                            nav.Add(
                                new UIInputNavigation(
                                    UIInputNavigation.Direction.right,
                                    inventorySlots
                                        .GetChild(i + 1)
                                        .GetComponent<InventoryUISlotInteraction>()
                                )
                            );
                        }
                        if (x == 1 || x == 2)
                        {
                            nav.Add(
                                new UIInputNavigation(
                                    UIInputNavigation.Direction.left,
                                    inventorySlots
                                        .GetChild(i - 1)
                                        .GetComponent<InventoryUISlotInteraction>()
                                )
                            );
                        }
                    }
                    assignments.Add(slot, nav);
                }

                // LastSelectedSlot is the value Start set just before this call, and
                // SetupInventoryOrganizationNavigation overwrites FirstSelectedObject on each
                // entry anyway.
                inventoryOrganizationUIInputDefinition = new UIInputDefinition(
                    assignments,
                    LastSelectedSlot,
                    true,
                    inventoryOrganizationUIInputActions
                );
            }

            return inventoryOrganizationUIInputDefinition;
        }
    }
}
