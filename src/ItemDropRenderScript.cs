/*
 * Animates an item lying in the world. The sprite pops from 30% scale to full size, hops, and
 * falls back to a fixed floor height. While the sprite rests at that height, the Rigidbody's drag
 * is raised by floorFriction. UpdateItemVisuals names the object after the item and puts the
 * item's inventory sprite on both the main and shadow renderers.
 */
using BelowTheStone;
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.Rendering;

public class ItemDropRenderScript : MonoBehaviour
{
    [SerializeField] SpriteRenderer mainSprite;
    [SerializeField] SpriteRenderer shadowSprite;
    [SerializeField] float shadowSquish = 0.6f;

    float popAnimation = 0.3f;
    float dropSpeed;
    float dropAnimation = 1;
    float height;
    [SerializeField] float floorHeight = 0.125f;
    float airFriction;
    [SerializeField] float floorFriction;
    Rigidbody2D rb;

    private void Awake()
    {
        dropAnimation = Random.Range(0.4f, 0.6f);
        // dropSpeed starts between -0.5 and 0, so dropAnimation grows for the first frames, which
        // gives a small upward hop before the fall.
        dropSpeed = Random.Range(0, -0.5f);
        rb = GetComponent<Rigidbody2D>();
        // The Rigidbody's drag is saved here as the airborne base that Update restores every
        // frame.
        airFriction = rb.drag;

        Vector3 currentPos = mainSprite.transform.localPosition;
        mainSprite.transform.localPosition = new Vector3(currentPos.x, floorHeight, currentPos.z);
        height = mainSprite.transform.localPosition.y;
    }

    void Update()
    {
        Vector3 mainSpritePos = mainSprite.transform.localPosition;
        if (dropAnimation > 0)
        {
            dropAnimation -= Time.deltaTime * dropSpeed;
            // The speed grows by 9 units per second squared, and the offset is clamped at 0 so the
            // sprite lands exactly at height.
            dropSpeed +=  Time.deltaTime * 9;
            if (dropAnimation <= 0)
            {
                dropAnimation = 0;
            }
            mainSpritePos.y = height + dropAnimation;
            mainSprite.transform.localPosition = mainSpritePos;

            
        }

        // Drag is reset to the base each frame before floorFriction may be added, so the extra
        // drag never builds up.
        rb.drag = airFriction;
        // The sprite counts as grounded once it is within 0.01 of the floor height.
        if(mainSpritePos.y < height + 0.01)
        {
            rb.drag += floorFriction;
        }

        if(popAnimation < 1)
        {
            // popAnimation grows by 12 per second, so the scale goes from 0.3 to 1 in about 0.06
            // seconds.
            popAnimation += Time.deltaTime * 12;
            if (popAnimation >= 1)
            {
                popAnimation = 1;
            }
            mainSprite.transform.localScale = new Vector3(popAnimation, popAnimation, 1);
        }
    }

    public void UpdateItemVisuals(ItemStack item)
    {
        name = "Item Drop (" + (item.ItemType != null ? item.ItemType.name : "") + ")";

        ItemType type = item.ItemType;

        Sprite sprite = null;
        if (type != null)
        {
            Vector2 spriteScale = Vector2.one;

            sprite = type.InventorySprite;
            float longestAxis = (sprite.rect.width + sprite.rect.height) / 2;
            mainSprite.transform.localScale = spriteScale;

            // The shadow shows the same sprite but is flattened vertically by shadowSquish, which
            // is 0.6 by default.
            spriteScale.y *= shadowSquish;
            shadowSprite.transform.localScale = spriteScale;
        }

        mainSprite.sprite = sprite;
        shadowSprite.sprite = sprite;
    }
}
