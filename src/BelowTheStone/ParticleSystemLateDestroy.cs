/*
 * Lets a particle effect outlive its parent: Awake detaches the object and follows the old parent
 * through a ParentConstraint, and Update notices the parent's destruction, stops emission, and
 * destroys the object once the remaining particles are gone.
 */
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// If a child on a gameobject, and the parent gets destroyed, this will instead stay alive until
    /// it can be safely destroyed
    /// </summary>
    public class ParticleSystemLateDestroy : MonoBehaviour
    {
        ParticleSystem ps;
        bool destroying = false;
        Transform connectedParent;
        UnityEngine.Animations.ParentConstraint parentConstraint;
        
        void Awake()
        {
            // A parent is required at Awake; without one, connectedParent.root below throws.
            connectedParent = transform.parent;
            ps = GetComponent<ParticleSystem>();

            parentConstraint = gameObject.AddComponent<UnityEngine.Animations.ParentConstraint>();
            parentConstraint.AddSource(new UnityEngine.Animations.ConstraintSource() 
            { 
                sourceTransform = connectedParent,
                weight = 1,
            });
            parentConstraint.constraintActive = true;

            // Unparenting keeps this object alive when the parent is destroyed, while the
            // constraint keeps it moving with the parent until then.
            transform.parent = null;
            transform.SetSiblingIndex(connectedParent.root.GetSiblingIndex() + 1);

        }

        void Update()
        {
            // A destroyed Unity object compares equal to null, so this fires once the parent is
            // gone; destroying stops it from repeating.
            if(connectedParent == null && !destroying)
            {
                destroying = true;
                ps.Stop(true);
            }

            if(destroying)
            {
                // Waits for the live particle count to reach zero, then destroys the object one
                // second later.
                if(ps.particleCount == 0) 
                    Destroy(gameObject, 1);
                return;
            }

        }
    }
}
