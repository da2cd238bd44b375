/*
 * Shows a placement cursor snapped to the world grid. Its static methods let any code move, tint
 * or hide it without a reference. Awake copies this instance's renderer, transform, sprites and
 * colours into static fields. Only the most recently awakened instance is driven, and the show
 * calls need that Awake to have run.
 */
using BelowTheStone;
using UnityEngine;

public class PlaceableSelector : MonoBehaviour
{
    private static Transform selectorTransform;
    private static SpriteRenderer spriteRend;
    private static Sprite canSelectSprite;
    private static Color canSelectColor;
    private static Sprite cantSelectSprite;
    private static Color cantSelectColor;
    
    [SerializeField] private UIColorSettings uiColorSettings;
    [SerializeField] private Sprite validSprite;
    [SerializeField] private Sprite invalidSprite;

    void Awake()
    {
        spriteRend = GetComponent<SpriteRenderer>();
        selectorTransform = transform;
        
        canSelectSprite = validSprite;
        canSelectColor = uiColorSettings.canSelectColor;
        cantSelectSprite = invalidSprite;
        cantSelectColor = uiColorSettings.cantSelectColor;
    }

    public static void HideSelector()
    {
        // The null check lets HideSelector be called safely before any instance has run Awake.
        if (spriteRend != null)
            spriteRend.enabled = false;
    }

    /// <summary>
    /// Uses the shared valid and invalid sprites, and pairs each one with its matching colour.
    /// </summary>
    public static void UseSelector(Vector2 worldPos, bool canPlace = true)
    {
        SetSnappedPosition(worldPos);

        spriteRend.enabled = true;

        if (canPlace)
        {
            spriteRend.sprite = canSelectSprite;
            spriteRend.color = canSelectColor;
        }
        else
        {
            spriteRend.sprite = cantSelectSprite;
            spriteRend.color = cantSelectColor;
        }
    }

    /// <summary>
    /// Shows a caller-supplied sprite, for example a preview of the item, and only tints it valid
    /// or invalid.
    /// </summary>
    public static void UseSelector(Vector2 worldPos, Sprite sprite, bool canPlace = true)
    {
        SetSnappedPosition(worldPos);
        
        spriteRend.enabled = true;
        spriteRend.sprite = sprite;

        if (canPlace)
            spriteRend.color = canSelectColor;
        else
            spriteRend.color = cantSelectColor;
    }

    private static void SetSnappedPosition(Vector2 worldPos)
    {
        // Both show methods go through here, so the cursor always sits on a grid-snapped position
        // rather than the raw point.
        selectorTransform.transform.position = MathUtil.SnapToWorldGrid(worldPos);
    }
}
