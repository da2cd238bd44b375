/*
 * Pickaxe behaviour driven by MeleeWeaponLogic events. On aim, it raycasts from the holder's
 * centre along AimDirection up to the reach, stores the closest hit, and shows the wall selector
 * on the block hit, marked by whether it can be mined. On swing, it reuses that stored hit to
 * crack the block, damages any static cave entity under the melee weapon's own ray, then plays a
 * sound and spawns sparks. Power and mining tier are read from the equipped item's PickaxeItemType
 * in Start, and SetPickaxePower can override power later. A swing relies on an earlier aim, since
 * aimingAtWall and the stored hit are set only there.
 */
using BelowTheStone;
using BelowTheStone.LevelSystem;
using UnityEngine;

public class ItemPickaxeLogic : MonoBehaviour
{
    /// <summary>
    /// Used as the crack and damage amount, and stays 3 only when the item has no type data.
    /// </summary>
    public int pickaxeStrength = 3;


    /// <summary>
    /// Only ReachDistance is read from this field, while power and tier come from the equipped
    /// item's own stats.
    /// </summary>
    [SerializeField]
    PickaxeItemType pickaxeStats;


    public int pickaxeMiningTier;


    [SerializeField]
    private SoundEffectGroup pickaxeHitWallSounds;
   
    [SerializeField]
    private SoundEffectGroup pickaxeHitWallNoDamageSounds;

    [SerializeField]
    GameObject sparkParticle;

    private EquippedItem itemBaseScript;

    private MeleeWeaponLogic meleeLogic;
    
    private SoundEffectPlayer soundPlayer;
    
    private RaycastHit2D pickaxeSpecialRayHit;
    
    public bool aimingAtWall;
    public bool AimingAtWall {
        get => aimingAtWall;
    }


    private void Awake()
    {
        soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
        itemBaseScript = GetComponent<EquippedItem>();
        meleeLogic = GetComponent<MeleeWeaponLogic>();
        meleeLogic.OnMeleeAim += OnPickaxeAim;
        meleeLogic.OnMeleeSwing += OnPickaxeSwing;
    }
    private void Start()
    {
        PickaxeItemType pickaxeItemType = itemBaseScript.GetItemStats<PickaxeItemType>();
        if(pickaxeItemType) {
            pickaxeStrength = pickaxeItemType.PickaxePower;
            pickaxeMiningTier = pickaxeItemType.MiningTier;
        }
    }
    private void OnDisable()
    {
        WallSelector.HideSelector();
    }
    BlockPosition BlockPositionFromRayHit(ref RaycastHit2D hit) {
        // Stepping a tiny distance against the surface normal moves the point off the collider
        // edge into the block that was hit. For a left face at x = 5.0 with normal (-1,0), the
        // point becomes x = 5.0001.
        return new BlockPosition(hit.point + hit.normal * -0.0001f);
    }

    private void OnPickaxeAim()
    {
        Vector2 mouseWorld = CameraUtil.GetMouseInWorld();

        GameObject objectHolding = itemBaseScript.GetHolderRoot();

        //Find the center of the holder
        Vector2 holderCenter = objectHolding.ObjectPosition();

        Vector2 aimDirection = itemBaseScript.AimDirection;
        //Check if pointing at a wall



        PhysUtil.Raycast(holderCenter, aimDirection, PhysUtil.meleeRaycastFilter, pickaxeStats.ReachDistance);

        // Takes the nearest hit from the raycast results just filled, passing the holder's
        // transform so its own colliders are not chosen.
        pickaxeSpecialRayHit =PhysUtil.GetClosestNonselfRayHit(objectHolding.transform);

        // A hit counts as a wall only when its root object has a ChunkObject, and the field set
        // from this is what OnPickaxeSwing reads.
        bool aimingAtWall = pickaxeSpecialRayHit &&
            pickaxeSpecialRayHit.GetRootObject().GetComponent<ChunkObject>() != null;

        this.aimingAtWall = aimingAtWall;

        if(aimingAtWall) {
            
             BlockPosition blockCell = BlockPositionFromRayHit(ref pickaxeSpecialRayHit);
            BlockTileData levelTileData =  LevelManager.CurrentLevel.levelGrid.TryGetBlockTile(blockCell, out bool success);
            // Mining needs a tile inside the grid, a mineable block, and either no ore or an ore
            // tier no higher than the pickaxe's. For example, tier 2 mines tier 2 ore but not tier
            // 3.
            bool canMine = success && levelTileData.BlockState.BlockData.CanMine && 
                (levelTileData.BlockState.NoOre || pickaxeMiningTier >= levelTileData.BlockState.OreData.StrengthTier);

            WallSelector.SetSelectorBlock(blockCell, canMine);
       
        } else {
            WallSelector.HideSelector();
        }



        // Uses the melee weapon's primary ray rather than the pickaxe ray, so an entity can be
        // targeted while a wall is also selected.
        if(IsAimingAtMineableObject(ref meleeLogic.PrimaryRayHitState, out StaticCaveEntity staticCaveEnt)) {
           CursorDefines.SetCursor(CursorDefines.CursorType.pickaxe_mine);
        }
    }

    void OnPickaxeSwing() {
        bool damageDealt = false;
        bool tileDamageDealt = false;
        // Works from the hit stored by the last aim, with no fresh raycast.
        if(aimingAtWall) {
          BlockPosition blockPosition = BlockPositionFromRayHit(ref pickaxeSpecialRayHit);
         
          Level level = LevelManager.CurrentLevel; 

          // Unlike the aim, this reads the tile with GetTile after an explicit level-bounds check.
          if (level.IsPointInLevel(blockPosition.Position))
          {
            BlockTileData levelTileData = level.GetTile(blockPosition);
            bool canMine = levelTileData.BlockState.BlockData.CanMine &&
                        (levelTileData.BlockState.NoOre || pickaxeMiningTier >= levelTileData.BlockState.OreData.StrengthTier);
            // Cracking is skipped only when the tile holds water and its block is air.
            if (canMine && (levelTileData.WaterTile == null || !levelTileData.BlockState.IsAir ))
            {
                
            
                level.CrackBlock(blockPosition, pickaxeStrength);
                tileDamageDealt = true;
                    
               
                
            }
            // Set whenever the hit is inside the level, even if nothing cracked, which picks the
            // no-damage sound below.
            damageDealt = true;
          }
        }

        if (IsAimingAtMineableObject(ref meleeLogic.PrimaryRayHitState, out StaticCaveEntity staticCaveEnt)) {
            // Mineable entities take the same pickaxeStrength as blocks, at the melee ray's hit
            // point.
            staticCaveEnt.DamageReciever.DealDamage(pickaxeStrength, meleeLogic.PrimaryRayHitState.point);
            damageDealt = true;
            tileDamageDealt = true;

        }

        if(damageDealt) {
            if(tileDamageDealt) {
                soundPlayer.PlaySoundEffect(pickaxeHitWallSounds);
            } else {
                soundPlayer.PlaySoundEffect(pickaxeHitWallNoDamageSounds);
            }
           
            // Sparks appear at the melee ray's hit point, nudged slightly out along its normal,
            // even when the damage came from the pickaxe's wall ray.
            var strikePoint = meleeLogic.PrimaryRayHitState.point + meleeLogic.PrimaryRayHitState.normal * 0.001f;
            GameObject particle = Instantiate(sparkParticle, strikePoint, Quaternion.identity);
        }
    }

    bool IsAimingAtMineableObject(ref RaycastHit2D meleeRayHit, out StaticCaveEntity staticCaveEnt) {
        staticCaveEnt = null;
        if(meleeRayHit) {
             // Searches the hit transform and its parents, inactive ones included, and the entity
             // counts only if it also has a DamageReciever.
             staticCaveEnt = meleeRayHit.transform.GetComponentInParent<StaticCaveEntity>(true);
            if (staticCaveEnt && staticCaveEnt.DamageReciever) {
                return true;
            } 
        } 
        return false;
    }



    public void SetPickaxePower(int newPower) {
        pickaxeStrength = newPower;
    }

    /// <summary>
    /// Reads the stats on every call, so it returns the unmodified power even after SetPickaxePower
    /// has changed pickaxeStrength.
    /// </summary>
    public int GetPickaxeDefaultPower() {
        return itemBaseScript.GetItemStats<PickaxeItemType>().PickaxePower;

    }
}
