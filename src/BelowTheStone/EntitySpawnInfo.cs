/*
 * Serializable settings for one spawn option. Each option gives an entity type, a RangeInt count
 * (its Value is used unless a count override is passed), an optional delay between the pre-spawn
 * and spawn effects, and a drop flag that is on by default.
 */
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class EntitySpawnInfo
    {
        [SerializeField] EntityType entityType;
        [SerializeField] RangeInt spawnCount;
        [SerializeField] float spawnDelay;

        [SerializeField] GameObject preSpawnEffectPrefab;
        [SerializeField] GameObject spawnEffectPrefab;
        [SerializeField] bool disableDrops = true;
        
        public EntityType EntityType => entityType;

        public RangeInt SpawnCount => spawnCount;
        public float SpawnDelay => spawnDelay;
        public GameObject PreSpawnEffectPrefab => preSpawnEffectPrefab;
        public GameObject SpawnEffectPrefab => spawnEffectPrefab;
        public bool DisableDrops => disableDrops;
    }
}
