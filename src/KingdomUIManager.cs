/*
 * Keeps one UI open at a time in the kingdom scene: either a Window or a plain GameObject root
 * shown over a backdrop. Opening a UI disables player input and hides the master icons. CloseUI
 * undoes both, clears UI input navigation, and also runs when the dismiss action fires while a
 * Window is open. The static current reference, set in Awake, lets other code read UiOpen.
 */
using BelowTheStone;
using BelowTheStone.UI;
using UnityEngine;

public class KingdomUIManager : MonoBehaviour
{
    public GameObject backdrop;

    private bool uiOpen = false;
    private GameObject currentUI = null;
    private Window currentWindow = null;
    public static KingdomUIManager current;

    /// <summary>
    /// Returns false until a manager has run Awake.
    /// </summary>
    public static bool UiOpen
    {
        get
        {
            if (current != null)
                return current.uiOpen;
            else return false;
        }

        private set { }
    }

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        MasterUI.ShowHealthbar(false);
    }

    void Update()
    {
        // Only Window-based UIs close on dismiss; GameObject roots close only through an explicit
        // CloseUI.
        if (currentWindow && BelowTheStoneMainLogic.UIActions.Dismiss.triggered) CloseUI();
    }

    public void ShowUI(Window window)
    {
        // The existing window is closed first, so its Hide and the input restore run before the
        // new window takes over.
        if (currentWindow) CloseUI();

        uiOpen = true;
        currentWindow = window;
        currentWindow.Show(true);

        BelowTheStoneMainLogic.PlayerActions.Disable();
        MasterUI.ShowMasterIcons(false);
    }

    public void ShowUI(GameObject UIRoot)
    {
        // This checks uiOpen, so an open window or an open root is closed first.
        if (uiOpen) CloseUI();
        Game.IsInUIMenu = true;
        currentUI = UIRoot;
        uiOpen = true;
        backdrop.SetActive(true);
        currentUI.SetActive(true);
        BelowTheStoneMainLogic.PlayerActions.Disable();
        MasterUI.ShowMasterIcons(false);
    }

    public void CloseUI()
    {

        // Both branches can run, so an open window and an open root are both closed by one call.
        if (currentWindow)
        {
            currentWindow.Hide(true);
            currentWindow = null;
            uiOpen = false;
        }

        if (currentUI)
        {
            uiOpen = false;
            backdrop.SetActive(false);
            currentUI.SetActive(false);
            currentUI = null;
            Game.IsInUIMenu = false;
        }

        Singleton<UIInputManager>.Current.Clear();

        BelowTheStoneMainLogic.PlayerActions.Enable();
        MasterUI.ShowMasterIcons(true);
    }
}
