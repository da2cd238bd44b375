/*
 * Shows one applied effect's icon and its remaining time, blinking the icon on Setup. Once fewer
 * than wearOffWarning seconds remain, the icon's alpha pulses. OnEnable clears the effect, so a
 * reused icon stays idle until Setup is called again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BelowTheStone.EntityEffects;

namespace BelowTheStone.UI
{
    public class PlayerEffectIcon : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI label;

        private readonly float wearOffWarning = 3.0f; // When there is this much time left on the effect, warning fade should start.
        private readonly float warningFadeAmount = 0.6f;  // How much the warning fade is. Closer to zero: more solid.
        /// <summary>
        /// Cycles from 0 to 1 as the input to PingPongValue, and Setup restarts it at 0.5.
        /// </summary>
        private float fadeTimer = 0.5f;

        private AppliedEffect appliedEffect;

        private void OnEnable()
        {
            appliedEffect = null;
        }
        
        public void Setup(AppliedEffect appliedEffect)
        {
            this.appliedEffect = appliedEffect;
            icon.sprite = appliedEffect.EffectType.EffectIcon;
            icon.color = appliedEffect.EffectType.EffectIconColor;
            TransformAnimator.PlayBlinkAnimation(icon.transform, 5.0f, 0.2f);
            fadeTimer = 0.5f;
            GetComponentInChildren<EffectUiTooltip>().SetEffect(appliedEffect);
            UpdateTimer();
        }

        private void Update()
        {
            if (appliedEffect != null)
            {
                UpdateTimer();
                UpdateWarning();
            }
        }

        private void UpdateWarning()
        {
            if (appliedEffect.EffectTimer < wearOffWarning)
            {
                fadeTimer += (Time.deltaTime * 1.0f);
                // Wraps to 0 after passing 1, so one pulse cycle lasts about one second.
                if (fadeTimer > 1.0f)
                    fadeTimer = 0.0f;

                Color c = icon.color;
                // With warningFadeAmount 0.6 the alpha is 0.4 plus 0.6 times the ping-pong value,
                // so a value of 0 gives 0.4 and a value of 1 gives 1.0.
                c.a = (1f - warningFadeAmount) + (TransformAnimator.PingPongValue(fadeTimer) * warningFadeAmount);
                icon.color = c;
            }
        }

        private void UpdateTimer()
        {
            // TimeSpan.Minutes and Seconds are whole components, so 75.8 seconds shows "1m 15s"
            // and 42.9 shows "42s". Hours are dropped, so 3700 seconds shows "1m 40s".
            TimeSpan time = TimeSpan.FromSeconds(appliedEffect.EffectTimer);
            if (time.Minutes == 0)
                label.text = time.Seconds.ToString() + "s";
            else
                label.text = time.Minutes.ToString() + "m " + time.Seconds.ToString() + "s";
        }
    }
}
