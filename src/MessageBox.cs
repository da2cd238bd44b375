/*
 * Shows one shared dialog, either a one-button notification or a Yes/No confirmation, and pauses
 * the game while it is up. Initialize stores the scene's instance in a static field, and every
 * static call goes through it, so none of them may run before Initialize. Each show method
 * rewrites the texts, replaces the button listeners with the caller's callback followed by
 * HideDelegate, and then shows the window and the dimmed background. Closing by click, by the
 * Confirm or Cancel input, or by CloseMessageBox runs those listeners, which hide the window and
 * unpause the game unless the caller asked otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using BelowTheStone;

public class MessageBox : Window
{
    private enum MessageType
    {
        undefined = -1, notification = 0, confirmation = 1
    }

    private static MessageBox instance;
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelMessage;
    public TextMeshProUGUI labelButtonPositive;
    public TextMeshProUGUI labelButtonNegative;
    public Button buttonOk;
    public Button buttonYes;
    public Button buttonNo;

    /// <summary>
    /// Set by each show call. When false, the game stays paused after the box closes.
    /// </summary>
    private bool unpauseOnClose = true;
    private MessageType type = MessageType.undefined;

    public void Initialize()
    {
        instance = this;
    }

    public static void ShowMessage(string title, string message, UnityAction onClose = null, bool unpauseWhenClosing = true)
    {
        instance.labelTitle.text = title;
        instance.labelMessage.text = message;

        instance.labelButtonNegative.transform.parent.gameObject.SetActive(false);
        instance.labelButtonPositive.transform.parent.gameObject.SetActive(true);

        instance.labelButtonPositive.text = "Ok";

        instance.unpauseOnClose = unpauseWhenClosing;

        // Listeners left from an earlier message are dropped first. The caller's callback is added
        // before HideDelegate, so it runs before the window hides.
        instance.buttonOk.onClick.RemoveAllListeners();
        if (onClose != null)
        {
            instance.buttonOk.onClick.AddListener(onClose);
        }

        instance.buttonOk.onClick.AddListener(HideDelegate);

        Game.Pause(true);

        instance.Show(true);
        instance.dimmedBackground.gameObject.SetActive(true);

        instance.type = MessageType.notification;
        instance.SetMessageType(MessageType.notification);
    }

    public static void ShowConfirmation(string title, string message, UnityAction onConfirm, UnityAction onDecline = null, bool unpauseWhenClosing = true)
    {
        instance.labelTitle.text = title;
        instance.labelMessage.text = message;

        instance.labelButtonNegative.transform.parent.gameObject.SetActive(true);
        instance.labelButtonPositive.transform.parent.gameObject.SetActive(true);

        instance.unpauseOnClose = unpauseWhenClosing;

        instance.labelButtonPositive.text = "Yes";
        instance.labelButtonNegative.text = "No";


        // The Yes and No buttons are cleared separately, and each gets its own callback followed
        // by HideDelegate.
        instance.buttonYes.onClick.RemoveAllListeners();
        if (onConfirm != null)
        {
            instance.buttonYes.onClick.AddListener(onConfirm);
        }

        instance.buttonNo.onClick.RemoveAllListeners();
        if (onDecline != null)
        {
            instance.buttonNo.onClick.AddListener(onDecline);
        }

        instance.buttonYes.onClick.AddListener(HideDelegate);
        instance.buttonNo.onClick.AddListener(HideDelegate);

        Game.Pause(true);

        instance.Show(false);
        instance.dimmedBackground.gameObject.SetActive(true);

        instance.SetMessageType(MessageType.confirmation);
    }

    private void SetMessageType(MessageType messageType)
    {
        this.type = messageType;

        instance.buttonYes.gameObject.SetActive(messageType == MessageType.confirmation);
        instance.buttonNo.gameObject.SetActive(messageType == MessageType.confirmation);

        instance.buttonOk.gameObject.SetActive(messageType == MessageType.notification);
    }

    protected override void OnUpdate()
    {
        if (IsShown())
        {
            if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame())
            {
                if (type == MessageType.notification)
                {
                    instance.buttonOk.onClick.Invoke();
                }
                else if (type == MessageType.confirmation)
                {
                    instance.buttonYes.onClick.Invoke();
                }
            }
            // Cancel invokes the No button's listeners for a confirmation and the Ok button's for a notification.
            if (BelowTheStoneMainLogic.UIActions.Cancel.WasPerformedThisFrame())
            {
                if (type == MessageType.confirmation)
                {
                    instance.buttonNo.onClick.Invoke();
                }
                else if (type == MessageType.notification)
                {
                    instance.buttonOk.onClick.Invoke();
                }
            }
        }
    }

    public static bool IsShown()
    {
        // Reads ShownFull from the stored instance and throws if Initialize has not run.
        return instance.ShownFull;
    }

    private static void HideDelegate()
    {
        if(instance.unpauseOnClose)
        {
            Game.Pause(false);
        }
        
        instance.Hide(true);
    }

    public static void CloseMessageBox()
    {
        if(instance.type == MessageType.confirmation)
        {
            // Unity's object test skips a button that is unassigned or destroyed.
            if (instance.buttonNo)
            {
                instance.buttonNo.onClick.Invoke();
            }
        }
        else if(instance.type == MessageType.notification)
        {
            if (instance.buttonOk)
            {
                instance.buttonOk.onClick.Invoke();
            }
        }

        // Unpausing and hiding happen again here. The dimmed background is also switched off,
        // which HideDelegate does not do.
        if(instance.unpauseOnClose)
        {
            Game.Pause(false);
        }
        instance.dimmedBackground.gameObject.SetActive(false);
        instance.Hide(true);
    }
}
