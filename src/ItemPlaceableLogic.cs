/*
 * Aims and places an entity item. Each control tick turns the hands toward BodyAimDirection,
 * updates the aim line and picks a target within PlaceDistance. When the place input is pressed it
 * spends one item and spawns the entity there. The target starts at the mouse, is clamped to reach
 * along AimDirection, is optionally snapped to a cell centre, and is pulled onto the first chunk
 * wall the ray meets. Validity depends on entity overlap, on whether the tile is air or solid
 * against the allowed zone, on water, and on level bounds. A cooldown timer spaces placements.
 */
using BelowTheStone;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.InputSystem;
public class ItemPlaceableLogic : MonoBehaviour, IEquippedItemControlls
{
    [SerializeField]
    PlaceableEntityType placeableStats;
    EquippedItem itemBaseScript;

    CharacterHandsController characterHands;

    private SoundEffectPlayer soundPlayer;

    [Header("Content")]
        
    [SerializeField]
    private SoundEffectGroup placeSounds;

    [SerializeField]
    private GameObject placeEffectPrefab;

    Vector2 mouseWorld;

    RaycastHit2D rayHit;
    bool aimingAtWall;

    Vector2 placePosition;
    BlockPosition placeBlockPosition;
    Vector2 placeNormal;

    BTSControlls.BasicItemActions itemControlls;

    bool placeReady;
    bool placePositionValid;

    /// <summary>
    /// Restarted at 0.5 seconds when controls are given and at 1 second after each placement, and
    /// placeReady latches true once Update reports it done.
    /// </summary>
    private InlineTimer placeItemCooldownTimer = new InlineTimer();

    private void Awake()
    {
        itemBaseScript = GetComponent<EquippedItem>();
        characterHands = GetComponentInParent<CharacterHandsController>();
        soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
    }
    private void OnDisable()
    {
        WallSelector.HideSelector();
        PlaceableSelector.HideSelector();
    }
    public void InitControlls(BTSControlls btsControlls)
    {
        itemControlls = btsControlls.BasicItem;
        itemControlls.Enable();

        // Placement stays blocked for the first half second after controls are given.
        placeItemCooldownTimer.Restart(0.5f);

        PlayerAimLine.Enable(itemBaseScript.GetHolderRoot());
        PlayerAimLine.SetLength(placeableStats.PlaceDistance);
    }
    public void DisableControlls()
    {
        itemControlls.Disable();
        PlayerAimLine.Disable();
    }
    public void OnUpdateControlls()
    {
        mouseWorld = CameraUtil.GetMouseInWorld();
        Vector2 holderPosition = itemBaseScript.GetHolderRoot().ObjectPosition();

        //Find the item end
        Vector2 itemStart = holderPosition + itemBaseScript.ItemHoldPosition;


        Vector2 aimDirection = itemBaseScript.BodyAimDirection;

        // The same rotation as EquippedItem.SetHandAim, applied to the hands found in Awake and
        // using BodyAimDirection.
        characterHands.transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(aimDirection));
        // Passing Vector2.right always resets vertical scale to 1, so the hands are never mirrored
        // while placing.
        itemBaseScript.SetHandsFlipVertical(Vector2.right);

        PlayerAimLine.SetAim(aimDirection);
        PlayerAimLine.SetLength(placeableStats.PlaceDistance);

        if (placeItemCooldownTimer.Update())
        {
            placeReady = true;
        }
        AimPlaceableItem();
        //Only place if allowed
        bool pressedPlace = itemControlls.PlaceItem.ReadValue<float>() == 1;

        // A place needs the input fully pressed, the cooldown done, a valid target, the mouse off
        // the UI and a state other than kingdom. Holding the button places at most once per
        // second.
        if (pressedPlace && placeReady && placePositionValid && !InputUtil.IsMouseInteractingWithUI() && itemBaseScript.ShouldUseItem)
        {
            placeReady = false;
            placeItemCooldownTimer.Restart(1);
            TryPlaceItem();
        }

    }

    private void AimPlaceableItem()
    {

        Vector2 holderPosition = itemBaseScript.GetHolderRoot().ObjectPosition();
        Vector2 aimDirection = itemBaseScript.AimDirection;
        
        placePosition = mouseWorld;

        // A target beyond reach is clamped along AimDirection, not toward the mouse. With
        // PlaceDistance 3 and aim (1,0), a mouse 5 units away gives a point 3 units right of the
        // holder.
        if(Vector2.Distance(holderPosition, placePosition) > placeableStats.PlaceDistance) {
            placePosition = holderPosition + aimDirection * (placeableStats.PlaceDistance);
        }
        placeBlockPosition = new BlockPosition(placePosition);
        if(placeableStats.SnapToGrid)
        {
            // Snapping moves the point to its cell's centre, block position (4,7) giving
            // (4.5,7.5), and re-aims the ray at it.
            placePosition = (Vector2)placeBlockPosition.Position + new Vector2(0.5f,0.5f);
            aimDirection = (placePosition - holderPosition).normalized;
        }


        placeNormal = Vector2.zero;
        //Check if position hits wall
        PhysUtil.Raycast(holderPosition, aimDirection, PhysUtil.meleeRaycastFilter, Vector2.Distance(holderPosition, placePosition));

        // Cleared every tick so a wall hit from an earlier aim does not carry over.
        rayHit = default;
        aimingAtWall = false;

        // Stops at the first result whose root has a ChunkObject, taking results in the order
        // PhysUtil stores them.
        for (int i = 0; i < PhysUtil.raycastResults.Count && !aimingAtWall; i++)
        {
            var result = PhysUtil.raycastResults[i];

            if(result.transform.root.GetComponent<ChunkObject>() != null)
            {
                aimingAtWall = true;
                //Force place position on the wall
                placePosition = result.point;
                // Records the block behind the hit face, as the pickaxe does, for the wall
                // selector and tile checks.
                placeBlockPosition = new BlockPosition(result.point + result.normal * -0.0001f);
                if (placeableStats.SnapToGrid)
                {
                    // Moves half a unit out from the hit block's centre along the normal, onto the
                    // face that was hit. Centre (4.5,7.5) with normal (-1,0) gives (4.0,7.5).
                    placePosition = (Vector2)placeBlockPosition.Position + new Vector2(0.5f, 0.5f) + result.normal * 0.5f;
                    aimDirection = (placePosition - holderPosition).normalized;

                    // Rerunning the raycast replaces PhysUtil's results, so the overlap check
                    // below reads this shorter ray.
                    PhysUtil.Raycast(holderPosition, aimDirection, PhysUtil.meleeRaycastFilter, Vector2.Distance(holderPosition, placePosition));
                }


                // Stays zero when no wall is hit, and reaches the spawned entity as its surface
                // normal.
                placeNormal = result.normal;

            }
        }

        placePositionValid = true;
        for (int i = 0; i < PhysUtil.raycastResults.Count && placePositionValid ; i++)
        {
            var result = PhysUtil.raycastResults[i];
            // Only colliders along the ray are tested, and only those that contain the target
            // point and sit under an EntityObject root reject it.
            if(result.collider.OverlapPoint(placePosition)) {
                //Do not allow placing a entity other entity 
                if(result.transform.root.GetComponent<EntityObject>() != null) {
                    placePositionValid = false;
                }
            }
        }
        
        Level level = LevelManager.CurrentLevel;
        if (level != null && level.IsPointInLevel(placePosition))
        {
            BlockTileData levelTileData = level.GetTile(placeBlockPosition);
            
            // An air tile needs the Cave or Both zone and is rejected on water unless allowed,
            // while a solid tile needs Wall or Both. After a wall hit, placeBlockPosition is the
            // wall block itself, so it counts as solid.
            if(levelTileData.BlockState.IsAir) {
                //Entity must be placed in the cave
                if(placeableStats.PlaceableZone != PlaceableZone.Floor && placeableStats.PlaceableZone != PlaceableZone.Both) {
                    placePositionValid = false;
                }
                //Some entitys can't be placed on water
                if(levelTileData.WaterTile != null && !placeableStats.AllowPlaceInWater) {
                    placePositionValid = false;
                }
            } else if(placeableStats.PlaceableZone != PlaceableZone.Wall && placeableStats.PlaceableZone != PlaceableZone.Both) {
                placePositionValid = false;
            }

        } else {
            // The target is always invalid with no level or outside its bounds.
            placePositionValid = false;
        }

        //Selector
        if (level == null)
        {
            PlaceableSelector.HideSelector();
        }
        else
        {
           
            // The selector is shown even for an invalid target, with the validity flag passed
            // along.
            PlaceableSelector.UseSelector(placePosition,placePositionValid);
        
        }

        if(aimingAtWall)
        {
           WallSelector.SetSelectorBlock(placeBlockPosition, true);
          
        }
        else
        {
            WallSelector.HideSelector();
        }
    }

    private void TryPlaceItem()
    {

        
        // Checked again here, although OnUpdateControlls already required it.
        if(placePositionValid)
        {
            //Play sound effect
            if(placeSounds != null)
            {
                soundPlayer.PlaySoundEffect(placeSounds);
            }
  
            //Spawn particle
            GameObject holderRoot = itemBaseScript.GetHolderRoot();
            Vector2 holderPosition = holderRoot.ObjectPosition();
            Vector2 itemStart = holderPosition + itemBaseScript.ItemHoldPosition;
            Vector2 aimDirection = itemBaseScript.BodyAimDirection;


            if(placeEffectPrefab != null)
            {
                // The effect spawns 0.8 units along BodyAimDirection from the hold point, faces
                // that way and is attached to follow the holder.
                var particle = Instantiate(placeEffectPrefab, itemStart + aimDirection * 0.8f, Quaternion.identity);
                particle.transform.right = aimDirection;
                particle.GetComponent<FollowObject>().AttachObject(holderRoot.transform);
            }
            //Reduce item stack
            itemBaseScript.AssociatedItemStack.SubtractItems(1);

            // By this point one item has been taken from the associated stack. The entity receives
            // a table with the wall normal under surface_normal, which is zero when not placed on
            // a wall.
            DataTable data = new DataTable();

            PlacedSurfaceNormal surfaceNormal = new PlacedSurfaceNormal(placeNormal);
            data.Add("surface_normal", surfaceNormal);

           

            // Spawns at placePosition, which after a snapped wall hit lies on the face of the wall
            // block.
            LevelUtil.CreateAndSpawnEntity(placeableStats, placePosition, data);
            

        }
    }
}
