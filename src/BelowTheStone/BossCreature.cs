/*
 * Turns a creature into a boss whose death leaves a layer exit behind: Awake subscribes to the
 * sibling CreatureObject's OnDeath event, and the handler spawns layerExitPrefab where the
 * creature stands.
 */
using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Optional script which adds boss logic.
    /// </summary>
    public class BossCreature : MonoBehaviour
    {
        [SerializeField] GameObject layerExitPrefab;

        CreatureObject creatureObject;
        void Awake()
        {
            creatureObject = GetComponent<CreatureObject>();
            creatureObject.OnDeath += CreatureObject_OnDeath;
        }

        private void CreatureObject_OnDeath()
        {
            Instantiate(layerExitPrefab, transform.position, Quaternion.identity);
        }
    }
}
