/*
 * Panel that slides in and out horizontally and moves a drill marker vertically to show progress,
 * next to a minutes:seconds label. Show and Hide only set the target state; Update does the
 * sliding and the optional progress easing, and places the drill every frame.
 */
using TMPro;
using UnityEngine;

namespace BelowTheStone
{
    public class DrillTimerUI : MonoBehaviour
    {
        enum State
        {
            off,
            shown,
        }

        [SerializeField]
        RectTransform rectTransform;

        [SerializeField]
        RectTransform drill;

        [Range(0f, 1f)]
        [SerializeField] 
        float progress;

        [SerializeField]
        RangeFloat drillStartEndPosition;

        [SerializeField]
        TextMeshProUGUI labelTimer;

        [SerializeField]
        float showSpeed = 20;

        State state;

        float oldProgress;
        float targetProgress;
        float progressSmoothing;

        bool smoothProgress;

        /// <summary>
        /// Starts parked at x = -50 and inactive, so the first Show slides in from there.
        /// </summary>
        void Start()
        {
            SetHorizontalPosition(-50f);
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (smoothProgress && progressSmoothing < 1f)
            { 
                // Easing lasts 0.2 seconds, since the blend factor gains 5 per second and is
                // clamped at 1.
                progressSmoothing = Mathf.Clamp(progressSmoothing + Time.deltaTime * 5f, 0f, 1f);
                progress = Mathf.Lerp(oldProgress, targetProgress, progressSmoothing);
            }

            var rect = rectTransform.anchoredPosition;

            if (state == State.shown && rect.x < 0f) 
            {
                // At the default speed of 20 units per second, the slide from -50 to 0 takes 2.5
                // seconds.
                rect.x += Time.deltaTime * showSpeed;

                if (rect.x >= 0f)
                    rect.x = 0f;

                rectTransform.anchoredPosition = rect;
            } 
            else if (state == State.off && rect.x > -50f)
            {
                rect.x -= Time.deltaTime * showSpeed;
                rectTransform.anchoredPosition = rect;
            }

            // Progress 0 puts the drill at min; for example min -100, Diff 200 and progress 0.25
            // give y = -50.
            SetDrillPosition(drillStartEndPosition.min + drillStartEndPosition.Diff * progress);
        }

        void SetHorizontalPosition(float value) 
        {
            var rect = rectTransform.anchoredPosition;
            rect.x = value;
            rectTransform.anchoredPosition = rect;
        }

        void SetDrillPosition(float value)
        {
            var rect = drill.anchoredPosition;
            rect.y = value;
            drill.anchoredPosition = rect;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            state =  State.shown;
        }

        public void Hide() 
        {
            state =  State.off;
        }

        public void SetProgress(float value, bool animated = false) 
        {
            // Capturing the current value lets a new animated target start from where the drill is
            // shown, even in mid-easing.
            oldProgress = progress;
            targetProgress = value;

            if (!animated)
                progress = value;

            progressSmoothing = 0f;
            smoothProgress = animated;
        }

        public void SetTime(int seconds) 
        {
            // For example 125 seconds shows "02:05"; minutes above 99 print with more digits.
            int minutes = seconds / 60;
            int sec = seconds % 60;
            labelTimer.text = minutes.ToString("00") + ":" + sec.ToString("00"); 
        }
    }
}
