/*
 * Holds an integer choice from 0 to maxValue, shows it one higher in a TextMeshPro label, and
 * steps it with horizontal navigation input while selected. Select and Deselect set the selected
 * flag and recolor the child image named "Value Field". Next and Back send every change through
 * SetValue, which wraps or clamps the value, fires OnValueChanged and refreshes the label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using BelowTheStone.UI;

public class ValueSelector : MonoBehaviour, IUIInputNavigable
{
    [SerializeField]
    private TextMeshProUGUI labelValue;
    [SerializeField]
    private int maxValue = 10;
    [SerializeField]
    private bool circular = true;
    [SerializeField]
    private UnityEvent OnValueChanged;

    private int value = 0;
    public int Value => value;

    private bool selected = false;

    private Image valueFieldImage;

    public Color defaultColor;
    public Color selectedColor;

    private void Start()
    {
        // Makes the label show "1" on start, and OnValueChanged stays silent while the stored
        // value is still 0.
        SetValue(0);
    }

    private void Update()
    {
        if(selected)
        {
            if (BelowTheStoneMainLogic.UIActions.Navigate.WasPerformedThisFrame())
            {
                Vector2 navigateVal = BelowTheStoneMainLogic.UIActions.Navigate.ReadValue<Vector2>().normalized;

                // The vector is normalized, so a diagonal push still steps by one, and a purely
                // vertical push changes nothing.
                if (navigateVal.x > 0)
                {
                    Next();
                }
                if (navigateVal.x < 0)
                {
                    Back();
                }
            }
        }
    }

    public void Select()
    {
        selected = true;
        GetValueFieldImage().color = selectedColor;
    }

    public void Deselect()
    {
        selected = false;
        GetValueFieldImage().color = defaultColor;
    }

    private Image GetValueFieldImage()
    {
        if(valueFieldImage == null)
        {
            valueFieldImage = this.transform.Find("Value Field").GetComponent<Image>();
        }

        return valueFieldImage;
    }

    public void SetMaxValue(int newMaxValue)
    {
        maxValue = newMaxValue;
    }

    public void SetValue(int newValue)
    {
        if(circular)
        {
            // With circular on and maxValue 10, Next from 10 asks for 11 and wraps to 0, and Back
            // from 0 wraps to 10. With it off, the clamp below holds the ends.
            if(newValue > maxValue)
            {
                newValue = 0;
            } else if(newValue < 0)
            {
                newValue = maxValue;
            }
        }

        int oldValue = value;

        value = Mathf.Clamp(newValue, 0, maxValue);


        // Compares against the stored value after wrapping and clamping.
        if (oldValue != value)
        {
            OnValueChanged.Invoke();
        }

        labelValue.text = (value+1).ToString();
    }


    public void Next()
    {
        SetValue(value + 1);
    }

    public void Back()
    {
        SetValue(value - 1);
    }
}
