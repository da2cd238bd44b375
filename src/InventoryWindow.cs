/*
 * Refreshes the gold label from the session's bank gold on every update, and lets the back button
 * be hidden. Binds the bag's UI slots, in the order they stand, to the player's main inventory
 * slots and keeps their display current.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;

public class InventoryWindow : Window
{
    public Button buttonBack;
    public TextMeshProUGUI labelGold;

    private List<InventoryUISlot> inventorySlots = new List<InventoryUISlot>();

    private void Start()
    {
        foreach (Transform child in transform.Find("Slots - Inventory"))
        {
            var uiSlot = child.GetComponent<InventoryUISlot>();
            if (uiSlot != null)
            {
                uiSlot.CurrentSlot = Game.SessionData.PlayerInventory.GetMainSlot(inventorySlots.Count);
                inventorySlots.Add(uiSlot);
            }
        }
    }

    public void ShowBackButton(bool show)
    {
        buttonBack.gameObject.SetActive(show);
    }

    public void OnHideButtonClick()
    { 
        BelowTheStone.MasterUI.ShowInventory(false);
       
        // Leaving organization mode also clears the UI input manager and turns player actions back
        // on.
        if(MasterUI.IsInventoryOrganizationMode)
        {
            MasterUI.IsInventoryOrganizationMode = false;
            Singleton<BelowTheStone.UI.UIInputManager>.Current.Clear();
            BelowTheStoneMainLogic.PlayerActions.Enable();
        }
    }

    protected override void OnUpdate()
    {
        labelGold.text = Game.SessionData.BankGold.ToString();
        foreach (var uiSlot in inventorySlots)
        {
            uiSlot.UpdateItemDisplay();
        }
    }
}
