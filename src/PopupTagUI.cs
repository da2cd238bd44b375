/*
 * On the main menu, cycles a slide-in panel through randomly chosen tags in a hidden, showing,
 * shown, hiding loop. Update waits switchInterval seconds while hidden, then activates a tag and
 * raises showValue from 0 to 1 at showSpeed. It holds the tag for switchInterval seconds, then
 * lowers showValue and deactivates the tag. showValue sets both the horizontal slide, through
 * slideCurve, and the alpha of a fade overlay. The public methods are button targets: one opens a
 * URL, and the others open the pause menu with or without a QR image.
 */
using BelowTheStone;
using UnityEngine;
using UnityEngine.UI;

public class PopupTagUI : MonoBehaviour
{
    public AnimationCurve slideCurve;
    public GameObject[] availableTags;
    public Image fade;
    public float switchInterval = 4f;
    public float showSpeed = 2f;
    public Transform options;

    float timerReveal = 0f;
    float showValue = 0f;
    float timerShown;
    State state;
    GameObject activeTag;
    int activeTagIdx;

    private void Awake()
    {
        // All children of options start hidden, and the first tag is activated only when the first
        // reveal begins.
        activeTagIdx = Random.Range(0, availableTags.Length); 
        foreach (Transform item in options)
        {
            item.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // The cycle uses scaled time and freezes while the game is paused or outside the main
        // menu.
        if (Game.Paused) return;
        if (BelowTheStoneMainLogic.CurrentGameState != GameState.Type.mainMenu) return;

        if (state == State.hidden)
        {
            timerReveal += Time.deltaTime;
            if (timerReveal > switchInterval)
            {
                state = State.showing;
                timerReveal = 0;
                showValue = 0;
                ChangeTag();
            }
        }
        else if (state == State.shown)
        {
            timerShown += Time.deltaTime;
            if (timerShown > switchInterval)
            {
                state = State.hiding;
                timerShown = 0;
            }
        }

        if (state == State.showing || state == State.hiding)
        {
            if (state == State.showing)
            {
                showValue += Time.deltaTime * showSpeed;
            }
            if (state == State.hiding)
            {
                showValue -= Time.deltaTime * showSpeed;
            }

            //lock and apply
            if (showValue < 0)
            {
                showValue = 0;
                state = State.hidden;
                activeTag.SetActive(false);
            }
            else if (showValue > 1)
            {
                showValue = 1;
                state = State.shown;
            }

            RectTransform tr = this.transform as RectTransform;
            var amount = slideCurve.Evaluate(showValue);
            Vector3 pos = tr.anchoredPosition3D;
            // x goes from −128 at amount 0 to −128 plus half the panel width at 1; for example, a
            // width of 300 gives 22.
            pos.x = -128f + (amount * tr.sizeDelta.x * .5f);
            tr.anchoredPosition3D = pos;

            var ccolor = fade.color;
            // The overlay is at most half opaque.
            ccolor.a = showValue * .5f;
            fade.color = ccolor;
        }
    }

    void ChangeTag()
    {
        activeTagIdx++;
        if (activeTagIdx > availableTags.Length - 1)
        {
            activeTagIdx = 0;
        }
        // The final index is random, so the same tag can come up twice in a row.
        activeTagIdx = Random.Range(0, availableTags.Length);
        // The previous tag is hidden first, so only one tag is active at a time.
        if (activeTag) activeTag.gameObject.SetActive(false);
        activeTag = availableTags[activeTagIdx];
        activeTag.SetActive(true);
        // Resetting here gives the new tag a full interval once it is shown.
        timerShown = 0;
    }

    public void OpenBrowser(string url)
    {
        Application.OpenURL(url);
    }

    public void DisplayQRCodeInPauseMenu(Sprite qrCodeSprite)
    {
        PauseMenuCanvas.Instance.QR_CodeImage.sprite = qrCodeSprite;
        // Full alpha makes the QR sprite visible; the newsletter path sets alpha to 0 to hide the
        // image.
        PauseMenuCanvas.Instance.QR_CodeImage.color = new Color(1, 1, 1, 1);
        PauseMenuCanvas.Show(true);
    }

    public void OnNewsletterClick()
    {
        PauseMenuCanvas.Instance.QR_CodeImage.sprite = null;
        PauseMenuCanvas.Instance.QR_CodeImage.color = new Color(1, 1, 1, 0);
        PauseMenuCanvas.Show(true);
    }

    private enum State { hidden, showing, shown, hiding }
}
