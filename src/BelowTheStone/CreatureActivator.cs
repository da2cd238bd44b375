/*
 * Passes this creature's current AI target to nearby creatures of chosen types and marks them as
 * activated.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class CreatureActivator : MonoBehaviour
    {
        [SerializeField] private CreatureObject creatureObject;
        [SerializeField] private AiTargeter aiTargeter;

        [SerializeField] private CreatureEntityType[] typesToActivate;

        [SerializeField] private CircleCollider2D activationArea;

        private void Awake()
        {
            // Missing inspector references fall back to components on the same GameObject.
            if (creatureObject == null)
                creatureObject = GetComponent<CreatureObject>();
            if (aiTargeter == null)
                aiTargeter = GetComponent<AiTargeter>();
        }

        public void Activate() {

            // check surrounding area
            Physics2D.OverlapCollider(activationArea, PhysUtil.hitboxFilter, PhysUtil.overlapResults);

            // The overlap writes into the shared PhysUtil.overlapResults buffer using
            // PhysUtil.hitboxFilter, and this loop reads that buffer straight away.
            foreach (var obj in PhysUtil.ListUniqueObjects(PhysUtil.overlapResults)) {
                var creatureObj = obj.GetComponent<CreatureObject>();
                if (creatureObj == null)
                    continue;

                // Only creatures whose EntityType is listed and that carry an AiTargeter are
                // changed; a listed creature without one is not activated.
                if (System.Array.IndexOf(typesToActivate, creatureObj.EntityType) > -1) {
                    
                    var otherAiTargeter = obj.GetComponent<AiTargeter>();
                    if (otherAiTargeter != null) {
                        otherAiTargeter.CurrentTarget = aiTargeter.CurrentTarget;
                        creatureObj.IsActivated = true;
                    }
                }
            }
        }

    }
}
