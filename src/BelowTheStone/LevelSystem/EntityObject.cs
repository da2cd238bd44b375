/*
 * Scene-side component of an entity. Each LateUpdate it moves its EntityData's chunk along with
 * the transform, and it freezes itself near unloaded chunks. InitEntityData attaches data created
 * elsewhere, runs the subclass hook, fires OnEntityLoaded and marks the object registered. An
 * object with no data by Start builds its own EntityData. When the near-unloaded state changes,
 * Rigidbody2D simulation is toggled, and the behavior tree is disabled on freezing or
 * OnEntityChunkActivated fires on waking. On destroy the object leaves its chunk and, if it was
 * never registered, is removed from the loose object container.
 */
using System;
using UnityEngine;

using BehaviorDesigner.Runtime;

namespace BelowTheStone.LevelSystem
{
    [SelectionBase]
    public class EntityObject : MonoBehaviour
    {
        protected EntityData entityData;

        public EntityData EntityData => entityData;

        bool nearUnloadedChunks;
        public bool IsNearUnloadedChunks => nearUnloadedChunks;

        /// <summary>
        /// Only InitEntityData sets this. Objects that built their own data in Start go through
        /// RemoveLooseEntityObjectToChunkContainer when destroyed.
        /// </summary>
        bool registeredInLevelData;

        protected Rigidbody2D rb;

        public bool enableChunkUpdating = true;

        public Action OnEntityLoaded;
        public Action OnEntityChunkActivated;

        public void InitEntityData(EntityData entity)
        {
            this.entityData = entity;
            InitEntityComponents();

            OnEntityLoaded?.Invoke();

            registeredInLevelData = true;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so entityData.DestroyEntity runs before
        /// this object's OnDestroy.
        /// </summary>
        public void DestroyEntity()
        {
            Destroy(gameObject);

            if (entityData != null)
            {
                entityData.DestroyEntity();
            }
        }

        protected void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Fires only when data is already attached, for example when the object is re-enabled
        /// after InitEntityData.
        /// </summary>
        void OnEnable()
        {
            if (entityData != null)
            {
                OnEntityLoaded?.Invoke();
            }
        }

        void Start()
        {
            if (entityData == null)
            {
                entityData = new EntityData(this, transform.position, null);
            }
        }

        void LateUpdate()
        {
            if (enableChunkUpdating)
            {
                UpdateChunk();
            }
        }

        void OnDestroy()
        {
            if (entityData != null)
            {
                entityData.CurrentChunk?.RemoveEntity(entityData);
            }

            if (!registeredInLevelData)
            {
                LevelManager.RemoveLooseEntityObjectToChunkContainer(this);
            }

        }

        protected virtual void InitEntityComponents()
        {

        }

        void UpdateChunk()
        {
            // In the kingdom game state, no chunk tracking or freezing happens at all.
            if (BelowTheStoneMainLogic.CurrentGameState == GameState.Type.kingdom)
            {
                return;
            }

            bool currentlyNearUnloadedChunks;
            // With a level on the data, the chunk comes from the entity data. Otherwise the world
            // position is mapped to a chunk of LevelManager.CurrentLevel.
            if (entityData != null && entityData.CurrentLevel != null)
            {
                // Update chunk using entity data
                entityData?.SetPositionAndValidateChunk(transform.position);

                currentlyNearUnloadedChunks = entityData.CurrentChunk.IsNearUnloadedChunks();

                // Action is taken only on a state change. Waking does not re-enable the behavior
                // tree here; that is left to OnEntityChunkActivated listeners.
                if (currentlyNearUnloadedChunks != nearUnloadedChunks)
                {
                    if (rb)
                        rb.simulated = !currentlyNearUnloadedChunks;

                    if (currentlyNearUnloadedChunks)
                    {
                        // Freeze
                        GetComponent<BehaviorTree>()?.DisableBehavior(true);
                    }
                    else
                    {
                        OnEntityChunkActivated?.Invoke();
                    }
                }

                nearUnloadedChunks = currentlyNearUnloadedChunks;
            }
            else
            {
                // Update chunk by transform position

                entityData?.SetPositionAndValidateChunk(transform.position);

                var posInChunk = ChunkPosition.DetermineFromWorldPosition(transform.position);

                currentlyNearUnloadedChunks =
                    LevelManager.CurrentLevel.GetChunk(posInChunk).IsNearUnloadedChunks();

                if (currentlyNearUnloadedChunks != nearUnloadedChunks)
                {
                    if (rb)
                        rb.simulated = !currentlyNearUnloadedChunks;

                    if (currentlyNearUnloadedChunks)
                    {
                        // Freeze
                        GetComponent<BehaviorTree>()?.DisableBehavior(true);
                    }
                    else
                    {
                        OnEntityChunkActivated?.Invoke();
                    }
                }

                nearUnloadedChunks = currentlyNearUnloadedChunks;
            }
        }

    }
}
