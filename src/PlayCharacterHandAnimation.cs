/*
 * Plays an attack animation on the hand controller in the agent's children and always succeeds.
 * The animation name comes either from the task field or from the weapon equiper.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class PlayCharacterHandAnimation : Action
{
    private CharacterHandsController handController;
    private EnemyWeaponEquiper weaponEquiper;

    public SharedString animationName;
    public SharedBool useWeaponEquiper;

    public override void OnAwake()
    {
        handController = transform.GetComponentInChildren<CharacterHandsController>();
        weaponEquiper = transform.GetComponentInChildren<EnemyWeaponEquiper>();
    }

    public override TaskStatus OnUpdate()
    {
        string name = useWeaponEquiper.Value ? weaponEquiper.AttackAnimation : animationName.Value;

        // If no hand controller was found, nothing plays, but the task still succeeds.
        handController?.HandAnim.Play(name);
        return TaskStatus.Success;
    }
}
