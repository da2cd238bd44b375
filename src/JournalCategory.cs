/*
 * Tracks which page spread of one journal category is open and updates that category's visuals.
 * Other code calls NextPage or PreviousPage, then the two refresh methods to relabel the spread,
 * and SetAlpha to fade its canvas groups. The page index is the only state these methods share.
 * The left page shows number index+1 and the right page index+2, so index 0 shows pages 1 and 2
 * with the title visible.
 */
using UnityEngine;
using TMPro;

public class JournalCategory : MonoBehaviour
{
    private int currentPageIndex = 0;

    [SerializeField] private Category category;
    [SerializeField] private CanvasGroup globalCanvasGroup;
    [SerializeField] private CanvasGroup leftCanvasGroup;
    [SerializeField] private CanvasGroup rightCanvasGroup;

    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI pageNumberLeft, pageNumberRight;

    /// <summary>
    /// Flipping forward has no limit here; only flipping back stops, at the first spread.
    /// </summary>
    public bool CanFlipRight => true;
    public bool CanFlipLeft => currentPageIndex > 0;
    public Category CategoryType => category;
    public int CurrentPageIndex => currentPageIndex;

    public void NextPage()
    {
        currentPageIndex++;
    }

    public void PreviousPage()
    {
        // Nothing here keeps the index from going below zero, so CanFlipLeft is the only guard
        // against that.
        currentPageIndex--;
    }

    public void SetAlpha(CanvasGroupSide side, float value)
    {
        switch (side)
        {
            case CanvasGroupSide.global:
                globalCanvasGroup.alpha = value;
                break;
            case CanvasGroupSide.left:
                leftCanvasGroup.alpha = value;
                break;
            case CanvasGroupSide.right:
                rightCanvasGroup.alpha = value;
                break;
            // "all" sets only the left and right groups and leaves the global group's alpha
            // unchanged.
            case CanvasGroupSide.all:
                leftCanvasGroup.alpha = value;
                rightCanvasGroup.alpha = value;
                break;
            default:
                break;
        }
    }

    public void OnLeftPageRefresh()
    {
        if (title)
        {
            // The title is shown only on the first spread, index 0.
            title.gameObject.SetActive(currentPageIndex == 0);
        }

        if (pageNumberLeft)
        {
            // Example: index 2 gives "-3-" on the left page and "-4-" on the right.
            pageNumberLeft.text = "-" + (currentPageIndex + 1) + "-";
        }
    }

    public void OnRightPageRefresh()
    {
        if (pageNumberRight)
        {
            pageNumberRight.text = "-" + (currentPageIndex + 2) + "-";
        }
    }

    public enum CanvasGroupSide { global, left, right, all }
    public enum Category { missions, bestiary }
}
