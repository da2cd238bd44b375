/*
 * Slides a short HUD message into view: DisplayText sets the text on the most recently awoken
 * instance and restarts a 3-second timer, and Update moves the text's anchored y from -35 to 110
 * along animationCurve while the timer runs, parking it back at -35 afterwards.
 */
using TMPro;
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// A pop-up text displayer in the HUD
    /// A simple thing
    /// </summary>
    public class UI_ShortTextPresenter : MonoBehaviour
    {
        [SerializeField] private AnimationCurve animationCurve;

        InlineTimer animationTimer = new InlineTimer();

        private TMP_Text textRenderer;

        /// <summary>
        /// Set in Awake, so an instance must have woken before DisplayText is called; the last one
        /// to wake receives all messages.
        /// </summary>
        static UI_ShortTextPresenter current;

        void Awake()
        {
            current = this;
            textRenderer = GetComponent<TMP_Text>();
        }

        void Update()
        {
            RectTransform t = transform as RectTransform;

            animationTimer.Update();

            if(animationTimer.Running)
            {
                float pinValue = Mathf.Lerp(-35, 110, animationCurve.Evaluate(animationTimer.NormalizedTime));
                t.anchoredPosition = new Vector2(0, pinValue);
            } else
            {
                t.anchoredPosition = new Vector2(0, -35);
            }
        }
        public static void DisplayText(string text)
        {
            current.textRenderer.text = text;
            current.animationTimer.Restart(3);
        }

        private void Test(string text)
        {
            DisplayText(text);
        }
    }
}
