/*
 * Melee weapon input that reads Swing from the "Pickaxe" action map. Each input update checks for
 * UI under the mouse and aims from the holder toward it. It stores the ray hit, turns the hand
 * pivot and invokes OnMeleeAimCallback. When no swing is running and the button is held, it
 * triggers the animation and an alternating effect, deals damage and invokes OnMeleeSwingCallback.
 * It then blocks swings for 1/swingSpeed seconds. In non-pickaxe mode, damage goes to whatever
 * overlaps attackHitbox; in pickaxe mode, only to the ray target.
 */
using System.Collections.Generic;
using BelowTheStone;
using UnityEngine;

public class WeaponSwordMechanics : EquipItemInput
{
    public Animator TEST_HAND_ANIM;
    public RuntimeAnimatorController meleeAnimationController;

    public float reachDistance = 2.0f;
    public float swingSpeed = 4.0f;
    public int wallDamage = 3;
    public int characterDamage = 8;
    public float pushForce = 1f;
    public GameObject meleeEffectPrefab;
    public Collider2D attackHitbox;
    [SerializeField] private bool isPickaxe = false;

    InlineTimer swingTimer = new InlineTimer();
    bool swinging = false;
    bool currentlyInSwing = false;
    /// <summary>
    /// swingState alternates with each swing, and OnEquip resets it so the first effect after
    /// equipping is unmirrored.
    /// </summary>
    bool swingState = false;
    Vector2 aimDirection;
    /// <summary>
    /// Updated before OnMeleeAimCallback runs, so listeners such as PickaxeMechanics read this
    /// frame's hit.
    /// </summary>
    RaycastHit2D currentRayHit;
    public RaycastHit2D CurrentRayHit => currentRayHit;


    private EquippedItem itemRoot;
    private AimLineController aimLine;

    [SerializeField] private SoundEffectGroup wooshSoundGroup;
    [SerializeField] private SoundEffectGroup pickaxeSoundGroup;
    [SerializeField] private AudioSourceController pickaxeAudioController;

    public System.Action OnMeleeAimCallback;
    public System.Action OnMeleeSwingCallback;

    private void Awake()
    {
        itemRoot = GetComponent<EquippedItem>();
        aimLine = GetComponent<AimLineController>();

        InitActionMapID("Pickaxe");
        
        // The hitbox stays disabled and is switched on only for the overlap query in SwingPickaxe.
        if (attackHitbox != null)
            attackHitbox.enabled = false;
    }

    private void OnDisable()
    {
        WallSelector.HideSelector();
    }

    private void FixedUpdate()
    {
        // Keeps the hitbox at the holder, pointing along the last computed aim. attackHitbox must
        // be assigned whenever isPickaxe is false.
        if (!isPickaxe)
        {
            attackHitbox.transform.position = itemRoot.GetHolderRoot().transform.position;
            attackHitbox.transform.right = aimDirection;
        }
    }

    protected override void OnEquip()
    {
        TEST_HAND_ANIM = itemRoot.GetParent().GetComponentInParent<Animator>();
        TEST_HAND_ANIM.runtimeAnimatorController = meleeAnimationController;
        TEST_HAND_ANIM.Rebind();
        swingState = false;
    }

    protected override void OnInputUpdate()
    {
        bool mouseDown = gameControlls.Pickaxe.Swing.ReadValue<float>() == 1f;

        // Raycasts every event system raycaster at the mouse position. The pointer counts as over
        // UI only when some hit object is on the layer named "UI".
        UnityEngine.EventSystems.PointerEventData pointerEventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        pointerEventData.position = Input.mousePosition; // The position of the mouse cursor
        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointerEventData, results);

        bool hasHoveredUI = false;
        if (results.Count > 0) // UI was hit
        {
            foreach(var result in results)
            {
                if (UnityEngine.LayerMask.LayerToName(result.gameObject.layer) == "UI")
                {
                    hasHoveredUI = true;
                    break;
                }
            }
        }
        SetSwinging(mouseDown && !hasHoveredUI);

        GetAimedRaycast(out Vector2 direction, out RaycastHit2D hit, out Vector2 meleeStart);
        currentRayHit = hit;

        // Turns the hand rig so its local right follows the aim direction.
        TEST_HAND_ANIM.transform.parent.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(direction));

        OnMeleeAimCallback?.Invoke();

        // A held button repeats swings once the timer ends, for example every 0.25 s with
        // swingSpeed 4.
        if (!currentlyInSwing && swinging)
        {
            currentlyInSwing = true;
            swingTimer.Restart(1.0f / swingSpeed);

            TEST_HAND_ANIM.SetTrigger("swing");

            if (meleeEffectPrefab != null)
            {
                var effect = Instantiate(meleeEffectPrefab, meleeStart + direction * 0.8f, Quaternion.identity);
                effect.transform.right = direction;
                effect.GetComponent<FollowObject>().AttachObject(itemRoot.GetHolderRoot().transform);
                // An effect is mirrored only when swingState is true, which holds on every second
                // swing after equipping.
                if (swingState)
                {
                    effect.transform.GetChild(0).Rotate(new Vector3(0, 180, 0), Space.Self);
                }
            }
            swingState = !swingState;

            SwingPickaxe(direction, hit);

            // Invoked after damage is dealt, so listeners act on a swing that has already landed.
            OnMeleeSwingCallback?.Invoke();
        }

        if (currentlyInSwing)
        {
            if (swingTimer.Update())
            {
                currentlyInSwing = false;
            }
        }
    }

    private void GetAimedRaycast(out Vector2 direction, out RaycastHit2D hit, out Vector2 meleeStart)
    {
        Vector2 target = CameraUtil.GetMouseInWorld();
        Transform itemHolder = itemRoot.GetHolderRoot().transform;
        Vector2 meleeAimStart = itemHolder.position;

        // meleeStart sits 0.3 above the holder: the aim direction and effect spawn use it, while
        // the ray starts at the holder itself.
        meleeStart = meleeAimStart + new Vector2(0, 0.3f);
        direction = (target - meleeStart).normalized;
        aimDirection = direction;
        
        PhysUtil.Raycast(meleeAimStart, direction, PhysUtil.noTriggers, reachDistance);
        PhysUtil.SortRaycastsByDistance();
        hit = PhysUtil.GetClosestNonselfRayHit(itemHolder);

        aimLine.SetAim(meleeAimStart, direction);
        aimLine.SetAimLength(reachDistance);
    }

    public void SwingPickaxe(Vector2 swingDirecion, RaycastHit2D hit)
    {
        pickaxeAudioController.PlaySoundEffect(wooshSoundGroup.GenerateSoundEffect());

        if (!isPickaxe)
        {
            // The hitbox is enabled just for the overlap query and disabled again immediately
            // afterward.
            attackHitbox.enabled = true;
            attackHitbox.OverlapCollider(PhysUtil.noTriggers, PhysUtil.overlapResults);
            attackHitbox.enabled = false;

            foreach (var collider in PhysUtil.overlapResults)
            {
                Transform otherEntity = collider.transform.root;

                // Colliders whose root is the holder are skipped so the wielder is never hit.
                if (itemRoot.GetHolderRoot().transform != otherEntity)
                {
                    var damage = otherEntity.GetComponent<DamageReciever>();
                    if (damage != null)
                    {
                        // A target's rigidbody velocity is cut to a quarter before damage, so
                        // (8,0) becomes (2,0).
                        if (collider.attachedRigidbody)
                        {
                            collider.attachedRigidbody.velocity *= 0.25f;
                        }

                        // In hitbox mode the push factor is fixed at 1; in the ray branch below,
                        // pushForce is used.
                        damage.DealDamage(this.characterDamage, this.transform.position, pickaxe: false, pushForceFactor: 1f);
                    }
                }
            }
        }
        else if (hit)
        {
            var damage = hit.transform.root.GetComponent<DamageReciever>();
            if (damage != null)
            {
                if (hit.rigidbody)
                {
                    hit.rigidbody.velocity *= 0.25f;
                }
                damage.DealDamage(this.characterDamage, this.transform.position, pickaxe: false, pushForceFactor: this.pushForce);
            }
        }
    }

    public void SetSwinging(bool swinging)
    {
        this.swinging = swinging;
    }


}
