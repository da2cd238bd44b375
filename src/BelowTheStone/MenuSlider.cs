/*
 * Wraps a Slider with a "label: value" text, a throttled change sound and release events. Each
 * value change refreshes the value text, either from one registered formatter or as the number
 * with two decimals, and Update writes the combined label every frame. Releasing the pointer
 * raises both OnFinalSliderValueChange and OnSliderLastValueChange with the final value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using BelowTheStone.UI;

namespace BelowTheStone
{
    public class MenuSlider : MonoBehaviour, IPointerUpHandler
    {
        [SerializeField] private TextMeshProUGUI sliderLabel;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private SoundEffectGroup sliderValueChangeSound;

        public string labelString;
        public string labelValueString;

        private Slider slider;
        /// <summary>
        /// Only one formatter can be set; RegisterLabelUpdatingFunction logs an error for a second
        /// one and keeps the first.
        /// </summary>
        private System.Func<string> OnUpdateLabelValue;
        public event System.Action<float> OnFinalSliderValueChange;
        public Slider.SliderEvent OnSliderLastValueChange;

        private Coroutine sliderSoundCoroutine;

        public Slider Slider { get { return slider;} }

        private void Awake()
        {
            slider = GetComponent<Slider>();
            slider.onValueChanged.AddListener(OnSliderChanged);
        }

        private void Start()
        {
            UpdateLabelValueString();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnFinalSliderValueChange?.Invoke(slider.value);
            OnSliderLastValueChange?.Invoke(slider.value);
        }

        private void OnSliderChanged(float value)
        {
            UpdateLabelValueString();
            // The coroutine reference stays set for about 1/60 s after a sound, so a fast drag
            // plays at most one sound in each such window.
            if (sliderValueChangeSound && sliderSoundCoroutine == null)
            {
                sliderSoundCoroutine = StartCoroutine(PlaySliderChangeSound());
            }
        }

        /// <summary>
        /// In the editor this shows only the label text, without the value.
        /// </summary>
        private void OnValidate()
        {
            sliderLabel.text = labelString;
        }

        private void Update()
        {
            sliderLabel.text = $"{labelString}: {labelValueString}";
        }

        public void RegisterLabelUpdatingFunction(System.Func<string> func)
        {
            if(OnUpdateLabelValue != null)
            {
                Debug.LogError("Trying to register a special callback, but there is already a function set.");
                return;
            }
            OnUpdateLabelValue = func;
        }

        private void UpdateLabelValueString()
        {
            if (OnUpdateLabelValue != null)
            {
                labelValueString = OnUpdateLabelValue();
                return;
            }

            // With no formatter the value is shown with two decimals, so 0.5 becomes "0.50".
            labelValueString = slider.value.ToString("N2");
        }

        private IEnumerator PlaySliderChangeSound()
        {
            SoundPlayer.PlaySound(sliderValueChangeSound, SoundPlayer.ChannelType.ui);
            // Clearing the reference after the wait lets the next value change start a new sound.
            yield return new WaitForSeconds(1f / 60);
            sliderSoundCoroutine = null;
        }
    }
}
