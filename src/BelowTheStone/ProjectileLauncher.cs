/*
 * Spawns one or more projectile prefabs from this object, aimed at a set target with random spread
 * or in random directions. A launch can happen right away or after a delay.
 */
using UnityEngine;
using System.Collections;


namespace BelowTheStone
{
    public class ProjectileLauncher : MonoBehaviour
    {
        [SerializeField]
        int numberOfProjectiles = 1;
        [SerializeField]
        float speedFactor = 1;
        [SerializeField]
        int damage = 1;
        [SerializeField]
        float hitForce = 1;
        [SerializeField]
        GameObject projectilePrefab;
        [SerializeField]
        bool randomizeDirection;
        [SerializeField]
        [Tooltip("0 = perfect, n = max offset of n")]
        [Min(0)]
        float accuracy;


        GameObject target;

        public void SetTarget(GameObject newTarget)
        {
            target = newTarget;
        }
        public void LaunchWithDelay(float delay)
        {
            StartCoroutine(LaunchCoroutine(delay));
        }
        IEnumerator LaunchCoroutine(float delay)
        {
            // Because this runs as a coroutine on this component, deactivating or destroying the
            // launcher's GameObject stops the pending launch.
            yield return new WaitForSeconds(delay);
            Launch();
        }
        public void Launch()
        {
            // A launch needs either a target or randomized directions; otherwise nothing is
            // spawned.
            if (!randomizeDirection && !target)
            {
                return;
            }

            for (int i = 0; i < numberOfProjectiles; i++)
            {
                Vector2 destination;

                if (randomizeDirection)
                {
                    // A random destination lies exactly one unit from the launcher.
                    destination = (Vector2)transform.position + Rand.OnUnitCircle();
                }
                else {
                    // The offset is picked inside a square that extends accuracy units each way
                    // around the target.
                    destination = (Vector2)target.transform.position +
                        Rand.PointIn2DRange(-accuracy, accuracy, -accuracy, accuracy);
                }

                var go = Instantiate(projectilePrefab, transform.position, Quaternion.identity);

                var projectile = go.GetComponent<Projectile>();
                if (projectile)
                {
                    // The launcher passes itself as owner so that the projectile ignores the
                    // launcher's own collider. A prefab with neither a Projectile nor a Throwable
                    // is spawned without being set up.
                    projectile.Setup(gameObject, damage, speedFactor, transform.position, destination, hitForce);
                }                
                else
                {
                    Throwable throwable = go.GetComponent<Throwable>();

                    if (throwable)
                    {
                        throwable.Throw(destination);
                    }
                }
            }
        }

    }
}
