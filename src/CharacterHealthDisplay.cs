/*
 * Sizes and tints a world-space health bar from the health fraction of the CreatureObject on the
 * root transform, and hides the bar while health is exactly full unless ShowBar is set.
 */
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone;

/// <summary>
/// Runs in edit mode too, which is why the camera hookup in Awake is limited to play mode.
/// </summary>
[ExecuteAlways]
public class CharacterHealthDisplay : MonoBehaviour
{
    public Image hpBarImage;
    public GameObject hpBarRoot;
    public CreatureObject creature;
    
    public Color colorFull;
    public Color colorEmpty;
    
    public bool ShowBar;

    void Awake()
    {
        if (Application.isPlaying)
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
        }

        creature = transform.root.GetComponent<CreatureObject>();
    }

    // Update is called once per frame
    void Update()
    {
        float xMax = hpBarRoot.transform.AsRectTransform().sizeDelta.x;
        
        // Falls back to 1, a full bar, when no creature or Health is found.
        float hpCurrent = creature?.Health?.normalized ?? 1;
        
        hpBarImage.color = Color.Lerp(colorEmpty, colorFull, hpCurrent);

        hpBarRoot.SetActive(hpCurrent < 1 || ShowBar || hpCurrent > 1);
        
        var delta = hpBarImage.rectTransform.sizeDelta;
        // The fill width is that fraction of the root's width: 0.25 health on a 200-unit bar gives
        // 50.
        delta.x = hpCurrent * xMax;
        hpBarImage.rectTransform.sizeDelta = delta;
    }
}
