/*
 * Maps a slider's whole-number positions onto a list of frame-rate caps: position i stands for
 * fpsValues[i]. The label shows that cap, and each change is sent to the VideoSettings above this
 * object.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BelowTheStone
{
    public class MenuFPSSlider : MonoBehaviour
    {
        [SerializeField]
        public List<int> fpsValues;

        private VideoSettings videoSettings;
        private BelowTheStone_Slider btsSlider;
        private MenuSlider menuSlider;

        private int newFPS;

        private void Awake()
        {
            videoSettings = GetComponentInParent<VideoSettings>();
            menuSlider = GetComponent<MenuSlider>();
            btsSlider = GetComponent<BelowTheStone_Slider>();
            menuSlider.RegisterLabelUpdatingFunction(UpdateLable);
        }

        private void Start()
        {
            // Sets the range to 0 through Count-1; for the values {30, 60, 120}, the max is 2 and
            // position 1 means 60.
            btsSlider.maxValue = fpsValues.Count - 1;
            menuSlider.Slider.onValueChanged.AddListener(HandleUpdateFPSValue);
        }

        private void HandleUpdateFPSValue(float sliderIndex)
        {
            // The float position is truncated to an index, which assumes the slider only takes
            // whole-number steps.
            newFPS = fpsValues[(int)sliderIndex];
            videoSettings.SetFPSLimit(newFPS);
        }

        public int GetFPSSliderIndex()
        {
            return (int)menuSlider.Slider.value;
        }

        private string UpdateLable()
        {
            // Guards positions past the end of the list, for example before Start has set
            // maxValue, by returning an empty label.
            if((int)menuSlider.Slider.value < fpsValues.Count)
            {
                return fpsValues[(int)menuSlider.Slider.value].ToString();
            }
            return "";
        }
    }
}
