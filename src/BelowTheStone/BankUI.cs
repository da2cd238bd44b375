/*
 * Drives a tabbed bank window in Unity, where each tab shows a page of bank inventory slots
 * together with a row of purchasable locked slot sets, and builds a gamepad navigation graph that
 * links those sets to the hotbar, player inventory and equipment slots. Start caches the locked
 * sets, selects tab 0, gives each set its price and unlock callback, and registers OnWindowShown
 * with the window. Tab changes go through SelectSlot, which refuses locked tabs, then _SelectSlot
 * and RefreshSlots point the UI slots at the tab's range of inventory slots. Showing the window,
 * unlocking a set or switching tabs schedules SetupNavigation half a second later, and closing the
 * window cancels any pending call. The static isBankActive flag lets other code ask whether the
 * window is open.
 */
using BelowTheStone.UI;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Start, Update and the tab methods use window, bankSlotList, lockedSlotsTransform,
    /// slotButtons and bankInventory directly, so all of them must be assigned in the scene before
    /// the object starts.
    /// </summary>
    public class BankUI : MonoBehaviour
    {
        /// <summary>
        /// Window whose shown event is hooked in Start so that OnWindowShown runs each time the
        /// bank opens.
        /// </summary>
        [SerializeField]
        private Window window;

        /// <summary>
        /// Holds the slot objects of one bank page; ValidateSlots reads its children to rebuild
        /// bankUISlots whenever the child count changes.
        /// </summary>
        [SerializeField]
        private ChildObjectList bankSlotList;

        /// <summary>
        /// Prices for the locked sets of one tab; Start and SelectSlot pick a tier by the set's
        /// position, so tier1 to tier3 each serve two positions and tier0 and tier4 serve one each.
        /// </summary>
        [System.Serializable]
        public struct SlotPrices
        {
            /// <summary>
            /// Price of set 0, the first set of the tab.
            /// </summary>
            public int tier0;
            /// <summary>
            /// Price of sets 1 and 4.
            /// </summary>
            public int tier1;
            /// <summary>
            /// Price of sets 2 and 5.
            /// </summary>
            public int tier2;
            /// <summary>
            /// Price of sets 3 and 6.
            /// </summary>
            public int tier3;
            /// <summary>
            /// Price of set 7, the last set of the tab.
            /// </summary>
            public int tier4;
        }

        /// <summary>
        /// One price entry per tab, indexed by selectedSlot; Update only moves the tab between 0
        /// and 3, which matches the four entries created here.
        /// </summary>
        [SerializeField]
        private SlotPrices[] slotPrices = new SlotPrices[4];

        /// <summary>
        /// Parent of the BankLockedSlot components; Start collects them in hierarchy order, and
        /// that order fixes each set's grid position used by SetupNavigation.
        /// </summary>
        [SerializeField]
        private Transform lockedSlotsTransform;

        /// <summary>
        /// Source of the slots shown on each tab; RefreshSlots reads it by absolute slot index.
        /// </summary>
        public BankInventory bankInventory;
        public PlayerInventoryScript playerInventory;

        /// <summary>
        /// UI slots of the current page, refilled by ValidateSlots and redirected to new inventory
        /// slots by RefreshSlots on every tab change.
        /// </summary>
        [SerializeField]
        private List<InventoryUISlot> bankUISlots;

        /// <summary>
        /// Children are decorative pieces, shown one per unlocked bank slot by RefreshDecor.
        /// </summary>
        [SerializeField]
        private Transform bankVisualExpansionDecor;

        /// <summary>
        /// One button per tab; button i is locked while tab i is not unlocked and highlighted while
        /// it is the current tab.
        /// </summary>
        [SerializeField]
        private SimpleButton[] slotButtons;

        /// <summary>
        /// Cached once in Start and reused for every tab; only their data index, unlocked state and
        /// price change when the tab changes.
        /// </summary>
        private BankLockedSlot[] lockedSlots;

        /// <summary>
        /// Index of the current tab; starts at -1 so that the first _SelectSlot(0) counts as a
        /// change and runs RefreshSlots.
        /// </summary>
        private int selectedSlot = -1;

        /// <summary>
        /// Extra UI actions passed along with the navigation map to the input manager.
        /// </summary>
        [SerializeField]
        private List<UIInputAction> uiInputActions;

        /// <summary>
        /// Static, so it is shared by every BankUI instance and reflects the last window shown or
        /// closed.
        /// </summary>
        private static bool isBankActive;

        /// <summary>
        /// Order matters here: the UI slot list is built before tab 0 is selected so RefreshSlots
        /// has slots to fill, and the locked sets are set up before Refresh so their labels can be
        /// refreshed.
        /// </summary>
        private void Start()
        {
            ValidateSlots();

            // selectedSlot is -1 at this point, so this call sets it to 0 and maps the page onto
            // the first range of bank slots.
            _SelectSlot(0);

            lockedSlots = lockedSlotsTransform.GetComponentsInChildren<BankLockedSlot>();

            // Gives every locked set its data index, unlocked state and price, and subscribes to
            // its unlock event once; SelectSlot only re-runs Setup and adds no further callbacks.
            for (int i = 0; i < lockedSlots.Length; i++)
            {
                // With tab 0 selected the offset is zero, so slotIndex equals i and
                // lockedSlots[slotIndex] is the i-th set.
                int slotIndex = i + (selectedSlot * 8);

                // tier0 is the default; the checks below override it by position, for example i =
                // 5 gives tier2 and i = 7 gives tier4.
                int slotPrice = slotPrices[selectedSlot].tier0;

                if (i == 1 || i == 4)
                    slotPrice = slotPrices[selectedSlot].tier1;
                if (i == 2 || i == 5)
                    slotPrice = slotPrices[selectedSlot].tier2;
                if (i == 3 || i == 6)
                    slotPrice = slotPrices[selectedSlot].tier3;
                if (i == 7)
                    slotPrice = slotPrices[selectedSlot].tier4;

                lockedSlots[slotIndex].Setup(slotIndex, GameUtil.BankSlotUnlocked(slotIndex), slotPrice);

                // The callback only refreshes the window, so buying a set updates the tab buttons,
                // labels, decor and navigation.
                lockedSlots[slotIndex].AddOnUnlockCallback(() =>
                {
                    OnSlotUnlocked();

                });
            }

            Refresh();
            RefreshDecor();

            window.AddOnShownAction(() => OnWindowShown());
        }

        /// <summary>
        /// Runs after any locked set is bought: unlocking may open the next tab and show more
        /// decor, and the navigation graph must be rebuilt because a bought set is navigated cell
        /// by cell instead of as one element.
        /// </summary>
        private void OnSlotUnlocked()
        {
            Refresh();
            RefreshDecor();
            // Delayed by half a second like the other callers, so the rebuilt graph sees the set's
            // new unlocked state.
            Invoke("SetupNavigation", 0.5f);
        }

        /// <summary>
        /// Shows a growing number of decor children as the bank expands; with 3 slots unlocked,
        /// children 0, 1 and 2 are active and the rest hidden.
        /// </summary>
        private void RefreshDecor()
        {
            // The decor is optional; a scene without it simply skips this step.
            if (bankVisualExpansionDecor == null)
                return;

            if (bankVisualExpansionDecor.childCount > 0)
            {
                // Read once before the loop so every child is compared with the same count.
                int numBankSlotsUnlocked = GameUtil.BankSlotsUnlocked();

                for (int i = 0; i < bankVisualExpansionDecor.childCount; i++)
                {
                    bankVisualExpansionDecor.GetChild(i).gameObject.SetActive(i < numBankSlotsUnlocked);
                }
            }
        }


        /// <summary>
        /// Re-reads unlock state from GameUtil; it changes no tab or slot mapping, so it is cheap
        /// to call on show and after each purchase.
        /// </summary>
        private void Refresh()
        {
            // Lock the tab buttons of bank tabs that are not unlocked yet.
            if (slotButtons != null)
            {
                for (int i = 0; i < slotButtons.Length; i++)
                {
                    slotButtons[i].Lock(!GameUtil.BankTabUnlocked(i));
                }
            }

            // lockedSlots is still null if this runs before Start has cached the sets, hence the
            // check.
            if (lockedSlots != null)
            {
                for (int i = 0; i < lockedSlots.Length; i++)
                {
                    lockedSlots[i].RefreshLabel();
                }
            }
        }

        /// <summary>
        /// Runs every frame: keeps the slot list in sync with the page, redraws item displays and
        /// reads the tab-switch inputs.
        /// </summary>
        private void Update()
        {
            ValidateSlots();

            // Item displays are only refreshed in play mode.
            if (Application.isPlaying)
            {
                foreach (var uiModuleSlot in bankUISlots)
                {
                    uiModuleSlot.UpdateItemDisplay();
                }
            }

            // Tabs are clamped to 0 to 3, and the else means at most one tab move per frame;
            // SelectSlot can still reject the move if the target tab is locked.
            if (selectedSlot < 3 && BelowTheStoneMainLogic.UIActions.TabRight.WasPerformedThisFrame())
                SelectSlot(selectedSlot + 1);
            else if (selectedSlot > 0 && BelowTheStoneMainLogic.UIActions.TabLeft.WasPerformedThisFrame())
                SelectSlot(selectedSlot - 1);
        }

        /// <summary>
        /// Points each UI slot at the bank slot with the same position in the current tab; on tab
        /// 2, UI slot 0 shows bank slot 2 × GameDefines.FullBankSlotSize and UI slot i shows that
        /// plus i.
        /// </summary>
        private void RefreshSlots()
        {
            int slotIndexOffset = GameDefines.FullBankSlotSize * selectedSlot;

            // The inventory is only read in play mode.
            if (Application.isPlaying)
            {
                for (int i = 0; i < bankUISlots.Count; i++)
                {
                    bankUISlots[i].CurrentSlot = bankInventory.Inventory.GetSlot(slotIndexOffset + i);
                }
            }
        }

        /// <summary>
        /// Rebuilds bankUISlots from the page's children only when the two counts differ, so a list
        /// of the same length is kept as it is; each entry is the first InventoryUISlot found under
        /// its child.
        /// </summary>
        private void ValidateSlots()
        {
            // Check if we need to create the slots (first).
            if (bankSlotList.ChildList.Count != bankUISlots.Count)
            {
                bankUISlots.Clear();

                foreach (var slot in bankSlotList.ChildList)
                {
                    InventoryUISlot uiModuleSlot = slot.GetComponentInChildren<InventoryUISlot>();

                    bankUISlots.Add(uiModuleSlot);
                }
            }
        }

        // Called from button.
        public void OnWindowClose()
        {
            // Releases the inventory lock taken in OnWindowShown.
            MasterUI.ShowInventoryLocked(false);

            isBankActive = false;
            // Cancels every pending Invoke on this component, including any SetupNavigation
            // scheduled by showing, unlocking or a tab change, so it cannot run after the window
            // has closed.
            CancelInvoke();
        }

        /// <summary>
        /// Called through the shown action registered in Start: locks the player inventory,
        /// refreshes the tab and label state, and schedules the navigation rebuild.
        /// </summary>
        public void OnWindowShown()
        {
            MasterUI.ShowInventoryLocked(true);
            Refresh();
            // The half-second delay gives the shown window and its slots time to settle before
            // SetupNavigation looks them up by name.
            Invoke("SetupNavigation", 0.5f);

            isBankActive = true;
        }

        /// <summary>
        /// Lets other code ask whether the bank window is open without holding a reference to it.
        /// </summary>
        public static bool IsBankActive()
        {
            return isBankActive;
        }

        /// <summary>
        /// Shown when the player picks a tab that GameUtil reports as still locked.
        /// </summary>
        public void OnLockedTabClicked()
        {
            MessageBox.ShowMessage("Bank Slot", "You need to unlock all previous bank slots before accessing the next bank tab.");
        }

        /// <summary>
        /// Switches to a tab if it is unlocked, otherwise shows the locked message and keeps the
        /// current tab.
        /// </summary>
        public void SelectSlot(int slotIndex)
        {
            if (GameUtil.BankTabUnlocked(slotIndex) == false)
            {
                OnLockedTabClicked();
                // the clicked tab button selected itself: give the selection back to the open tab
                _SelectSlot(selectedSlot);
                return;
            }

            // Remaps the page before the locked sets are reconfigured, so selectedSlot already
            // holds the new tab below.
            _SelectSlot(slotIndex);

            // Re-targets the shared locked-set objects at the new tab; on tab 2, set 3 gets data
            // index 3 + 2 × 8 = 19 and the price slotPrices[2].tier3.
            for (int i = 0; i < lockedSlots.Length; i++)
            {
                int slotDataIndex = i + (selectedSlot * 8);

                int slotPrice = slotPrices[selectedSlot].tier0;

                if (i == 1 || i == 4)
                    slotPrice = slotPrices[selectedSlot].tier1;
                if (i == 2 || i == 5)
                    slotPrice = slotPrices[selectedSlot].tier2;
                if (i == 3 || i == 6)
                    slotPrice = slotPrices[selectedSlot].tier3;
                if (i == 7)
                    slotPrice = slotPrices[selectedSlot].tier4;

                // Unlike Start, the set is addressed by its position i while the data index
                // carries the tab offset.
                lockedSlots[i].Setup(slotDataIndex, GameUtil.BankSlotUnlocked(slotDataIndex), slotPrice);
            }

            // The new tab may have a different mix of locked and unlocked sets, so the navigation
            // graph is rebuilt after the same delay.
            Invoke("SetupNavigation", 0.5f);
        }

        /// <summary>
        /// Highlights the button of the given tab and unhighlights the rest; an index with no
        /// button leaves none highlighted.
        /// </summary>
        private void _SelectSlot(int slotIndex)
        {
            for (int i = 0; i < slotButtons.Length; i++)
            {
                slotButtons[i].Select(i == slotIndex);
            }

            // Only a real change updates selectedSlot and remaps the slots, so selecting the
            // current tab again is cheap.
            if (slotIndex != selectedSlot)
            {
                selectedSlot = slotIndex;

                RefreshSlots();
            }
        }

        /// <summary>
        /// Builds a map from each navigable element to its up, down, left and right neighbours and
        /// hands it to the input manager; it only does so for non-keyboard input and when locked
        /// sets exist.
        /// </summary>
        private void SetupNavigation()
        {
            if (Singleton<UIInputManager>.Current.IsKeyboardAndMouse())
                return;

            if (lockedSlots == null || lockedSlots.Length == 0)
                return;

            // Every lookup below goes by exact hierarchy name and path, so renaming or moving any
            // of these objects in the scene breaks this method.
            var canvasTransform = GameObject.Find("[ Canvas - Master ]").transform;

            var hotbarTransform = canvasTransform.Find("Hotbar/Slots/slots");
            var plrInventoryTransform = canvasTransform.Find("Player Inventory/Slots - Inventory");

            var plrArmourHelmTransform = canvasTransform.Find("Player Inventory/Slots - Equipment - Armor").Find("Inventory Slot - Armor - Head");
            var plrArmourShouldersTransform = canvasTransform.Find("Player Inventory/Slots - Equipment - Armor").Find("Inventory Slot - Armor - Shoulders");
            var plrArmourChestTransform = canvasTransform.Find("Player Inventory/Slots - Equipment - Armor").Find("Inventory Slot - Armor - Chest");
            var plrArmourHandsTransform = canvasTransform.Find("Player Inventory/Slots - Equipment - Armor").Find("Inventory Slot - Armor - Glove");
            var plrAccessory1Transform = canvasTransform.Find("Player Inventory/Slots - Equipment - Accessory").Find("Inventory Slot - Accessory 1");
            var plrAccessory2Transform = canvasTransform.Find("Player Inventory/Slots - Equipment - Accessory").Find("Inventory Slot - Accessory 2");

            // The first and tenth hotbar slots are the exits from the bank grid and from the last
            // inventory row.
            InventoryUISlotInteraction hotbarSlot1 = hotbarTransform.Find("new Inventory Slot 0").GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction hotbarSlot10 = hotbarTransform.Find("new Inventory Slot 9").GetComponent<InventoryUISlotInteraction>();
            var upstairsInventorySlot16 = plrInventoryTransform.Find("Inventory Slot - Item 15").GetComponent<InventoryUISlotInteraction>();

            InventoryUISlotInteraction plrArmourHLM = plrArmourHelmTransform.GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction plrArmourSHOU = plrArmourShouldersTransform.GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction plrArmourCHST = plrArmourChestTransform.GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction plrArmourHDS = plrArmourHandsTransform.GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction plrAccessory1 = plrAccessory1Transform.GetComponent<InventoryUISlotInteraction>();
            InventoryUISlotInteraction plrAccessory2 = plrAccessory2Transform.GetComponent<InventoryUISlotInteraction>();

            // Keys are added with Dictionary.Add, so each element must be added exactly once; an
            // element reached twice would throw.
            Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigationMap = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();

            // Each locked set holds a 3x3 grid of slots; the sets are laid out in two rows of four.
            InventoryUISlotInteraction[,] blockedSlotsByLockset = new InventoryUISlotInteraction[8, 9]
            {
                { lockedSlots[0].blockedSlots[0], lockedSlots[0].blockedSlots[1], lockedSlots[0].blockedSlots[2], lockedSlots[0].blockedSlots[3], lockedSlots[0].blockedSlots[4], lockedSlots[0].blockedSlots[5], lockedSlots[0].blockedSlots[6], lockedSlots[0].blockedSlots[7], lockedSlots[0].blockedSlots[8] },
                { lockedSlots[1].blockedSlots[0], lockedSlots[1].blockedSlots[1], lockedSlots[1].blockedSlots[2], lockedSlots[1].blockedSlots[3], lockedSlots[1].blockedSlots[4], lockedSlots[1].blockedSlots[5], lockedSlots[1].blockedSlots[6], lockedSlots[1].blockedSlots[7], lockedSlots[1].blockedSlots[8] },
                { lockedSlots[2].blockedSlots[0], lockedSlots[2].blockedSlots[1], lockedSlots[2].blockedSlots[2], lockedSlots[2].blockedSlots[3], lockedSlots[2].blockedSlots[4], lockedSlots[2].blockedSlots[5], lockedSlots[2].blockedSlots[6], lockedSlots[2].blockedSlots[7], lockedSlots[2].blockedSlots[8] },
                { lockedSlots[3].blockedSlots[0], lockedSlots[3].blockedSlots[1], lockedSlots[3].blockedSlots[2], lockedSlots[3].blockedSlots[3], lockedSlots[3].blockedSlots[4], lockedSlots[3].blockedSlots[5], lockedSlots[3].blockedSlots[6], lockedSlots[3].blockedSlots[7], lockedSlots[3].blockedSlots[8] },
                { lockedSlots[4].blockedSlots[0], lockedSlots[4].blockedSlots[1], lockedSlots[4].blockedSlots[2], lockedSlots[4].blockedSlots[3], lockedSlots[4].blockedSlots[4], lockedSlots[4].blockedSlots[5], lockedSlots[4].blockedSlots[6], lockedSlots[4].blockedSlots[7], lockedSlots[4].blockedSlots[8] },
                { lockedSlots[5].blockedSlots[0], lockedSlots[5].blockedSlots[1], lockedSlots[5].blockedSlots[2], lockedSlots[5].blockedSlots[3], lockedSlots[5].blockedSlots[4], lockedSlots[5].blockedSlots[5], lockedSlots[5].blockedSlots[6], lockedSlots[5].blockedSlots[7], lockedSlots[5].blockedSlots[8] },
                { lockedSlots[6].blockedSlots[0], lockedSlots[6].blockedSlots[1], lockedSlots[6].blockedSlots[2], lockedSlots[6].blockedSlots[3], lockedSlots[6].blockedSlots[4], lockedSlots[6].blockedSlots[5], lockedSlots[6].blockedSlots[6], lockedSlots[6].blockedSlots[7], lockedSlots[6].blockedSlots[8] },
                { lockedSlots[7].blockedSlots[0], lockedSlots[7].blockedSlots[1], lockedSlots[7].blockedSlots[2], lockedSlots[7].blockedSlots[3], lockedSlots[7].blockedSlots[4], lockedSlots[7].blockedSlots[5], lockedSlots[7].blockedSlots[6], lockedSlots[7].blockedSlots[7], lockedSlots[7].blockedSlots[8] }
            };

            // The first set and its top-left cell are the entry point into the bank from the
            // hotbar and the equipment column.
            var BANK_TIER0 = lockedSlots[0];
            var BANK_TIER0Navigation = blockedSlotsByLockset[0, 0];

            // A locked set is navigated as one element; an unlocked set links each of its nine
            // cells. A neighbour is linked as a whole when locked, or through the cell facing this
            // set when unlocked.
            for (int i = 0; i < lockedSlots.Length; i++)
            {
                BankLockedSlot slot = lockedSlots[i];

                // Moving into an unlocked neighbour lands on the middle cell of the facing edge: 7
                // above, 1 below, 5 on the left and 3 on the right.
                if (slot.IsLocked)
                {
                    List<UIInputNavigation> nav = new List<UIInputNavigation>();

                    // TOP NAV
                    if (i >= 4)
                    {
                        var TOPLOCKEDINV = lockedSlots[i - 4];
                        if (TOPLOCKEDINV.IsLocked)
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, TOPLOCKEDINV));
                        }
                        else
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, TOPLOCKEDINV.blockedSlots[7]));
                        }
                    }

                    // BOTTOM NAV
                    if (i <= 3)
                    {
                        var BELOWLOCKEDINV = lockedSlots[i + 4];
                        if (BELOWLOCKEDINV.IsLocked)
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, BELOWLOCKEDINV));
                        }
                        else
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, BELOWLOCKEDINV.blockedSlots[1]));
                        }
                    }
                    else
                    {
                        nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, hotbarSlot1));
                    }

                    // LEFT NAV
                    if (i != 0 && i != 4)
                    {
                        var LEFTHANDINV = lockedSlots[i - 1];
                        if (LEFTHANDINV.IsLocked)
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, LEFTHANDINV));
                        }
                        else
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, LEFTHANDINV.blockedSlots[5]));
                        }
                    }

                    // RIGHT NAV
                    if (i != 3 && i != 7)
                    {
                        var RIGHTHANDINV = lockedSlots[i + 1];
                        if (RIGHTHANDINV.IsLocked)
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, RIGHTHANDINV));
                        }
                        else
                        {
                            nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, RIGHTHANDINV.blockedSlots[3]));
                        }
                    }
                    else
                    {
                        nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrArmourHLM));
                    }

                    navigationMap.Add(slot, nav);
                }
                else
                {
                    // Each cell moves within its own 3×3 grid first and only crosses into a
                    // neighbouring set from an edge row or column.
                    for (int k = 0; k < slot.blockedSlots.Count; k++)
                    {
                        InventoryUISlotInteraction blockedSlot = slot.blockedSlots[k];
                        List<UIInputNavigation> nav = new List<UIInputNavigation>();

                        // UP / DOWN FOR THE TOP ROW OF SETS
                        if (i <= 3)
                        {
                            // TOP ROW OF THE SET
                            if (k >= 0 && k <= 2)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, blockedSlotsByLockset[i, k + 3]));
                            }
                            // BOTTOM ROW OF THE SET
                            else if (k >= 6 && k <= 8)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, blockedSlotsByLockset[i, k - 3]));

                                var BELOW_LOCKSET = lockedSlots[i + 4];
                                if (BELOW_LOCKSET.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, BELOW_LOCKSET));
                                }
                                else
                                {
                                    // Moving down from cell k enters the same column of the set
                                    // below: cell 7 leads to its cell 1.
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, blockedSlotsByLockset[i + 4, k - 6]));
                                }
                            }
                            // MIDDLE ROW OF THE SET
                            else
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, blockedSlotsByLockset[i, k - 3]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, blockedSlotsByLockset[i, k + 3]));
                            }
                        }
                        // UP / DOWN FOR THE BOTTOM ROW OF SETS
                        else
                        {
                            // TOP ROW OF THE SET
                            if (k >= 0 && k <= 2)
                            {
                                var LockedSet = lockedSlots[i - 4];
                                if (LockedSet.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, LockedSet));
                                }
                                else
                                {
                                    // Moving up from cell k enters the same column of the set
                                    // above: cell 1 leads to its cell 7.
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, blockedSlotsByLockset[i - 4, k + 6]));
                                }
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, blockedSlotsByLockset[i, k + 3]));
                            }
                            // BOTTOM ROW OF THE SET
                            else if (k >= 6)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, blockedSlotsByLockset[i, k - 3]));
                                // The bottom row of a lower-row set leads down to the first hotbar
                                // slot.
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, hotbarSlot1));
                            }
                            else
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, blockedSlotsByLockset[i, k - 3]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, blockedSlotsByLockset[i, k + 3]));
                            }
                        }

                        // LEFT NAV / RIGHT NAV

                        // LEFTMOST SETS
                        if (i == 0 || i == 4)
                        {
                            if (k == 0 || k == 3 || k == 6)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                            else if (k == 2 || k == 5 || k == 8)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));

                                var LockedSet = lockedSlots[i + 1];
                                if (LockedSet.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, LockedSet));
                                }
                                else
                                {
                                    // Moving right from column 2 enters column 0 of the same row
                                    // next door: cell 5 leads to cell 3 of the next set.
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i + 1, k - 2]));
                                }
                            }
                            else
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                        }

                        // RIGHTMOST SETS
                        else if (i == 3 || i == 7)
                        {
                            if (k == 0 || k == 3 || k == 6)
                            {
                                var LEFTttLOCKSET = lockedSlots[i - 1];
                                if (LEFTttLOCKSET.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, LEFTttLOCKSET));
                                }
                                else
                                {
                                    // Moving left from column 0 enters column 2 of the same row:
                                    // cell 3 leads to cell 5 of the set on the left.
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i - 1, k + 2]));
                                }

                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                            else if (k == 2 || k == 5 || k == 8)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrArmourHLM));
                            }
                            else
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                        }
                        else
                        {
                            if (k == 0 || k == 3 || k == 6)
                            {
                                var LockedSet = lockedSlots[i - 1];
                                if (LockedSet.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, LockedSet));
                                }
                                else
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i - 1, k + 2]));
                                }

                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                            else if (k == 2 || k == 5 || k == 8)
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));

                                var RIGHTLOCKSET = lockedSlots[i + 1];
                                if (RIGHTLOCKSET.IsLocked)
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, RIGHTLOCKSET));
                                }
                                else
                                {
                                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i + 1, k - 2]));
                                }
                            }
                            else
                            {
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, blockedSlotsByLockset[i, k - 1]));
                                nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, blockedSlotsByLockset[i, k + 1]));
                            }
                        }

                        navigationMap.Add(blockedSlot, nav);
                    }
                }
            }

            // Every hotbar slot moves up into the first bank set; left and right stop at the ends
            // instead of wrapping.
            for (int i = 0; i < hotbarTransform.childCount; i++)
            {
                InventoryUISlotInteraction target = hotbarTransform.GetChild(i).GetComponent<InventoryUISlotInteraction>();

                List<UIInputNavigation> nav = new List<UIInputNavigation>();

                if (BANK_TIER0.IsLocked)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, BANK_TIER0));
                }
                else
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, BANK_TIER0Navigation));
                }

                if (i > 0) nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, hotbarTransform.GetChild(i - 1).GetComponent<InventoryUISlotInteraction>()));
                if (i < hotbarTransform.childCount - 1) nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, hotbarTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                navigationMap.Add(target, nav);
            }

            // The player inventory is three slots wide.
            int margin = 3;
            for (int i = 0; i < plrInventoryTransform.childCount; i++)
            {
                var column = i % margin;

                InventoryUISlotInteraction target = plrInventoryTransform.GetChild(i).GetComponent<InventoryUISlotInteraction>();

                List<UIInputNavigation> nav = new List<UIInputNavigation>();

                // TOP PADS FOR EVERY ROW EXCEPT THE FIRST
                if (i >= margin)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrInventoryTransform.GetChild(i - margin).GetComponent<InventoryUISlotInteraction>()));
                }

                // BOTTOM PADS; THE LAST SLOTS ARE LINKED TO THE HOTBAR
                if (i < plrInventoryTransform.childCount - margin)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrInventoryTransform.GetChild(i + margin).GetComponent<InventoryUISlotInteraction>()));
                }
                else
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, hotbarSlot10));
                }

                // Column-0 slots at 0, 3, 6, 9, 12 and 15 face an equipment slot on their left;
                // each such branch also builds that equipment slot's own links, so every equipment
                // slot is added once, here.
                if (i == 0)
                {
                    // INDEX 0 is ARMOUR GROUP HELM
                    // INDEX 3 is ARMOUR GROUP SHOULDERS
                    // INDEX 6 is ARMOUR GROUP CHEST
                    // INDEX 9 is ARMOUR GROUP HANDS
                    // INDEX 12 is ACCESSORY 1
                    // INDEX 15 is ACCESSORY 2

                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrArmourHLM));
                    // Each of these branches reads the next child, so slot 15's branch needs child
                    // 16 to exist.
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    // The equipment column runs helm, shoulders, chest, hands, accessory 1,
                    // accessory 2, then the tenth hotbar slot; right returns to the inventory slot
                    // and left leads into the first bank set.
                    List<UIInputNavigation> plrArmHelmNav = new List<UIInputNavigation>();
                    plrArmHelmNav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrArmourSHOU));
                    plrArmHelmNav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrArmHelmNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrArmHelmNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrArmourHLM, plrArmHelmNav);
                }
                else if (i == 3)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrArmourSHOU));
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    List<UIInputNavigation> plrArmShoNav = new List<UIInputNavigation>();
                    plrArmShoNav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrArmourHLM));
                    plrArmShoNav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrArmourCHST));
                    plrArmShoNav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrArmShoNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrArmShoNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrArmourSHOU, plrArmShoNav);
                }
                else if (i == 6)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrArmourCHST));
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    List<UIInputNavigation> plrArmChestNav = new List<UIInputNavigation>();
                    plrArmChestNav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrArmourSHOU));
                    plrArmChestNav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrArmourHDS));
                    plrArmChestNav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrArmChestNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrArmChestNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrArmourCHST, plrArmChestNav);
                }
                else if (i == 9)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrArmourHDS));
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    List<UIInputNavigation> plrArmHandsNav = new List<UIInputNavigation>();
                    plrArmHandsNav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrArmourCHST));
                    plrArmHandsNav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrAccessory1));
                    plrArmHandsNav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrArmHandsNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrArmHandsNav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrArmourHDS, plrArmHandsNav);
                }
                else if (i == 12)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrAccessory1));
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    List<UIInputNavigation> plrAccessory1Nav = new List<UIInputNavigation>();
                    plrAccessory1Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrArmourHDS));
                    plrAccessory1Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, plrAccessory2));
                    plrAccessory1Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrAccessory1Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrAccessory1Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrAccessory1, plrAccessory1Nav);
                }
                else if (i == 15)
                {
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrAccessory2));
                    nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    List<UIInputNavigation> plrAccessory2Nav = new List<UIInputNavigation>();
                    plrAccessory2Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.up, plrAccessory1));
                    // Accessory 2 is the bottom of the column and drops to the hotbar like the
                    // last inventory row.
                    plrAccessory2Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.down, hotbarSlot10));
                    plrAccessory2Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, target));
                    if (BANK_TIER0.IsLocked)
                    {
                        plrAccessory2Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0));
                    }
                    else
                    {
                        plrAccessory2Nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, BANK_TIER0Navigation));
                    }

                    navigationMap.Add(plrAccessory2, plrAccessory2Nav);
                }
                else
                {
                    // Other slots link only within their row: column 0 goes right, column 2 goes
                    // left and column 1 goes both ways; column-0 slots outside the six listed
                    // above get no left link.
                    if (column == 0 || column == 1)
                    {
                        nav.Add(new UIInputNavigation(UIInputNavigation.Direction.right, plrInventoryTransform.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                    }

                    if (column == 1 || column == 2)
                    {
                        nav.Add(new UIInputNavigation(UIInputNavigation.Direction.left, plrInventoryTransform.GetChild(i - 1).GetComponent<InventoryUISlotInteraction>()));
                    }
                }

                navigationMap.Add(target, nav);
            }

            // Replaces the active navigation with this map; MasterUI.LastSelectedSlot is passed
            // along with the extra actions.
            Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navigationMap, MasterUI.LastSelectedSlot, true, uiInputActions));
        }
    }
}
