/*
 * Spawns entities around this object once the player comes within activationRadius, then tracks
 * them until they are destroyed, move beyond trackingRadius or a subclass rejects them. Update
 * activates the spawner, counts the cooldown down, spawns when CanSpawn allows, and prunes the
 * tracked list. SpawnEntity picks a random EntitySpawnInfo and starts SpawnEntityCoroutine. The
 * coroutine picks a position, plays effects, waits the delay, creates the entities, calls
 * SetupEntity and may nudge each new entity. maxEntitiesAtOnce caps the tracked list, and a
 * positive maxEntitiesEver caps the lifetime total. EntitySpawnerAction lets a behavior tree
 * request a spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone
{
    public class EntitySpawner : MonoBehaviour
    {
        [SerializeField] EntitySpawnInfo[] entitiesToSpawn;

        [SerializeField] bool spawnAutomatically;
        
        [SerializeField] int maxEntitiesAtOnce = 3;

        /// <summary>
        /// Zero or negative means no lifetime cap, since every check first tests for a value
        /// greater than zero.
        /// </summary>
        [SerializeField] int maxEntitiesEver = -1;

        public int SpawnedCount => spawned.Count;

        public int MaxEntitiesAtOnce => maxEntitiesAtOnce;

        /// <summary>
        /// When false, entities appear at whatever SpawnPosition was last set through its setter,
        /// which defaults to the zero vector.
        /// </summary>
        [SerializeField] bool calculateSpawnPosition;
        [SerializeField] float spawnRadius;

        [SerializeField] float spawnCooldown = 5;

        /// <summary>
        /// A negative radius activates the spawner on its first Update regardless of where the
        /// player is.
        /// </summary>
        [SerializeField] float activationRadius = 10;

        /// <summary>
        /// Tracked entities farther than this from the spawner are dropped in Update. With the
        /// default of 0, any entity not exactly on the spawner's position is dropped.
        /// </summary>
        [SerializeField] float trackingRadius;

        [SerializeField] ParticleSystem spawnParticles;

        [SerializeField] SoundEffectGroup spawnSound;
        [SerializeField] SoundEffectPlayer soundPlayer;
        /// <summary>
        /// A non-zero direction makes each new entity walk that way for about half a second before
        /// its behavior resumes.
        /// </summary>
        [SerializeField] protected Vector2 nudgeDirection = Vector2.zero;

        [SerializeField] bool disableWhenAllSpawned;
        

        List<EntityData> spawned = new List<EntityData>();

        public UnityEvent PreSpawnEvent = new UnityEvent();
        public UnityEvent PostSpawnEvent = new UnityEvent();
        public UnityEvent OnAllSpawnedEvent = new UnityEvent ();

        /// <summary>
        /// Starting at -1 makes CanSpawn true immediately after activation.
        /// </summary>
        float timer = -1;

        public bool CanSpawn => timer <= 0 && spawned.Count < maxEntitiesAtOnce;

        public Vector2 SpawnPosition { get; set; }

        /// <summary>
        /// Counts every entity ever created and is never decremented, so it drives the lifetime
        /// cap.
        /// </summary>
        int totalEntitiesSpawned;

       
        bool activated;

        /// <summary>
        /// Starts up to maxEntitiesAtOnce coroutines of one entity each. With no spawn delay, each
        /// coroutine creates its entity before returning, so the SpawnedEnough check stops the loop
        /// at the cap. With a delay, every coroutine starts before any entity exists.
        /// </summary>
        public void SpawnAllEntities()
        {
            if (SpawnedEnough())
            {
                return;
            }

            for (int i = 0; i < maxEntitiesAtOnce; i++)
            {
                SpawnEntity(1);
            }
        }

        /// <summary>
        /// An overrideCount of 0 means the EntitySpawnInfo's own random count is used. Starting the
        /// cooldown, particles and sound happens as soon as the coroutine starts, even if it later
        /// creates nothing.
        /// </summary>
        public void SpawnEntity(int overrideCount = 0)
        {
            if (SpawnedEnough())
            {
                return;
            }

            EntitySpawnInfo entitySpawnInfo = entitiesToSpawn[UnityEngine.Random.Range(0, entitiesToSpawn.Length)];

            StartCoroutine(SpawnEntityCoroutine(entitySpawnInfo, overrideCount));

            timer = spawnCooldown;

            if (spawnParticles)
            {
                spawnParticles.Play();
            }

            soundPlayer?.PlaySoundEffect(spawnSound);
        }

        public IEnumerator SpawnEntityCoroutine(EntitySpawnInfo entitySpawnInfo, int overrideCount)
        {
            EntityType entityType = entitySpawnInfo.EntityType;
            // RangeInt.Value is drawn here, before the null type check, so a null type simply ends
            // the coroutine without firing any events.
            int count = overrideCount > 0 ? overrideCount : entitySpawnInfo.SpawnCount.Value;

            if (entityType == null)
            {
                yield break;
            }

            PreSpawnEvent.Invoke();

            if (calculateSpawnPosition)
            {
                bool isValidSpawnPos;
                // Up to 100 random points in a square of side 2 * spawnRadius are tried until one
                // is an air tile. If none is found, the last point tried is used anyway.
                int iters = 100;
                do
                {
                    SpawnPosition = (Vector2)transform.position + Rand.PointIn2DRange(-spawnRadius, spawnRadius, -spawnRadius, spawnRadius);
                    isValidSpawnPos = LevelManager.CurrentLevel.GetTile(new BlockPosition(SpawnPosition)).BlockState.

                        IsAir;
                    iters--;
                } while (!isValidSpawnPos && iters > 0);
            }

            if (entitySpawnInfo.PreSpawnEffectPrefab)
            {
                Instantiate(entitySpawnInfo.PreSpawnEffectPrefab, SpawnPosition, Quaternion.identity);
            }

            if (entitySpawnInfo.SpawnDelay > 0)
            {
                yield return new WaitForSeconds(entitySpawnInfo.SpawnDelay);
            }

            if (entitySpawnInfo.SpawnEffectPrefab)
            {
                Instantiate(entitySpawnInfo.SpawnEffectPrefab, SpawnPosition, Quaternion.identity);
            }

            // The loop breaks as soon as a cap is reached, so a group can be cut short. For
            // example, with maxEntitiesAtOnce 3, one entity already tracked and count 4, it stops
            // after creating two.
            for (int i = 0; i < count; i++)
            {
                var entityData = LevelUtil.CreateAndSpawnEntity(entityType, SpawnPosition, null);

                if (entityData != null)
                {
                    // The entity is tracked before the nudge waits below, so other coroutines and
                    // Update already count it during the nudge.
                    spawned.Add(entityData);
                    SetupEntity(entityData, entitySpawnInfo);


                    if (nudgeDirection.x != 0 || nudgeDirection.y != 0)
                    {
                        if (entityData.EntityRootObject != null)
                        {
                            BehaviorTree behaviorTree = entityData.EntityRootObject.GetComponent<BehaviorTree>();
                            CharacterMover characterMover = entityData.EntityRootObject.GetComponent<CharacterMover>();

                            if (behaviorTree != null && characterMover != null)
                            {
                                // The nudge runs inside the loop, so each further entity of the
                                // same group is created about 0.6 seconds after the previous one.
                                yield return new WaitForSeconds(0.1f);

                                behaviorTree.DisableBehavior();

                                characterMover.SetTargetVelocity(nudgeDirection.normalized * characterMover.MoveSpeed);
                                Debug.Log("Behavior disabled, moving...", entityData.EntityRootObject);

                                yield return new WaitForSeconds(0.5f);


                                // Behavior is restored if there is no health record under
                                // "health_data" or health is above zero. A killed entity is left
                                // with its tree disabled.
                                Health health = entityData.NewEntityProperties.Get<Health>("health_data");

                                if (health == null || health.value > 0)
                                {
                                    characterMover.Halt();
                                    behaviorTree.EnableBehavior();
                                    Debug.Log("Behavior re-enabled", entityData.EntityRootObject);
                                }
                                else
                                {
                                    Debug.Log("Behavior NOT re-enabled, entity must have been killed", entityData.EntityRootObject);
                                }
                            }
                        }
                    }

                    totalEntitiesSpawned++;

                    if (SpawnedEnough())
                    {

                        break;
                    }
                }
            }

            PostSpawnEvent.Invoke();

            // This fires only once the lifetime cap has been reached, at the end of the coroutine
            // that reached it.
            if(maxEntitiesEver > 0 && totalEntitiesSpawned >= maxEntitiesEver)
            {
                OnAllSpawnedEvent.Invoke();
            }
        }

        /// <summary>
        /// True when the lifetime cap (if any) is used up or the tracked list is full.
        /// </summary>
        private bool SpawnedEnough()
        {
            if (maxEntitiesEver > 0)
            {
                if (totalEntitiesSpawned >= maxEntitiesEver)
                {
                    return true;
                }
            }

            if (spawned.Count >= MaxEntitiesAtOnce)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Subclass hook, called right after the entity is added to the spawned list and before any
        /// nudge; the base version does nothing.
        /// </summary>
        protected virtual void SetupEntity(EntityData entityData, EntitySpawnInfo entitySpawnInfo)
        {

        }

        void Update()
        {
            if (!activated)
            {
                // Until activated, Update only checks the player distance; activation can also
                // trigger an immediate full spawn.
                if (activationRadius < 0
                    || Vector3.Distance(transform.position, PlayerObject.Client.transform.position) < activationRadius)
                {
                    activated = true;

                    if (spawnAutomatically)
                    {
                        SpawnAllEntities();
                    }
                }

                return;
            }

            // The cooldown pauses while the list is full. For example, with a cooldown of 5 that
            // filled up after 2 seconds, the timer holds at 3 until an entity is dropped.
            if (timer > 0 && spawned.Count < maxEntitiesAtOnce)
            {
                timer -= Time.deltaTime;
            }

            if (spawnAutomatically && CanSpawn)
            {
                SpawnEntity();
            }


            // Disabling stops Update, so spawning and tracking stop as well. Coroutines already
            // started on this behaviour keep running.
            if (SpawnedCount >= maxEntitiesAtOnce && disableWhenAllSpawned)
            {
                this.enabled = false;
            }
            if (maxEntitiesEver > 0)
            {
                if (totalEntitiesSpawned >= maxEntitiesEver && disableWhenAllSpawned)
                {
                    this.enabled = false;
                }
            }

            // Track activity
            for (int i = 0; i < spawned.Count; i++)
            {
                // Every removal steps i back so the entry that shifted into slot i is checked. The
                // destroyed check comes first so the distance test below only reads live entities.
                if (spawned[i] == null || spawned[i].WasDestroyed)
                {
                    StopTrackingEntity(i);
                    i--;
                    continue;
                }

                if (Vector3.Distance(transform.position, spawned[i].EntityRootObject.transform.position) > trackingRadius)
                {
                    StopTrackingEntity(i);
                    i--;
                    continue;
                }

                if (!ShouldTrackEntity(i))
                {
                    StopTrackingEntity(i);
                    i--;
                    continue;
                }
            }
        }

        /// <summary>
        /// Check if entity at the index is still valid and alive
        /// </summary>
        protected virtual bool ShouldTrackEntity(int index)
        {
            // The base class keeps every entry; subclasses override this to drop entries.
            return true;
        }

        /// <summary>
        /// Subclasses that keep parallel per-entity data override this and must call the base
        /// method so both lists stay aligned.
        /// </summary>
        protected virtual void StopTrackingEntity(int index)
        {
            spawned.RemoveAt(index);
        }
    }


    // Spawner can be told to spawn from behavior tree
    public class EntitySpawnerAction : BehaviorDesigner.Runtime.Tasks.Action
    {
        EntitySpawner spawner;

        /// <summary>
        /// The spawner is looked up once when the task starts, on the same GameObject as the tree.
        /// </summary>
        public override void OnStart()
        {
            spawner = GetComponent<EntitySpawner>();
        }

        /// <summary>
        /// Reports Success whenever a spawner exists, even if SpawnEntity created nothing because a
        /// cap was reached; Failure only when no spawner was found.
        /// </summary>
        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (spawner == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            spawner.SpawnEntity();

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
    }
}
