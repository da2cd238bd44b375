/*
 * Adds wall mining to a WeaponSwordMechanics on the same object by filling its aim and swing
 * callbacks. On aim it records whether the ray hit belongs to a chunk and shows or hides the wall
 * selector. On a swing at a wall it cracks the block if that block can be mined, then plays a hit
 * sound and spawns sparks.
 */
using BelowTheStone;
using BelowTheStone.LevelSystem;
using UnityEngine;

public class PickaxeMechanics : MonoBehaviour
{
    public int wallDamage = 3;
    [SerializeField] private SoundEffectGroup pickaxeSoundGroup;
    [SerializeField] private AudioSourceController pickaxeAudioController;
    [SerializeField] private GameObject sparkParticle;

    private WeaponSwordMechanics melee;
    private bool aimingAtWall;
    private BlockPosition hitBlock;
    private RaycastHit2D hit;

    private void Awake()
    {
        melee = GetComponent<WeaponSwordMechanics>();
        // Plain assignment replaces any callbacks already set on the sword component.
        melee.OnMeleeAimCallback = OnMeleeAim;
        melee.OnMeleeSwingCallback = OnMeleeSwing;
    }

    private void OnMeleeAim()
    {
        hit = melee.CurrentRayHit;
        aimingAtWall = hit && hit.transform.root.GetComponent<ChunkObject>() != null;

        if(aimingAtWall)
        {
            hitBlock = new BlockPosition(hit.point + hit.normal * -0.0001f);
            WallSelector.SetSelectorBlock(hitBlock, true);
        }
        else
        {
            WallSelector.HideSelector();
        }

    }

    private void OnMeleeSwing()
    {
        if (!aimingAtWall)
            return;

        BlockPosition blockPosition = new BlockPosition(hit.point + hit.normal * -0.0001f);
        Level level = LevelManager.CurrentLevel;

        // Only the crack depends on CanMine; the sound and sparks play for any wall hit.
        if (level.GetBlockState(blockPosition).BlockData.CanMine)
        {
            level.CrackBlock(blockPosition, wallDamage);
        }

        pickaxeAudioController.PlaySoundEffect(pickaxeSoundGroup.GenerateSoundEffect());
        // Sparks spawn 0.001 outward along the normal, just in front of the surface.
        Instantiate(sparkParticle, hit.point + hit.normal * 0.001f, Quaternion.identity);
    }
}
