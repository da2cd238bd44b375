/*
 * Behavior Designer action that fires one ray at the target and damages and knocks back the first
 * hit object that is not part of this creature. It returns Success whether or not anything was
 * hit.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [BehaviorDesigner.Runtime.Tasks.TaskName("Ray Attack Target")]
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Below The Stone")]
    public class RayAttackTarget : Action
    {
        public SharedGameObject target;

        public int damage = 15;
        public float hitForce = 20;
        public float rayDistance = 0.8f;


        public override TaskStatus OnUpdate()
        {
            Vector2 shootDir = (target.Value.transform.position - transform.position).normalized;

            // Raycast, SortRaycastsByDistance and GetClosestNonselfRayHitIndex all work on
            // PhysUtil's shared raycastResults, so they must run in this order before the buffer
            // is read. An index of -1 means nothing outside this root was hit.
            PhysUtil.Raycast(transform.position, shootDir, PhysUtil.noTriggers, rayDistance);
            PhysUtil.SortRaycastsByDistance();

            int index = PhysUtil.GetClosestNonselfRayHitIndex(transform.root);

            Debug.DrawRay(transform.position, shootDir * rayDistance, Color.white, 1.0f);

            if (index != -1)
            {
                Transform root = PhysUtil.raycastResults[index].transform.root;

                DamageReciever damageReciever = root.GetComponent<DamageReciever>();
                if (damageReciever != null)
                {
                    damageReciever.DealDamage(damage, transform.position, false, 1.0f);

                    // The impulse is shootDir times hitForce, 20 units along the ray with the
                    // defaults.
                    root.GetComponent<Rigidbody2D>()?.AddForce(shootDir * hitForce, ForceMode2D.Impulse);
                }
            }

            return TaskStatus.Success;
        }
    }
}
