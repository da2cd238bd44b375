/*
 * Caches the attached particle system and position constraint, then makes the effect track a given
 * object through that constraint.
 */
using UnityEngine;
using UnityEngine.Animations;

public class ParticleEffectController : MonoBehaviour
{
    ParticleSystem ps;
    PositionConstraint pc;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        pc = GetComponent<PositionConstraint>();
    }

    public void FollowObject(GameObject obj)
    {
        // Each call adds another source rather than replacing earlier ones.
        pc.AddSource(new ConstraintSource() { sourceTransform = obj.transform, weight = 1 });
        pc.locked = true;
        pc.constraintActive = true;
    }
}
