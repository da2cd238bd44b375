/*
 * Places a player-built object against a wall face or on the floor, then keeps it there until it
 * is displaced. Placement comes either from a direct OnPlaced call or, for loaded entities, from
 * the surface normal saved in the entity's properties. In both cases the load handlers are
 * unhooked so placement is applied once. A wall-placed object listens to its block, and when the
 * tile at the object's position becomes air, or the item is picked, OnDisplaced drops the item and
 * destroys the object.
 */
using BelowTheStone;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

public class PlacedEntity : MonoBehaviour
{
    [SerializeField] PlaceableEntityType placeableStats;
    [SerializeField] ItemType dropItemType;
    
    EntityObject entityObj;
    SortingGroup sortingGroup;
    SpriteRenderer spriteRenderer;
    Transform shadowTransform;
    SoundEffectPlayer soundPlayer;
    SpriteRenderer spriteOutlineRenderer;
    /// <summary>
    /// The block a wall-placed object is attached to, kept so OnDisplaced can unsubscribe from it.
    /// </summary>
    BlockObject blockObject;

    void Awake()
    {
        entityObj = GetComponent<EntityObject>();
        if(entityObj)
        {
            // Loading and chunk activation both lead to the same handler, and OnPlaced removes
            // both subscriptions after the first run.
            entityObj.OnEntityLoaded += OnEntityLoaded;
            entityObj.OnEntityChunkActivated += OnEntityLoaded;
        }

        // Needs a child named "main item visuals" that holds both a SortingGroup and a
        // SpriteRenderer. The shadow and the outline are optional and are checked before use.
        sortingGroup = transform.Find("main item visuals").GetComponent<SortingGroup>();
        spriteRenderer = transform.Find("main item visuals").GetComponent<SpriteRenderer>();
        shadowTransform = transform.Find("shadow");
        soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
        
        Transform spriteOutlineTransform = transform.Find("Entity Interactor/Sprite Outline");
        if (spriteOutlineTransform != null)
        {
            spriteOutlineRenderer = spriteOutlineTransform.GetComponent<SpriteRenderer>();
        }
    }

    void OnEntityLoaded()
    {
        Vector2 surfaceNormal = Vector2.zero;

        // If no normal was saved, the zero vector stays, and OnPlaced treats that as floor
        // placement.
        PlacedSurfaceNormal savedNormal = entityObj.EntityData.NewEntityProperties.Get<PlacedSurfaceNormal>("surface_normal");

        if (savedNormal != null)
        {
            surfaceNormal = savedNormal.Normal;
        }

        OnPlaced(surfaceNormal);
    }

    public void OnPlaced(Vector2 surfaceNormal)
    {
        // Unhooking first stops a later load or chunk activation from placing the object again.
        // The offsets below are added to the current local positions, so they would stack if
        // applied twice.
        entityObj.OnEntityLoaded -= OnEntityLoaded;
        entityObj.OnEntityChunkActivated -= OnEntityLoaded;

        // First lets place on wall (if applicable)
        if (placeableStats.PlaceableZone == PlaceableZone.Wall || placeableStats.PlaceableZone == PlaceableZone.Both)
        {
            // For a zone of Both, the wall branch acts only on a non-zero normal and the floor
            // branch only on zero, so at most one of them changes the visuals.
            if (surfaceNormal != Vector2.zero)
            {
                Level level = LevelManager.CurrentLevel;
                if(level != null)
                {
                    // The attached block is found by stepping 0.25 units back against the normal.
                    // For example, an object at (5.5, 3.5) with an up normal looks at (5.5, 3.25).
                    blockObject = level.levelGrid.GetBlockObject(new BlockPosition(transform.position - (Vector3)surfaceNormal * 0.25f));
                    blockObject.OnBlockUpdated += OnBlockUpdated;
                }

                // Normals are compared with Vector2's approximate equality against the four axes.
                // Any other non-zero normal changes no visuals, though the block subscription
                // above is still made.
                if (surfaceNormal == Vector2.up)
                {
                    spriteRenderer.sprite = placeableStats.NorthFaceSprite;
                    spriteRenderer.flipY = placeableStats.NorthFaceSpriteFlipY;
                    // An up normal gives the sorting group order -1, so it draws behind order-1
                    // objects on the same layer, and hides the shadow. The other three faces use
                    // order 1 and move the shadow only sideways, by the face offset's x.
                    sortingGroup.sortingOrder = -1;
                    if (placeableStats.WallSortingLayer != null)
                    {
                        sortingGroup.sortingLayerName = placeableStats.WallSortingLayer;
                    }
                    spriteRenderer.transform.localPosition += (Vector3)placeableStats.NorthFaceOffset;
                    
                    if (shadowTransform) { shadowTransform.gameObject.SetActive(false); }
                }
                else if (surfaceNormal == Vector2.down)
                {
                    spriteRenderer.sprite = placeableStats.SouthFaceSprite;
                    spriteRenderer.flipY = placeableStats.SouthFaceSpriteFlipY;
                    sortingGroup.sortingOrder = 1;
                    if (placeableStats.WallSortingLayer != null)
                    {
                        sortingGroup.sortingLayerName = placeableStats.WallSortingLayer;
                    }
                    spriteRenderer.transform.localPosition += (Vector3)placeableStats.SouthFaceOffset;

                    if (shadowTransform) { shadowTransform.localPosition += new Vector3(placeableStats.SouthFaceOffset.x, 0, 0); }
                }
                else if (surfaceNormal == Vector2.right)
                {
                    spriteRenderer.sprite = placeableStats.EastFaceSprite;
                    spriteRenderer.flipX = placeableStats.EastFaceSpriteFlipX;
                    sortingGroup.sortingOrder = 1;
                    if (placeableStats.WallSortingLayer != null)
                    {
                        sortingGroup.sortingLayerName = placeableStats.WallSortingLayer;
                    }
                    spriteRenderer.transform.localPosition += (Vector3)placeableStats.EastFaceOffset;

                    if (shadowTransform) { shadowTransform.localPosition += new Vector3(placeableStats.EastFaceOffset.x, 0, 0); }
                }
                else if (surfaceNormal == Vector2.left)
                {
                    spriteRenderer.sprite = placeableStats.WestFaceSprite;
                    spriteRenderer.flipX = placeableStats.WestFaceSpriteFlipX;
                    sortingGroup.sortingOrder = 1;
                    if (placeableStats.WallSortingLayer != null)
                    {
                        sortingGroup.sortingLayerName = placeableStats.WallSortingLayer;
                    }
                    spriteRenderer.transform.localPosition += (Vector3)placeableStats.WestFaceOffset;

                    if (shadowTransform) { shadowTransform.localPosition += new Vector3(placeableStats.WestFaceOffset.x, 0, 0); }
                }
            }
        }
        // Now lets place on the floor (if applicable)
        if (placeableStats.PlaceableZone == PlaceableZone.Floor || placeableStats.PlaceableZone == PlaceableZone.Both)
        {
            if (surfaceNormal == Vector2.zero)
            {
                if(placeableStats.FloorPlacementSprite != null)
                {
                    spriteRenderer.sprite = placeableStats.FloorPlacementSprite;
                }
                spriteRenderer.transform.localPosition += (Vector3)placeableStats.FloorPlacementOffset;
                // The floor sorting order is set only when a floor layer is given. Otherwise the
                // group keeps the order it already had.
                if (placeableStats.FloorSortingLayer != null)
                {
                    sortingGroup.sortingLayerName = placeableStats.FloorSortingLayer;
                    sortingGroup.sortingOrder = 1;
                }

                if (shadowTransform) { shadowTransform.localPosition += (Vector3)placeableStats.FloorPlacementOffset; }
            }
        }

        // The outline copies the final sprite, flips, position and order, so it lines up with
        // whichever placement was applied.
        if(spriteOutlineRenderer != null)
        {
            spriteOutlineRenderer.sprite = spriteRenderer.sprite;
            spriteOutlineRenderer.flipX = spriteRenderer.flipX;
            spriteOutlineRenderer.flipY = spriteRenderer.flipY;
            spriteOutlineRenderer.transform.localPosition = spriteRenderer.transform.localPosition;
            spriteOutlineRenderer.sortingOrder = sortingGroup.sortingOrder;
        }
    }

    public void OnBlockUpdated()
    {
        // Acts only while the object is inside the level. It checks the tile at the object's own
        // position, and an air tile there makes the object displaced.
        if(LevelManager.CurrentLevel.IsPointInLevel(transform.position))
        {
            if(LevelManager.CurrentLevel.GetTile(new BlockPosition(transform.position)).BlockState.IsAir)
            {
                OnDisplaced();
            }
        }
    }

    /// <summary>
    /// Picking takes the same path as losing support, so it also drops dropItemType and destroys
    /// the object.
    /// </summary>
    public void PickItem()
    {
        OnDisplaced();
    }

    public void OnDisplaced()
    {
        // Unsubscribing before Destroy stops the block from calling back into an object that no
        // longer exists.
        if(blockObject)
        {
            blockObject.OnBlockUpdated -= OnBlockUpdated;
        }

        if(dropItemType != null)
        {
            GameUtil.SpawnItem(transform.position, dropItemType, 1);
        }
        Destroy(gameObject);
    }
}
