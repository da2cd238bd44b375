/*
 * Shows a block-selection cursor with an icon child named "Icon". Its static methods let any code
 * position and tint it or hide it. Awake copies this instance's renderers, transform, sprites and
 * UI colours into static fields, so only the most recently awakened instance is used. The frame
 * sprite keeps its own image and is only tinted, while the icon swaps between valid and invalid
 * sprites. Positioning and showing need that Awake to have run.
 */
using UnityEngine;
using BelowTheStone;

public class WallSelector : MonoBehaviour
{
    private static Transform selectorTransform;
    private static SpriteRenderer spriteRend;
    private static SpriteRenderer iconSpriteRenderer;
    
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
        // Needs a child named exactly "Icon" with a SpriteRenderer.
        iconSpriteRenderer = transform.Find("Icon").GetComponent<SpriteRenderer>();
        selectorTransform = transform;
        
        canSelectSprite = validSprite;
        canSelectColor = uiColorSettings.canSelectColor;
        cantSelectSprite = invalidSprite;
        cantSelectColor = uiColorSettings.cantSelectColor;
    }

    public static void HideSelector()
    {
        // Only the frame renderer is checked for null; once Awake has run, both renderers are set
        // together, so both are hidden together.
        if (spriteRend != null)
        {
            spriteRend.enabled = false;
            iconSpriteRenderer.enabled = false;
        }
    }
    
    public static void SetSelectorBlock(BlockPosition blockPos, bool canSelect = true)
    {
        spriteRend.enabled = true;
        iconSpriteRenderer.enabled = true;
        
        // Places the cursor at the block's own Position, converted to a 2D vector.
        selectorTransform.position = (Vector2)blockPos.Position;

        if (canSelect)
        {
            spriteRend.color = canSelectColor;
            iconSpriteRenderer.sprite = canSelectSprite;
            iconSpriteRenderer.color = canSelectColor;
        }
        else
        {
            spriteRend.color = cantSelectColor;

            iconSpriteRenderer.sprite = cantSelectSprite;
            iconSpriteRenderer.color = cantSelectColor;
        }
    }

    public static void SetSelectorBlock(Vector2 worldPos, bool canSelect = true)
    {
        spriteRend.enabled = true;
        iconSpriteRenderer.enabled = true;

        // The world point is turned into a BlockPosition first, so the cursor lands on that
        // block's Position rather than on the raw point.
        BlockPosition blPos = new BlockPosition(worldPos);
        
        selectorTransform.position = (Vector2)blPos.Position;

        if (canSelect)
        {
            // Apart from how the position is obtained, this tinting matches the BlockPosition
            // overload above, so changes to one need the same changes in the other.
            spriteRend.color = canSelectColor;

            iconSpriteRenderer.sprite = canSelectSprite;
            iconSpriteRenderer.color = canSelectColor;
        }
        else
        {
            spriteRend.color = cantSelectColor;

            iconSpriteRenderer.sprite = cantSelectSprite;
            iconSpriteRenderer.color = cantSelectColor;
        }
    }
}
