/*
 * A bank slot overlay that stays visible while the slot is locked and offers it for purchase.
 * Clicking, by pointer or UI navigation, opens a confirmation when bank gold covers the price, or
 * a message otherwise. Confirming spends the gold, records the unlock in session data, hides the
 * overlay through Setup and notifies listeners added with AddOnUnlockCallback. Hovering switches
 * the background between its normal and hover colours.
 */
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BankLockedSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IUIInputNavigable, IUIInputClickable {
    [SerializeField]
    Transform     pricePanel;
    [SerializeField]
    TextMeshProUGUI labelPrice;
    [SerializeField]
    Image background;
    [SerializeField] Color colorLabelUnavailable;
    [SerializeField] Color colorBcgNormal;
    [SerializeField] Color colorBcgHover;

    /// <summary>
    /// Lock state is not stored on its own: Setup disables the background on unlock, so its enabled
    /// flag serves as the lock.
    /// </summary>
    public bool IsLocked {
        get => background.enabled;
    }

    int unlockCost = 100;
    UnityEvent OnUnlocked = new UnityEvent();

    public List<InventoryUISlotInteraction> blockedSlots;

    int bankSlotIndex;
    bool selected = false;
    public void Setup(int slotIndex, bool unlocked, int cost) { 
        background.color = colorBcgNormal;
        unlockCost = cost;
        background.enabled = !unlocked;
        // Every child, including the price panel and label, is hidden once the slot is unlocked,
        // and shown again if Setup is called with the slot locked.
        foreach (Transform t in transform) {
            t.gameObject.SetActive(!unlocked);
        }
        bankSlotIndex = slotIndex;
        RefreshLabel();
    }

    public void RefreshLabel() {
        // The label turns the unavailable colour when the price exceeds current bank gold, and it
        // only updates when this is called again.
        labelPrice.color = unlockCost > Game.SessionData.BankGold ? colorLabelUnavailable : Color.white;
        labelPrice.text = unlockCost.ToString();
    }
    
    public void OnPointerClick(PointerEventData eventData) {
        Click();
    }

    public void AddOnUnlockCallback(UnityAction action) {
        OnUnlocked.AddListener(action);
    }

    void OnPurchaseConfirm() {
        // Gold is checked again at confirm time rather than trusting the check made in Click; if
        // spending fails, nothing changes.
        if (GameUtil.TryToSpendBankGold(unlockCost)) {
            Game.SessionData.UnlockBankSlot(bankSlotIndex);
            SoundPlayer.PlaySound(SoundPlayer.SoundBank.spendGold, SoundPlayer.ChannelType.ui);
            this.Setup(bankSlotIndex, true, 0);
            OnUnlocked.Invoke();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        
        Select();

    }
    public void OnPointerExit(PointerEventData eventData) {

        Deselect();
        
    }

    public void Select() {
        if (!selected) {
            selected = true;
            background.color = colorBcgHover;
        }
    }

    public void Deselect() {
        if (selected) {
            selected = false;
            background.color = colorBcgNormal;
        }
    }

    public Vector2 GetCursorPosition() => transform.position;
    
    public void Click() {
        if (Game.SessionData.BankGold >= unlockCost) {
            MessageBox.ShowConfirmation("unlocking bank slot", "Do you want to unlock extra bank slot for " + unlockCost + "<sprite index=0>?", OnPurchaseConfirm, null);
        }
        else {
            MessageBox.ShowMessage("Not enough coins", "You don't have enough coins, consider doing more missions at the foreman.");
        }
    }
}
