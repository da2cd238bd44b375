/*
 * Melee weapon item driven by the Melee action map. InitControlls enables input, starts a short
 * cooldown and shows the aim line. Each OnUpdateControlls call turns the hands, hitbox and aim
 * line along the holder's body aim and raycasts for a target. It stores the hit and raises
 * OnMeleeAim, and swings when the button is fully pressed, the cooldown has run out and the mouse
 * is off the UI. SwingWeapon raises OnMeleeSwing and plays animation, sound and an alternating
 * effect. It then damages the ray target and every other object overlapping the hitbox. Start
 * copies item stats into the test fields that reach, damage and cooldown read.
 */
using System;
using BelowTheStone;
using UnityEngine;

public class MeleeWeaponLogic : MonoBehaviour, IEquippedItemControlls
{
    [Header("Melee Properties")]
    public float testSwingRate = 1;
    public float testReachDistance = 1;
    public float testMeleeSweepWidth = 0.5f;
    public float testAimStartHeight = 0.3f;
    public float testDamage = 4;
    public float testKnockback = 4;
    [SerializeField] private BelowTheStone.EntityEffects.EffectType applyEffectOnHit;
    [SerializeField] private float effectDuration;
    /// <summary>
    /// Sets swingReady when it elapses; each swing restarts it with the swing interval.
    /// </summary>
    private InlineTimer meleeCooldownTimer = new();

    [Header("Content")]
    public SoundEffectGroup meleeSwingSounds;
    public GameObject meleeEffectPrefab;

    [Header("References")]
    [SerializeField] private SpriteRenderer mainSpriteRenderer;
    public BoxCollider2D meleeHitboxCollider;
    private EquippedItem itemBaseScript;
    private CharacterHandsController characterHands;
    private ItemPickaxeLogic pickaxeLogic;
    private Animator weaponAnimator;
    private SoundEffectPlayer soundPlayer;

    private BTSControlls.MeleeActions meleeControlls;
    private enum SwingState { Normal, Inverted }
    private SwingState swingOrientation;
    private RaycastHit2D primaryRayHit;
    /// <summary>
    /// Returned by reference, so OnMeleeAim listeners read the current hit in place without taking
    /// a copy.
    /// </summary>
    public ref RaycastHit2D PrimaryRayHitState => ref primaryRayHit;
    private bool swingReady;
    [SerializeField] private MeleItemType meleeData;
    private PickaxeItemType pickaxeData;
    public event Action OnMeleeAim;
    public event Action OnMeleeSwing;

    private void Awake()
    {
        itemBaseScript = GetComponent<EquippedItem>();
        characterHands = GetComponentInParent<CharacterHandsController>();
        soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
        pickaxeLogic = GetComponent<ItemPickaxeLogic>();
        weaponAnimator = gameObject.GetComponentInParent<Animator>();
    }

    private void Start()
    {
        // A melee data asset assigned in the inspector takes precedence; item stats are looked up
        // only when none is set.
        if (meleeData == null)
        {
            meleeData = itemBaseScript.GetItemStats<MeleItemType>();
        }

        // pickaxeData is loaded only when an ItemPickaxeLogic is present, and its non-null state
        // becomes the pickaxe flag passed to CombatLogic.MeleeAttack.
        if (itemBaseScript.GetComponent<ItemPickaxeLogic>())
        {
            pickaxeData = itemBaseScript.GetItemStats<PickaxeItemType>();
        }

        // Without data the inspector values stay in use; testMeleeSweepWidth is never overwritten
        // by item data.
        if (meleeData)
        {
            if (meleeData.MainMeleeSprite != null && meleeData.MainMeleeSprite != mainSpriteRenderer.sprite)
            {
                mainSpriteRenderer.sprite = meleeData.MainMeleeSprite;
            }

            testSwingRate = meleeData.SwingRate;
            testReachDistance = meleeData.ReachDistance;
            testDamage = meleeData.Damage;
            testKnockback = meleeData.Knockback;
        }

        // The hitbox scale is x = reach and y = sweep width, so reach 1.5 and width 0.5 give a
        // scale of (1.5, 0.5). Because this runs in Start, later reach changes don't resize it.
        var meleeScale = meleeHitboxCollider.transform.localScale;
        meleeScale.y = testMeleeSweepWidth;
        meleeScale.x = testReachDistance;
        meleeHitboxCollider.transform.localScale = meleeScale;
    }

    public void InitControlls(BTSControlls btsControlls)
    {
        meleeControlls = btsControlls.Melee;
        meleeControlls.Enable();
        // After equipping, the first swing has to wait 0.5 s, because swingReady is only set once
        // this timer elapses.
        meleeCooldownTimer.Restart(0.5f);

        PlayerAimLine.Enable(itemBaseScript.GetHolderRoot());
        PlayerAimLine.SetLength(testReachDistance);
    }

    public void DisableControlls()
    {
        meleeControlls.Disable();
        PlayerAimLine.Disable();
    }

    public void OnUpdateControlls()
    {
        CameraUtil.GetMouseInWorld();

        GameObject parentObject = itemBaseScript.GetHolderRoot();
        Vector2 meleeStart = (Vector2)parentObject.ObjectPosition() + itemBaseScript.ItemHoldPosition;
        
        Vector2 aimDirection = itemBaseScript.BodyAimDirection;
        // Using the aim's perpendicular as the up vector turns the hands so their local right lies
        // along the aim. For example, aim (1,0) gives up (0,1), and local right then points along
        // (1,0).
        characterHands.transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(aimDirection));
        itemBaseScript.SetHandsFlipVertical(Vector2.right);

        PlayerAimLine.SetAim(aimDirection);
        PlayerAimLine.SetLength(testReachDistance);

        meleeHitboxCollider.transform.position = meleeStart;
        meleeHitboxCollider.transform.right = aimDirection;

        // swingReady stays true after the timer fires until a swing uses it, so holding the button
        // later still swings right away.
        if(meleeCooldownTimer.Update())
        {
            swingReady = true;
        }

        // The hit is stored before OnMeleeAim fires, so listeners such as pickaxe logic see this
        // frame's target.
        PhysUtil.Raycast(meleeStart, aimDirection, PhysUtil.meleeRaycastFilter, testReachDistance);
        primaryRayHit = PhysUtil.GetClosestNonselfRayHit(parentObject.transform);
        OnMeleeAim?.Invoke();
        
        // The restart uses 1/testSwingRate, so a rate of 2 gives 0.5 s between swings while the
        // button is held.
        if (meleeControlls.Swing.ReadValue<float>() == 1f && swingReady && !InputUtil.IsMouseInteractingWithUI())
        {
            swingReady = false;
            meleeCooldownTimer.Restart(1f / testSwingRate);
            SwingWeapon();
        }
    }

    public void SwingWeapon()
    {
        OnMeleeSwing?.Invoke();
        // The orientation flips on every swing, so successive effects alternate between mirrored
        // and unmirrored.
        swingOrientation = swingOrientation == SwingState.Normal ? SwingState.Inverted : SwingState.Normal;

        GameObject parentObject = itemBaseScript.GetHolderRoot();
        Vector2 meleeStart = (Vector2)parentObject.ObjectPosition() + itemBaseScript.ItemHoldPosition;
        Vector2 aimDirection = itemBaseScript.BodyAimDirection;

        weaponAnimator.SetTrigger("swing");
        soundPlayer.PlaySoundEffect(meleeSwingSounds);

        if (meleeEffectPrefab != null)
        {
            // No swing effect is spawned when the pickaxe logic reports that it is aiming at a
            // wall.
            if (pickaxeLogic == null || !pickaxeLogic.AimingAtWall)
            {
                var effect = Instantiate(meleeEffectPrefab, meleeStart + aimDirection * 0.8f, Quaternion.identity);
                effect.transform.right = aimDirection;
                effect.GetComponent<FollowObject>().AttachObject(parentObject.transform);
                // On Normal swings, every other one, the effect's first child is turned 180° about
                // Y to mirror the sweep.
                if (swingOrientation == SwingState.Normal)
                {
                    effect.transform.GetChild(0).Rotate(new Vector3(0, 180, 0), Space.Self);
                }
            }
        }

        // RaycastHit2D converts to true only when it hit a collider; the ray target is pushed
        // along the aim direction.
        if (primaryRayHit)
        {
            GameObject hitObject = primaryRayHit.transform.gameObject;
            MeleeAttackCreature(parentObject, hitObject, aimDirection);
        }

        // Melee collider attack (supplemental)
        meleeHitboxCollider.OverlapCollider(PhysUtil.hitboxFilter, PhysUtil.overlapResults);
        // ListUniqueObjects collapses the overlap results before the loop. The holder and the ray
        // target are skipped, so neither takes a second hit this swing. Each other object is
        // pushed away from the swing origin.
        foreach (var hitboxCollider in PhysUtil.ListUniqueObjects(PhysUtil.overlapResults))
        {
            if (hitboxCollider == parentObject)
                continue;

            if (primaryRayHit && primaryRayHit.GetRootObject() == hitboxCollider)
                continue;

            Vector2 pushDirection = ((Vector2)hitboxCollider.transform.position - meleeStart).normalized;
            MeleeAttackCreature(parentObject, hitboxCollider, pushDirection);
        }
    }

    private void MeleeAttackCreature(GameObject self, GameObject target, Vector2 aimDirection)
    {
        // Damage and knockback come from the test fields, which Start filled from item data when
        // there was any.
        CombatLogic.MeleeAttack(self, target, aimDirection, testDamage, pickaxeData != null, testKnockback);

        if (applyEffectOnHit != null)
        {
            CombatLogic.ApplyEffect(target, applyEffectOnHit, effectDuration);
        }
    }
}
