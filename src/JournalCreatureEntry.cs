/*
 * Fills one bestiary row from a creature's saved kill count and its type data, and lights up to
 * three rank stars. Star i is lit once kills reach the requirement that GetRankKillRequirements(i)
 * returns, so the rank array needs at least three images.
 */
using BelowTheStone;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JournalCreatureEntry : MonoBehaviour
{
    /// <summary>
    /// Unlit stars are drawn as half-transparent black.
    /// </summary>
    static private Color starHidden = new Color(0F, 0F, 0F, 0.5F);

    [SerializeField] private TextMeshProUGUI labelName;
    [SerializeField] private TextMeshProUGUI labelDescription;
    [SerializeField] private Image previewIcon;
    [SerializeField] private Image[] rank;
    [SerializeField] private TextMeshProUGUI labelKillCount;
    [SerializeField] private GameObject glow;

    public void Setup(SaveData.CreatureData data, CreatureEntityType info)
    {
        if (data != null) labelKillCount.text = data.kills.ToString();

        if (info != null)
        {
            previewIcon.sprite = info.JournalSprite;
            labelDescription.text = info.JournalDescription;
            labelName.text = info.DisplayName;
        }

        for (int i = 0; i <= 2; i++)
        {
            // Example: with requirements 5, 20 and 50 and 25 kills, stars 0 and 1 turn white and
            // star 2 stays dimmed.
            SetStar(i, data.kills >= info.GetRankKillRequirements(i));
        }

    }

    private void SetStar(int index, bool shown)
    {
        rank[index].color = (shown) ? Color.white : starHidden;
    }

    public void ShowGlow(bool show)
    {
        glow.SetActive(show);
    }
}
