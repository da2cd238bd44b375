/*
 * Resizes this rect every frame, in edit mode too, to the largest right edge and deepest bottom
 * offset among its direct children. For example, children at right 120 and 80 and bottom -40 and
 * -150 give a size of 120 by 150.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteAlways]
public class FitUIContent : UIBehaviour
{
    private void Update()
    {
        RectTransform myRectTransform = (RectTransform)transform;
        
        float right = 0;
        float bottom = 0;

        foreach(RectTransform child in myRectTransform)
        {
            right = Mathf.Max(right, child.offsetMax.x);
            bottom = Mathf.Max(bottom, Mathf.Abs(child.offsetMin.y));
        }

        myRectTransform.sizeDelta = new Vector2(right, bottom);
    }
}
