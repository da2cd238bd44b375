/*
 * Shows and hides a tooltip object and fills its item name and description labels.
 */
using UnityEngine;
using TMPro;

public class CursorTooltipController : MonoBehaviour
{
    [SerializeField]
    private GameObject tooltipObject;
    [SerializeField]
    private TextMeshProUGUI labelItemName;
    [SerializeField]
    private TextMeshProUGUI labelItemDescription;

    private FitRectToText tooltipRectFitter;

    private void Awake()
    {
        // Searches inactive children too, so the fitter is found while the tooltip is hidden.
        tooltipRectFitter = GetComponentInChildren<FitRectToText>(true);
    }

    public void ShowTooltip(bool show)
    {
        tooltipObject.SetActive(show);
    }

    public void SetTooltip(string name, string description)
    {
        labelItemName.text = name;
        labelItemDescription.text = description;

        // Runs after the texts change, so the fitter works from the new text.
        tooltipRectFitter.UpdateRect();
    }
}
