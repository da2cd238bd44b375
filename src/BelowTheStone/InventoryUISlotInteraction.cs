/*
 * Handles pointer and input actions on one inventory slot in the bag, hotbar, armor or bank.
 * Hovering selects the slot, which subscribes its handlers to the shared UI input actions; leaving
 * unsubscribes them, so only the hovered slot reacts to a press. A press then merges, swaps or
 * splits stacks between the slot and the cursor slot, sells through the shop, or, with the swap
 * modifier held, moves the stack to the matching other inventory. Each frame the selected slot
 * also drives the item tooltip, drops items into the world and requests a quick-swap cursor icon.
 */
using System;
using BelowTheStone.InventorySystem;
using BelowTheStone.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using static CursorDefines;

namespace BelowTheStone {

    public class InventoryUISlotInteraction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IUIInputNavigable {

        /// <summary>
        /// Bit flags naming which inventory this slot belongs to; hotbar and bag both count as the
        /// player's own inventory for quick moves and for LastSelectedSlot.
        /// </summary>
        [Flags]
        enum SlotInventory : uint {
            playerHotbar = 1 << 0,
            playerBag = 1 << 1,
            armorInventory = 1 << 2,
            bankInventory = 1 << 3
        }
        [SerializeField]
        SlotInventory slotInventory;
        /// <summary>
        /// Refreshed from MasterUI.TooltipController on every Update, so it can be null before the
        /// first frame.
        /// </summary>
        CursorTooltipController tooltip = null;
        InventoryUISlot uiSlot;
        public InventoryUISlot UISlot => uiSlot;
        bool selected;
        /// <summary>
        /// Checked against the cursor stack before a swap: false refuses the swap with error
        /// feedback, and when unset every swap is allowed.
        /// </summary>
        public Predicate<ItemStack> PreventSwappingCondition { get; set; }

        [SerializeField]
        InventoryUISlotInteraction selectOnUp;

        [SerializeField]
        InventoryUISlotInteraction selectOnDown;

        [SerializeField]
        InventoryUISlotInteraction selectOnLeft;

        [SerializeField]
        InventoryUISlotInteraction selectOnRight;

        private void Awake() {
            uiSlot = GetComponent<InventoryUISlot>();
        }

        /// <summary>
        /// Deselect drops the input subscriptions so a hidden slot does not react to presses; the
        /// tooltip is hidden even when the slot was not selected.
        /// </summary>
        private void OnDisable() {
            Deselect();
            if (tooltip) {
                tooltip.ShowTooltip(false);
            }
        }
        private void Update() {
            HandleSlotTooltips();
            // check for throwing out an item w/ Q
            if (selected && MasterUI.IsInventoryOrganizationMode && BelowTheStoneMainLogic.UIActions.InventoryDropItem.WasPerformedThisFrame()) {
                // Dropping works only on the hovered slot in organization mode. The cursor stack
                // goes first, otherwise the slot's own stack; it spawns at the player and is
                // thrown at 4.5 units per second along the aim direction.
                if (!PlayerInventory.ClientCursorSlot.IsEmpty) {
                    ItemStack s = PlayerInventory.ClientCursorSlot.ItemStack;
                    ItemType t = s.ItemType;
                    GameUtil.SpawnItem(PlayerObject.Client.transform.position, t, s.StackSize).GetComponent<Rigidbody2D>().velocity = PlayerObject.Client.AimDirection * 4.5f;
                    PlayerInventory.ClientCursorSlot.SetToEmpty();
                } else if (!uiSlot.currentSlot.IsEmpty) {
                    ItemStack s = uiSlot.currentSlot.ItemStack; ItemType t = s.ItemType;
                    GameUtil.SpawnItem(PlayerObject.Client.transform.position, t, s.StackSize).GetComponent<Rigidbody2D>().velocity = PlayerObject.Client.AimDirection * 4.5f;
                    uiSlot.currentSlot.SetToEmpty();
                }
            }
        }

        /// <summary>
        /// Shared by the select-all and quick-swap actions: a hold interaction takes part of the
        /// stack, while a press or any other interaction takes the whole stack.
        /// </summary>
        public void OnSelectAllPerformed(InputAction.CallbackContext context) {
            if (context.performed) {
                // a press selects all, a hold selects part
                if (context.interaction is UnityEngine.InputSystem.Interactions.PressInteraction) {
                    OnClickedSlot(true);
                } else if (context.interaction is UnityEngine.InputSystem.Interactions.HoldInteraction) {
                    OnClickedSlot(false);
                }
                else {
                    OnClickedSlot(true);
                }
            }
        }
        public void OnSelectPartialPerformed(InputAction.CallbackContext context) {
            if (context.performed) {
                OnClickedSlot(false);
            }
        }

        /// <summary>
        /// LateUpdate runs after CursorScript.Update has picked the normal or grab icon, so this
        /// request overrides it while the swap modifier is held over this slot.
        /// </summary>
        private void LateUpdate() {
            if (selected && BelowTheStoneMainLogic.UIActions.InventorySwapModifier.IsPressed()) {
                CursorScript.Current.RequestQuickSwapIcon(GetQuickSwapCursorIcon());
            }
        }

        public void OnPointerEnter(PointerEventData eventData) {
            Select();
        }

        public void OnPointerExit(PointerEventData eventData) {
            Deselect();
        }

        /// <summary>
        /// The selected flag keeps the handlers from being added twice, which would run
        /// OnClickedSlot twice per press. Only hotbar and bag slots become
        /// MasterUI.LastSelectedSlot.
        /// </summary>
        public void Select() {
            if (selected == false) {
                selected = true;
                BelowTheStoneMainLogic.UIActions.InventorySelectAll.performed += OnSelectAllPerformed;
                BelowTheStoneMainLogic.UIActions.InventoryQuickSwap.performed += OnSelectAllPerformed;
                BelowTheStoneMainLogic.UIActions.InventorySelectPartial.performed += OnSelectPartialPerformed;
                if (slotInventory.HasFlag(SlotInventory.playerHotbar) || slotInventory.HasFlag(SlotInventory.playerBag)) {
                    MasterUI.LastSelectedSlot = this;
                }
            }
        }

        /// <summary>
        /// Removes exactly the handlers Select added, and does nothing when the slot is not
        /// selected.
        /// </summary>
        public void Deselect() {
            if (selected == true) {
                selected = false;
                BelowTheStoneMainLogic.UIActions.InventorySelectAll.performed -= OnSelectAllPerformed;
                BelowTheStoneMainLogic.UIActions.InventoryQuickSwap.performed -= OnSelectAllPerformed;
                BelowTheStoneMainLogic.UIActions.InventorySelectPartial.performed -= OnSelectPartialPerformed;
                if (tooltip) {
                    tooltip.ShowTooltip(false);
                }
            }
        }

        public Vector2 GetCursorPosition() {
            return transform.position;
        }

        /// <summary>
        /// With the bank open, the icon depends only on which side the slot is on. Otherwise
        /// clothing shows the equip icon and other items show the hotbar or bag direction, matching
        /// the branches of OnClickedSlot.
        /// </summary>
        CursorType GetQuickSwapCursorIcon() {
            if (BankUI.IsBankActive()) {
                if (GetIsThisPlayerInventory()) {
                    return CursorType.send_to_bank;
                } else {
                    return CursorType.send_to_bag;
                }
            }
            if (uiSlot.currentSlot.ItemStack.ItemType is ClothingItem) {
                return CursorType.equip_armor;
            } else {
                if (slotInventory.HasFlag(SlotInventory.playerHotbar)) {
                    // we are currently on the hotbar, swap to/from inventory
                    return CursorType.send_to_bag;
                } else {
                    // we are currently in the bag, swap to/from hotbar
                    return CursorType.send_to_hotbar;
                }
            }
        }

        /// <summary>
        /// Only the selected slot writes the tooltip, and an empty selected slot hides it.
        /// </summary>
        void HandleSlotTooltips() {
            tooltip = MasterUI.TooltipController;
            if (selected) {
                if (tooltip != null) {
                    if (!uiSlot.CurrentSlot.IsEmpty) {
                        tooltip.ShowTooltip(true);
                        string item_name = "";
                        string item_desc = "";
                        GetTooltipString(ref item_name, ref item_desc);

                        tooltip.SetTooltip(item_name, item_desc);
                    } else {
                        tooltip.ShowTooltip(false);
                    }
                }
            }
        }

        /// <summary>
        /// A full press is handled in this order: selling when a shop is open, then a quick move
        /// when the swap modifier is held, then merging with or swapping against the cursor. A
        /// partial press takes half the stack, places one item, or transfers one between matching
        /// stacks.
        /// </summary>
        void OnClickedSlot(bool selectAll) {
            ItemStack cursorItemStack = PlayerInventory.ClientCursorSlot.ItemStack;
            InventorySlot inventorySlot = uiSlot.currentSlot;

            Inventory inv = Game.SessionData.PlayerInventory.MainInventory;
            Inventory bankInv = Game.SessionData.bankInventory;

            bool swapModifier = BelowTheStoneMainLogic.UIActions.InventorySwapModifier.IsPressed();
            bool thisPlayerInventory = GetIsThisPlayerInventory();
            if (selectAll) {
                if (ShopkeepUI.IsShopActive() && !inventorySlot.IsEmpty) {
                    Singleton<ShopkeepItemSell>.Current.SelectedSlotHandler(inventorySlot, this.ObjectPosition());
                }
                else if (swapModifier && !inventorySlot.IsEmpty) { // quick move into relevant inventory
                    // With the bank open, bag and hotbar stacks go to the bank, and stacks from
                    // other slots go to the main player inventory.
                    if (BankUI.IsBankActive()) {
                        Inventory newInventory = thisPlayerInventory ? bankInv : inv;
                        Func<int, bool> bankAccessCondition = (slotIndex) => {
                            // Maps a bank slot index to the index passed to BankSlotUnlocked. Each
                            // run of three slots steps up by one and wraps after four, and each
                            // block of 36 adds 4. For example, slot 7 gives 7/3=2, then 2%4=2,
                            // plus 0, so 2; slot 40 gives 13%4=1 plus 4, so 5.
                            int hybridSlot = (slotIndex / 3 % 4) + 4 * (slotIndex / 36);
                            return ((Game.SessionData.BankSlotUnlocked(hybridSlot)));
                        };
                        // The unlock check applies only when moving into the bank; moves back to
                        // the player inventory are unrestricted.
                        Func<int, bool> accessCondition = thisPlayerInventory ? bankAccessCondition : null;
                        InventoryUtil.MoveSlotItemToInventory(newInventory, inventorySlot, accessCondition);
                        SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                    } else if (inventorySlot.ItemStack.ItemType is ClothingItem) {
                        // For clothing with the bank closed, a player-inventory stack is swapped
                        // with the armor slot for its body part, so any worn piece lands in the
                        // bag slot. Otherwise the stack moves into the main inventory.
                        ArmorInventory armorInventory = Game.SessionData.PlayerInventory.ArmorInventory;
                        ClothingBodyPart bodyPart = ((ClothingItem)inventorySlot.ItemStack.ItemType).BodyPart;
                        InventorySlot armorSlot =  armorInventory.GetArmorSlot(bodyPart);
                        
                        if (thisPlayerInventory) { // equip armor
                            InventorySlot.SwapStacks(inventorySlot, armorInventory.GetArmorSlot(bodyPart));
                            TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotGrab, SoundPlayer.ChannelType.ui);
                        } else { // unequip armor
                            InventoryUtil.MoveSlotItemToInventory(inv, inventorySlot, null);
                            TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                        }
                    } else {
                        // Other items move only when the slot is in the hotbar or bag; for any
                        // other slot nothing happens.
                        if (thisPlayerInventory) { // move to main inventory
                            // Hotbar slots may move only into indices 10 and up, and bag slots
                            // only into 0 to 9. This matches the ten hotbar slots that
                            // PlayerHotbarUI binds to indices 0 to 9, so a hotbar stack never
                            // lands back in the hotbar.
                            Func<int, bool> accessCondition = (slotIndex) => {
                                bool checkindex = slotIndex < 10;
                                if (slotInventory.HasFlag(SlotInventory.playerHotbar)) {
                                    return !checkindex;
                                } else {
                                    return checkindex;
                                }
                            };
                            InventoryUtil.MoveSlotItemToInventory(inv, inventorySlot, accessCondition);
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                        }
                    }
                } else {
                    // ensure same item type
                    if (!cursorItemStack.Empty && cursorItemStack.IsSameTypeAs(inventorySlot.ItemStack)) {
                        // When the types match, the cursor stack is transferred into the slot's
                        // stack instead of being swapped.
                        InventorySlot.Transfer(PlayerInventory.ClientCursorSlot, inventorySlot);
                        SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                        TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                    }
                    else if (PreventSwappingCondition?.Invoke(cursorItemStack) ?? true) {
                        // A different type or an empty cursor swaps when the condition allows it:
                        // a grab sound plays when picking up, and a drop sound and blink play when
                        // putting down.
                        if (!(PlayerInventory.ClientCursorSlot.IsEmpty && inventorySlot.IsEmpty)) { // no point running function if nothing changes. This code measure prevents the play sound noise visual blink
                            if (PlayerInventory.ClientCursorSlot.IsEmpty) {
                                SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotGrab, SoundPlayer.ChannelType.ui);
                            } else {
                                SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                                TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                            }
                            InventorySlot.SwapStacks(PlayerInventory.ClientCursorSlot, inventorySlot);
                        }
                    } else { // error sound, item did not qualify for given slot and swapping
                        SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDropError, SoundPlayer.ChannelType.ui);
                        TransformAnimator.PlayShakeAnimation(CursorControllerUI.ItemTransform, 6, 30);
                        TransformAnimator.PlayBlinkAnimation(CursorControllerUI.ItemTransform, 6, 0.4f);
                    }
                }
            } else { // This is when we select half of the item stack on a given slot
                // Matching stacks pass an amount of 1 through ItemStack.TransferSetAmount instead
                // of swapping.
                if (!cursorItemStack.Empty && cursorItemStack.IsSameTypeAs(inventorySlot.ItemStack)) {
                    ItemStack.TransferSetAmount(cursorItemStack, inventorySlot.ItemStack, 1);
                    SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                    TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                } else if (PreventSwappingCondition?.Invoke(cursorItemStack) ?? true) {
                    if (!(PlayerInventory.ClientCursorSlot.IsEmpty && inventorySlot.IsEmpty)) // no point running function if nothing changes. This prevents the play sound noise visual blink
                        if (PlayerInventory.ClientCursorSlot.IsEmpty) {
                            // stackSize is a float, so the halving is not integer division: 5
                            // gives 2.5, rounded up to 3 taken onto the cursor, leaving 2. A
                            // single item is swapped whole.
                            float stackSize = inventorySlot.ItemStack.StackSize;
                            if (stackSize == 1) {
                                InventorySlot.SwapStacks(PlayerInventory.ClientCursorSlot, inventorySlot);
                            } else {
                                int half = (int)Mathf.Ceil(stackSize / 2);
                                InventoryUtil.MoveSlotItemToEmptySlot(PlayerInventory.ClientCursorSlot, inventorySlot, half);
                            }
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotGrab, SoundPlayer.ChannelType.ui);
                        } else if (inventorySlot.IsEmpty) {
                            // An empty slot with a filled cursor receives one item from the
                            // cursor.
                            InventoryUtil.MoveSlotItemToEmptySlot(inventorySlot, PlayerInventory.ClientCursorSlot, 1);
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDrop, SoundPlayer.ChannelType.ui);
                            TransformAnimator.PlayBlinkAnimation(uiSlot.ItemTransform, 6, 0.15f);
                        } else {
                            // When both hold different types, a partial press never swaps, so it
                            // gives error feedback.
                            SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDropError, SoundPlayer.ChannelType.ui);
                            TransformAnimator.PlayShakeAnimation(CursorControllerUI.ItemTransform, 6, 30);
                            TransformAnimator.PlayBlinkAnimation(CursorControllerUI.ItemTransform, 6, 0.4f);
                        }
                } else { // Error sound, item did not qualify for given slot and swapping
                    SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDropError, SoundPlayer.ChannelType.ui);
                    TransformAnimator.PlayShakeAnimation(CursorControllerUI.ItemTransform, 6, 30);
                    TransformAnimator.PlayBlinkAnimation(CursorControllerUI.ItemTransform, 6, 0.4f);
                }
                // After a partial press with the shop open, the shop's sell state is rechecked for
                // the slot and the cursor.
                if (ShopkeepUI.IsShopActive()) {
                    Singleton<ShopkeepItemSell>.Current.ValidateSlotState(inventorySlot, PlayerInventory.ClientCursorSlot);
                }
            }
        }
        /// <summary>
        /// Builds the tooltip text: the display name, then a description with any stats line first
        /// and the description in grey. An item with stats but no description ends with a trailing
        /// newline.
        /// </summary>
        void GetTooltipString(ref string itemName, ref string itemDescription) {
            ItemType itemType = uiSlot.currentSlot.ItemStack.ItemType;

            itemName = itemType.DisplayName ?? "";
            if (!String.IsNullOrEmpty(itemType.Description))
                itemDescription = $"<color=grey>{itemType.Description}</color>";
            else
                itemDescription = "";
            
            string stats = itemType.Stats;
            if (!String.IsNullOrEmpty(stats))
                itemDescription = stats + "\n" + itemDescription;
        }
        /// <summary>
        /// Hotbar or bag counts as the player's own inventory; armor and bank slots do not.
        /// </summary>
        bool GetIsThisPlayerInventory() {
            return slotInventory.HasFlag(SlotInventory.playerHotbar) || slotInventory.HasFlag(SlotInventory.playerBag);
        }
    }
}
