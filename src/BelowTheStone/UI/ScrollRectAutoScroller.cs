/*
 * Eases a ScrollRect toward a target position on each frame unless the pointer is over it. While
 * the pointer is over it, the target follows the user's own scrolling, so leaving the rect does
 * not snap it back. ScrollToIndex sets the target, either jumping to it at once or letting Update
 * glide there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelowTheStone.UI {
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectAutoScroller : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float scrollSpeed = 10f;

    private ScrollRect scrollRect;
    /// <summary>
    /// A normalized position of (0, 1) is the top of a vertical scroll, so the rect starts by
    /// easing to the top.
    /// </summary>
    private Vector2    nextScrollPosition = Vector2.up;
    private bool       mouseOver;

    void Awake() {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Update() {
        if (mouseOver) {
            nextScrollPosition = scrollRect.normalizedPosition;
        }
        else {
            scrollRect.normalizedPosition =
                Vector2.Lerp(scrollRect.normalizedPosition, nextScrollPosition, scrollSpeed * Time.unscaledDeltaTime);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        mouseOver = false;
    }

    public void ScrollToIndex(int selectedIndex, int itemCount, bool quickScroll = false) {
        // A negative index, meaning nothing is selected, leaves the target unchanged.
        if (selectedIndex > -1) {
            if (quickScroll) {
                scrollRect.normalizedPosition =
                    new Vector2(0, 1f - selectedIndex / (float) Mathf.Max(1, itemCount - 1));
                nextScrollPosition = scrollRect.normalizedPosition;
            }
            else {
                nextScrollPosition = new Vector2(0, 1 - selectedIndex / (float) Mathf.Max(1, itemCount - 1));
            }
        }
    }
}
}
