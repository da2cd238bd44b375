/*
 * Specialises EntitySpawner for creatures. Each spawned root's CreatureObject is unhidden, may
 * have its loot disabled, is handed to postSpawnDelegate, and is kept in a creatures list. That
 * list is indexed in step with the base class's spawned list, and StopTrackingEntity removes the
 * same index from both. ShouldTrackEntity tells the base class to drop creatures that are no
 * longer alive.
 */
using System.Collections.Generic;
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public class CreatureEntitySpawner : EntitySpawner
    {
        public delegate void PostSpawnDelegate(CreatureObject creatureObject);

        public PostSpawnDelegate postSpawnDelegate;
        List<CreatureObject> creatures = new List<CreatureObject>();

        /// <summary>
        /// Called by the base coroutine right after the entity is appended to the spawned list; the
        /// creature is appended here so both lists end at the same index.
        /// </summary>
        protected override void SetupEntity(EntityData entityData, EntitySpawnInfo entitySpawnInfo)
        {
            if (entityData.EntityRootObject != null)
            {
                var creatureObject = entityData.EntityRootObject.GetComponent<CreatureObject>();
                creatureObject.Hidden = false;
                creatures.Add(creatureObject);

                if (entitySpawnInfo.DisableDrops)
                {
                    creatureObject.DisableLoot();
                }

                if (postSpawnDelegate != null)
                {
                    postSpawnDelegate(creatureObject);
                }
            }
        }

        protected override bool ShouldTrackEntity(int index)
        {
            if (creatures[index].IsAlive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// base.StopTrackingEntity removes the entry from the base list first, then the matching
        /// creature at the same index is removed here.
        /// </summary>
        protected override void StopTrackingEntity(int index)
        {
            base.StopTrackingEntity(index);
            creatures.RemoveAt(index);
        }

        /// <summary>
        /// Deals 1000 damage to every tracked creature. Creatures that die are removed through
        /// StopTrackingEntity, which also removes them from the base list, and i is stepped back so
        /// the entry that shifted into slot i is visited. Passing stop disables the component,
        /// which halts the base Update loop.
        /// </summary>
        public void KillAll(bool stop)
        {
            for (int i = 0; i < creatures.Count; i++)
            {
                creatures[i].GetComponent<DamageReciever>().
                    DealDamage(damage: 1000,
                        damageOrigin: transform.position,
                        pickaxe: false,
                        pushForceFactor: 1.0f);

                if (!creatures[i].IsAlive)
                {
                    StopTrackingEntity(i);
                    i--;
                }
            }

            // Empties the creatures list even of creatures that survived the damage; the base list
            // keeps their entries.
            creatures.Clear();

            if (stop)
            {
                this.enabled = false;
            }
        }
    }
}
