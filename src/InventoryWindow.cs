/*
 * Refreshes the gold label from the session's bank gold on every update, and lets the back button
 * be hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;

public class InventoryWindow : Window
{
    public Button buttonBack;
    public TextMeshProUGUI labelGold;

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
    }
}
