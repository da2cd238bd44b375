/*
 * Behavior tree action that adds one effect type to the creature's effect handler and reports
 * success. When effectData is assigned, the task throws instead of running, so effectToApply is
 * the only field that takes effect.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskName("Apply Creature Effect")]
    [TaskCategory("Below The Stone")]
    public class ApplyCreatureEffect : Action
    {
        private CreatureObject creatureObject;
        public CreatureEffectData effectData;
        public EntityEffects.EffectType effectToApply;
        public override void OnAwake()
        {
            creatureObject = GetComponent<CreatureObject>();
            
            // Logged on every awake and tagged with the game object, so the instance can be found
            // from the console.
            Debug.LogError("This BT Action is transitioning from using CreatureEffectData to now using EntityEffects.EffectType \n " +
                           "Please make sure 'effectToApply' is used and not 'effectData'.", gameObject);
        }

        public override TaskStatus OnUpdate()
        {
            if (effectData)
            {
                throw new DeprecatedLogicException($"Due to refactoring, this Action instance may need to be updated to use new effect Data");
            }

            if (creatureObject.EffectHandler != null && effectToApply != null)
            {
                creatureObject.EffectHandler.AddEffect(effectToApply);
            }

            return TaskStatus.Success;
        }
    }
}
