/*
 * Pickaxe input on top of EquipItemInput, reading the "Pickaxe" action map. Each input update
 * reads the swing button, ignoring it while the pointer is over UI. It casts a ray from the holder
 * toward the mouse and shows the wall selector when the hit belongs to a chunk. A swing can start
 * only when none is running, and it blocks new swings for 1/swingSpeed seconds. A swing cracks the
 * aimed block, or damages a DamageReciever on the hit object's root.
 */
using BelowTheStone;
using UnityEngine;

public class PickaxeController : EquipItemInput
{
    public Animator TEST_HAND_ANIM;

    public float reachDistance = 2.0f;
    public float swingSpeed = 4.0f;
    public int wallDamage = 3;
    public int characterDamage = 34;
    public float pushForce = 20f;

    InlineTimer swingTimer = new();
    bool swinging = false;
    bool currentlyInSwing = false;

    private EquippedItem itemRoot;
    private AimLineController aimLine;

    [SerializeField] private SoundEffectGroup wooshSoundGroup;
    [SerializeField] private SoundEffectGroup pickaxeSoundGroup;
    [SerializeField] private AudioSourceController pickaxeAudioController;

    private void Awake()
    {
        itemRoot = GetComponent<EquippedItem>();
        aimLine = GetComponent<AimLineController>();

        // This must run before InitControlls, which looks up the action map by this name.
        InitActionMapID("Pickaxe");
    }

    private void OnDisable()
    {
        // Hides the selector so it isn't left showing when the item is disabled.
        WallSelector.HideSelector();
    }

    protected override void OnEquip()
    {
        TEST_HAND_ANIM = itemRoot.GetParent().GetComponentInParent<Animator>();
    }

    protected override void OnInputUpdate()
    {
        bool mouseDown = gameControlls.Pickaxe.Swing.ReadValue<float>() == 1f;
        SetSwinging(mouseDown && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject());

        GetAimedRaycast(out Vector2 direction, out RaycastHit2D hit);

        bool aimingAtWall = hit && hit.transform.root.GetComponent<BelowTheStone.LevelSystem.ChunkObject>() != null;

        if(aimingAtWall)
        {
            // Nudging the hit point 0.0001 against the surface normal puts it inside the struck
            // block rather than on its edge, so the right cell is selected.
            WallSelector.SetSelectorBlock(new BlockPosition(hit.point + hit.normal * -0.0001f), true);
        }
        else
        {
            WallSelector.HideSelector();
        }

        // Holding the button chains swings: a new one starts as soon as the timer ends, for
        // example every 0.25 s with swingSpeed 4.
        if (!currentlyInSwing && swinging)
        {
            currentlyInSwing = true;
            swingTimer.Restart(1.0f / swingSpeed);
            SwingPickaxe(direction, hit, aimingAtWall);
        }

        if (currentlyInSwing)
        {
            if (swingTimer.Update())
            {
                currentlyInSwing = false;
            }
        }
    }

    private void GetAimedRaycast(out Vector2 direction, out RaycastHit2D hit)
    {
        Vector2 target = CameraUtil.GetMouseInWorld();
        Transform itemHolder = itemRoot.GetHolderRoot().transform;
        Vector2 rayStart = itemHolder.position;

        // The direction is taken from a point 0.3 above the holder toward the mouse, yet the ray
        // itself starts at the holder's position.
        direction = (target - rayStart - new Vector2(0, 0.3f)).normalized;
        
        PhysUtil.Raycast(rayStart, direction, PhysUtil.noTriggers, reachDistance);
        // The results are sorted before the closest hit is chosen from them.
        PhysUtil.SortRaycastsByDistance();
        hit = PhysUtil.GetClosestNonselfRayHit(itemHolder);

        aimLine.SetAim(rayStart, direction);
        aimLine.SetAimLength(reachDistance);
        Debug.DrawRay(rayStart, direction * reachDistance, Color.cyan);
    }

    public void SwingPickaxe(Vector2 swingDirecion, RaycastHit2D hit, bool aimingAtWall)
    {
        pickaxeAudioController.PlaySoundEffect(wooshSoundGroup.GenerateSoundEffect());

        if (aimingAtWall)
        {
            // The same inward nudge as the selector, so the cracked block matches the one
            // highlighted.
            BlockPosition blockPosition = new BlockPosition(hit.point + hit.normal * -0.0001f);

            BelowTheStone.LevelSystem.LevelManager.CurrentLevel.CrackBlock(blockPosition, wallDamage);
            // Play pickaxe hit sound
            pickaxeAudioController.PlaySoundEffect(pickaxeSoundGroup.GenerateSoundEffect());
        }
        else
        {
            if (hit)
            {
                var damage = hit.transform.root.GetComponent<DamageReciever>();
                if (damage != null)
                {
                    // Damage and push come from this item's own position, with the pickaxe flag
                    // set.
                    damage.DealDamage(this.characterDamage, this.transform.position, pickaxe: true, pushForceFactor: pushForce);
                }
            }
        }
    }

    public void SetSwinging(bool swinging)
    {
        this.swinging = swinging;
    }
}
