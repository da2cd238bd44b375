/*
 * Shows a dialog one entry at a time in a typewriter style, fading characters in by changing the
 * alpha of their mesh vertices. ShowDialog resets the state and shows the window. OnShown then
 * prints the first entry, and OnShowAnimationEnd sets active so OnUpdate starts revealing text and
 * reading the continue action. Each continue press either finishes the current line or, if it is
 * already complete, moves to the next entry; after the last entry the window hides and may spawn
 * an item at the speaker. Close listeners and per-entry background listeners each run once and are
 * then dropped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;
using BelowTheStone.UI;
using System.Collections.Generic;

public class DialogWindow : Window
{
    [Header("Dialog Window")]
    [SerializeField] private TextMeshProUGUI labelSpeaker;
    [SerializeField] private TextMeshProUGUI labelText;
    [SerializeField] private RectTransform continueArrow;
    [SerializeField] private Image speakerImage;
    [SerializeField] private SoundEffectGroup soundTextDisplay;
    /// <summary>
    /// Seconds between characters. At the default 0.025, a 40-character line takes about one
    /// second, and longer at low frame rates, since at most one character appears per frame and the
    /// timer resets to zero.
    /// </summary>
    [SerializeField] private float characterAppearInterval = 0.025f;
    [SerializeField] private CutoutUIController dimmedAnimatedBG;

    private DialogData activeDialog;
    private Transform speakerTargetTransform;

    /// <summary>
    /// Index of the entry on screen; it stays -1 until the first PrintText moves it to 0.
    /// </summary>
    private int dialogIndex;
    /// <summary>
    /// True once every character of the line is shown; the next continue press then advances.
    /// </summary>
    private bool waitingNextLine;
    private int characterIndex;
    private TMP_TextInfo textInfo;
    private float dialogTimer;

    private UnityEngine.Events.UnityEvent OnClose = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent OnDialogIndex = new UnityEngine.Events.UnityEvent();

    /// <summary>
    /// Set by SetDialogDimAnimationObjects and indexed by entry number.
    /// </summary>
    List<GameObject> dimmedBGAnimObjectRef;

    private float continueTimer;
    bool active = false;

    private void Start()
    {
        ShowContinueButton(false);
        dimmedBGAnimObjectRef = new List<GameObject>();
    }

    protected override void OnUpdate()
    {
        // active stays false until the show animation ends, so neither input nor text reveal runs
        // during it.
        if (!Visible) return;

        if (active)
        {
            // On a frame where the continue action fires, that press is handled instead of
            // revealing a character.
            if (BelowTheStoneMainLogic.UIActions.DialogContinue.triggered)
            {
                FinishLine();
            }
            else
            {
                UpdateDisplaying();

                if (waitingNextLine)
                {
                    continueTimer += Time.deltaTime;

                    // Toggles the arrow every 0.3 s, so it blinks with a 0.6 s period while
                    // waiting.
                    if (continueTimer >= 0.3f)
                    {
                        continueTimer = 0;
                        continueArrow.gameObject.SetActive(!continueArrow.gameObject.activeSelf);
                    }
                }
            }
        }
    }

    public void ShowDialog(DialogData dialog, Transform speakerTransform)
    {
        gameObject.SetActive(true);

        activeDialog = dialog;
        // Starts at -1 so the PrintText call in OnShown lands on entry 0.
        dialogIndex = -1;
        characterIndex = 0;
        dialogTimer = 0f;
        waitingNextLine = false;
        continueTimer = 0f;
        active = false;
        speakerTargetTransform = speakerTransform;

        labelSpeaker.text = activeDialog.GetDefaultSpeakerName();
        // Loads entry 0 with zero alpha so no text shows before OnShown prints it again with
        // per-character hiding.
        labelText.SetText(activeDialog.GetMessage(0));
        labelText.color = new Color(labelText.color.r, labelText.color.g, labelText.color.b, 0f);
        labelText.ForceMeshUpdate();

        ShowContinueButton(false);

        Show();
    }

    private void UpdateDisplaying()
    {
        if (activeDialog == null) return;
        if (waitingNextLine) return;

        // A line with no characters counts as finished right away.
        if (characterIndex >= textInfo.characterCount)
        {
            waitingNextLine = true;
            ShowContinueButton(true);
            return;
        }

        dialogTimer += Time.deltaTime;

        if (dialogTimer > characterAppearInterval)
        {
            dialogTimer = 0f;
            int currentIndex = characterIndex;
            characterIndex++;

            // Plays sound on even indices only, so there are half as many blips as characters;
            // spaces count too.
            if (currentIndex % 2 == 0)
                SoundPlayer.PlaySound(soundTextDisplay, SoundPlayer.ChannelType.ui);

            // Invisible characters such as spaces still use up one interval but have no quad to
            // change.
            if (!textInfo.characterInfo[currentIndex].isVisible) return;

            textInfo = labelText.textInfo;
            // Each visible character is a quad of four vertices starting at vertexIndex; setting
            // their alpha to 255 and pushing only colors avoids a full mesh rebuild.
            Color32[] vertexColors = textInfo.meshInfo[0].colors32;
            int vertexIndex = textInfo.characterInfo[currentIndex].vertexIndex;

            vertexColors[vertexIndex + 0].a = 255;
            vertexColors[vertexIndex + 1].a = 255;
            vertexColors[vertexIndex + 2].a = 255;
            vertexColors[vertexIndex + 3].a = 255;

            labelText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
        }
    }

    private void PrintText()
    {
        ShowContinueButton(false);

        characterIndex = 0;
        // Must run before the message is read; after the last entry, NextLine hides the window
        // instead of calling this.
        dialogIndex += 1;

        string text = activeDialog.GetMessage(dialogIndex);

        // Queues the background actions for this entry, runs them now and clears them, so they
        // fire once per entry.
        if (dimmedBGAnimObjectRef != null)
        {
            AddOnDialogDimmedBGAnimation(dialogIndex);
            OnDialogIndex.Invoke();
            OnDialogIndex.RemoveAllListeners();
        }

        labelText.SetText(text);
        labelSpeaker.SetText(activeDialog.GetSpeakerName(dialogIndex));

        // Generates layout for the new text so the character and vertex data match it before
        // hiding.
        textInfo = labelText.GetTextInfo(text);

        speakerImage.sprite = activeDialog.GetPortrait(dialogIndex);

        //Hide all
        Color32[] vertexColors = textInfo.meshInfo[0].colors32;

        // Starts every visible character at zero alpha; UpdateDisplaying then raises them one by
        // one.
        for (int i = 0; i < textInfo.characterCount; i++)
        {
            if (!textInfo.characterInfo[i].isVisible) continue;

            int vertexIndex = textInfo.characterInfo[i].vertexIndex;

            vertexColors[vertexIndex + 0].a = 0;
            vertexColors[vertexIndex + 1].a = 0;
            vertexColors[vertexIndex + 2].a = 0;
            vertexColors[vertexIndex + 3].a = 0;
        }

        labelText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
        labelText.ForceMeshUpdate();
    }

    public void FinishLine()
    {
        // Second press: the line is complete, so move to the next entry.
        if (waitingNextLine)
        {
            waitingNextLine = false;
            NextLine();
        }
        else
        {
            // First press while typing: show the rest of the line at once and start waiting.
            textInfo = labelText.textInfo;
            Color32[] vertexColors = textInfo.meshInfo[0].colors32;

            for (int i = 0; i < textInfo.characterCount; i++)
            {
                if (!textInfo.characterInfo[i].isVisible) continue;

                int vertexIndex = textInfo.characterInfo[i].vertexIndex;

                vertexColors[vertexIndex + 0].a = 255;
                vertexColors[vertexIndex + 1].a = 255;
                vertexColors[vertexIndex + 2].a = 255;
                vertexColors[vertexIndex + 3].a = 255;
            }

            labelText.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
            waitingNextLine = true;
            ShowContinueButton(true);
        }
    }

    private void NextLine()
    {
        // entries.Length - 1 is the last index; with 3 entries, indices 0 and 1 advance and index
        // 2 ends the dialog.
        if (dialogIndex < activeDialog.entries.Length - 1)
        {
            SoundPlayer.PlaySound(activeDialog.progressDialogSound);
            PrintText();
        }
        else
        {
            // The item field doubles as the condition: if set, one of that item spawns at the
            // speaker, shifted by dropItemOffset.
            if (activeDialog.dropItemAfterConversation)
            {
                GameUtil.SpawnItem(speakerTargetTransform.position + (Vector3)activeDialog.dropItemOffset, activeDialog.dropItemAfterConversation, 1);
            }

            Hide(true);
        }
    }

    public void SetDialogDimAnimationObjects(List<GameObject> objList)
    {
        dimmedBGAnimObjectRef = objList;
    }

    public void AddOnDialogDimmedBGAnimation(int index)
    {
        // Without a background controller, no listeners are queued.
        if (dimmedAnimatedBG == null) return;

        // Uses this entry's object when the list reaches index and the slot isn't null; otherwise
        // it calls StartAnimation(false).
        if (dimmedBGAnimObjectRef.Count > index && dimmedBGAnimObjectRef[index] != null)
        {
            // index is captured per call, and PrintText removes these listeners right after
            // invoking them.
            OnDialogIndex.AddListener(() =>
            {
                dimmedAnimatedBG.SetGameObjectReference(dimmedBGAnimObjectRef[index]);
            });

            OnDialogIndex.AddListener(() =>
            {
                dimmedAnimatedBG.StartAnimation();
            });
        }
        else
        {
            OnDialogIndex.AddListener(() =>
            {
                dimmedAnimatedBG.StartAnimation(false);
            });
        }
    }

    public void AddOnCloseEvent(UnityEngine.Events.UnityAction eventAction)
    {
        OnClose.AddListener(eventAction);
    }

    private void ShowContinueButton(bool show)
    {
        continueArrow.gameObject.SetActive(show);
    }

    protected override void OnShown()
    {
        SoundPlayer.PlaySound(activeDialog.progressDialogSound);
        PrintText();
    }

    protected override void OnStartHiding()
    {
        // Swaps in a fresh event before invoking, so each listener runs once, and any listener
        // that registers a new close action adds it for the next close.
        var onClose = OnClose;
        OnClose = new UnityEngine.Events.UnityEvent();
        onClose.Invoke();
    }

    /// <summary>
    /// These two methods set active, which OnUpdate checks before handling input or revealing text.
    /// </summary>
    public void OnHideAnimationEnd()
    {
        active = false;
    }

    public void OnShowAnimationEnd()
    {
        active = true;
    }
}
