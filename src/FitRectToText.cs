// Sizes its RectTransform to the preferred size of a text plus padding.
using TMPro;
using UnityEngine;

public class FitRectToText : MonoBehaviour
{
    [SerializeField] private TMP_Text text;
    [SerializeField] private Vector2 padding;

    public void UpdateRect()
    {
        ((RectTransform)transform).sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight) + padding;
    }
}
