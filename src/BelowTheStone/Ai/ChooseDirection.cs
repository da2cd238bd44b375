/*
 * Behavior-tree action that picks a new heading from the creature's current facing and can snap it
 * to the nearest axis. It then may turn the heading left or right at random and stores it both in
 * the shared direction and back on the creature. It always returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BelowTheStone.Ai
{
    [TaskCategory("Below The Stone")]
    [TaskName("Choose Direction")]
    public class ChooseDirection : Action
    {
        [SerializeField]
        private SharedVector2 direction;

        public float turnChance=1;
        public float turnAngleMax=180;
        public bool snapToCardinal;
        public float turnAngleMin;
        private CreatureObject owner;

        public override void OnAwake()
        {
            owner = GetComponent<CreatureObject>();
        }


        public override TaskStatus OnUpdate()
        {
            this.direction.Value = owner.FacingDirection;
            // A zero facing is replaced by a random unit direction so that snapping and rotation
            // have something to act on.
            if (direction.Value.x == 0 && direction.Value.y == 0)
            {
                direction.Value = Rand.OnUnitCircle();
            }
            if (snapToCardinal)
            {
                // Snaps to the dominant axis, e.g. (0.6, -0.8) becomes (0, -1); ties go to the
                // vertical axis.
                if (Mathf.Abs(direction.Value.x) > Mathf.Abs(direction.Value.y))
                {
                    float dx = Mathf.Sign(direction.Value.x);
                    direction.Value = Vector2.right * dx;
                }
                else
                {

                    float dy = Mathf.Sign(direction.Value.y);
                    direction.Value = Vector2.up * dy;
                }
            }


            {
                float r = Rand.NextFloat();
                float t = snapToCardinal ? 90 : Rand.Range(turnAngleMin,turnAngleMax);
                // turnChance is split evenly. With 0.5, an r below 0.25 turns counterclockwise by
                // t, an r from 0.25 up to 0.5 turns clockwise, and anything higher keeps the
                // heading. When snapped, t is 90, so the result stays on an axis.
                if (r < turnChance / 2)
                {
                    direction.Value = Quaternion.AngleAxis(t, Vector3.forward) * direction.Value;
                }
                else if (r < turnChance)
                {
                    direction.Value = Quaternion.AngleAxis(-t, Vector3.forward) * direction.Value;
                }
            }

            owner.FacingDirection= this.direction.Value;
            return TaskStatus.Success;
        }
    }

}
