/*
 * Crossbow input reading the "Crossbow" action map. When equipped, it swaps the hand animator's
 * controller. Each update it turns the hand pivot and a 2-unit aim line toward the mouse. On each
 * Fire trigger it spawns an arrow one unit along the aim, rotated to match and moving at speed 14.
 */
using BelowTheStone;
using UnityEngine;

public class WeaponCrossbowMechanics : EquipItemInput
{
    public Animator TEST_HAND_ANIM;
    public RuntimeAnimatorController crossbowAnimation;
    public GameObject arrowPrefab;

    private EquippedItem itemRoot;
    private AimLineController aimLine;

    private void Awake()
    {
        itemRoot = GetComponent<EquippedItem>();
        aimLine = GetComponent<AimLineController>();
        InitActionMapID("Crossbow");
    }

    protected override void OnEquip()
    {
        TEST_HAND_ANIM = itemRoot.GetParent().GetComponentInParent<Animator>();
        // Rebind is needed after the controller swap so the animator takes up the new controller.
        TEST_HAND_ANIM.runtimeAnimatorController = crossbowAnimation;
        TEST_HAND_ANIM.Rebind();
    }

    protected override void OnInputUpdate()
    {
        Vector2 target = CameraUtil.GetMouseInWorld();
        Vector2 rayStart = itemRoot.GetHolderRoot().transform.position;
        Vector2 direction = (target - rayStart - new Vector2(0, 0.3f)).normalized;

        // This rotates the animator's parent, so the whole hand rig turns toward the aim.
        TEST_HAND_ANIM.transform.parent.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(direction));

        aimLine.SetAim(itemRoot.GetHolderRoot().ObjectPosition(), direction);
        aimLine.SetAimLength(2.0f);

        // triggered is true only in the frame the action fires, so each press gives one arrow.
        if (gameControlls.Crossbow.Fire.triggered)
        {
            GameObject chargeArrow = Instantiate(arrowPrefab, rayStart + direction, Quaternion.identity);
            TopDownConstraint chargeConstraint = chargeArrow.GetComponentInChildren<TopDownConstraint>();
            VelocityMover velocityMover = chargeArrow.GetComponent<VelocityMover>();
            // UnitToAngle's result is converted with Rad2Deg, so it is treated as radians.
            chargeConstraint.Rotation = MathUtil.UnitToAngle(direction) * Mathf.Rad2Deg;
            chargeConstraint.HoldPosition = false;
            velocityMover.TargetVelocity = direction * 14;
        }
    }
}
