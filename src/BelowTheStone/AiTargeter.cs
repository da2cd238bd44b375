// A creature's senses for its behaviour tree: the objects in view, and its target (the nearest visible living creature of another tag, kept while it lives).
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    public class AiTargeter : MonoBehaviour
    {
        [SerializeField] private float viewRange = 8f;
        /// <summary>
        /// Serialized, so a target can be set in the inspector; UpdateTargeting and the
        /// CurrentTarget setter replace it.
        /// </summary>
        [SerializeField] private GameObject currentTarget;

        private readonly List<GameObject> objectsInView = new List<GameObject>();

        public GameObject CurrentTarget
        {
            get => currentTarget;
            set => currentTarget = value;
        }

        public bool HasTarget => currentTarget != null;

        /// <summary>
        /// Needs a target, so callers check HasTarget first; the result is the offset from this
        /// object to the target, with z dropped.
        /// </summary>
        public Vector2 DistanceVector => currentTarget.transform.position - transform.position;

        public float DistanceToTarget => DistanceVector.magnitude;

        public bool ViewOfTargetBlocked => HasTarget && IsViewBlocked(currentTarget);

        public IEnumerable<GameObject> ObjectsInView => objectsInView;

        public void UpdateTargeting()
        {
            // The list is rebuilt on every call, so ObjectsInView only reflects the latest scan.
            objectsInView.Clear();
            // Fills the shared PhysUtil.overlapResults buffer, which is read straight away by the
            // loop below.
            Physics2D.OverlapCircle(transform.position, viewRange, PhysUtil.hitboxFilter, PhysUtil.overlapResults);

            GameObject nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (GameObject obj in PhysUtil.ListUniqueObjects(PhysUtil.overlapResults))
            {
                if (obj == gameObject)
                    continue;
                // Every object in range except this one is listed here, including dead, same-tag
                // or hidden ones; only target candidates are filtered.
                objectsInView.Add(obj);

                var creature = obj.GetComponent<CreatureObject>();
                // A candidate must be a living creature, must have a different tag, and must have
                // no level collider between it and this object.
                if (creature == null || !creature.IsAlive || obj.tag == tag || IsViewBlocked(obj))
                    continue;

                float distance = Vector2.Distance(transform.position, obj.transform.position);
                if (distance < nearestDistance)
                {
                    nearest = obj;
                    nearestDistance = distance;
                }
            }

            // A nearer visible candidate always replaces the old target. If there is none, the old
            // target is kept, even when it is out of range or hidden, until its creature is dead.
            // A target without a CreatureObject is never dropped here.
            if (nearest != null)
            {
                currentTarget = nearest;
            }
            else if (currentTarget != null)
            {
                var targetCreature = currentTarget.GetComponent<CreatureObject>();
                if (targetCreature != null && !targetCreature.IsAlive)
                    currentTarget = null;
            }
        }

        private bool IsViewBlocked(GameObject obj)
        {
            // True when any collider on the level layer mask lies on the straight line between the
            // two positions.
            return Physics2D.Linecast(transform.position, obj.transform.position, PhysUtil.levelColliderFilter.layerMask);
        }
    }
}
