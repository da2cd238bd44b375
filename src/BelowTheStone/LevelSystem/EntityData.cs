using System;
using UnityEngine;

namespace BelowTheStone.LevelSystem
{
    [Serializable]
    public class EntityData
    {
        [SerializeField] EntityProperties entityProperties = new EntityProperties();
        [SerializeField] DataTable newEntityProperties = new DataTable();

        EntityType entityType;
        Vector2 position;
        Level currentLevel;
        ChunkPosition currentChunkPosition;
        Chunk currentChunk;
        int variantID;

        EntityObject entityObject;
        GameObject entityRootObject;

        bool wasDestroyed = false;

        public EntityData(Level containedLevel, EntityType entityType, Vector2 position, DataTable entityProperties = null)
        {
            this.entityType = entityType;
            if (containedLevel != null) SetLevel(containedLevel);

            SetPositionAndValidateChunk(position);

            variantID = (int)Rand.Next((uint)entityType.TotalPrefabVariants);

            newEntityProperties = entityProperties ?? new DataTable();
        }

        public EntityData(EntityObject entObj, Vector2 position, DataTable entityProperties = null)
        {
            currentChunkPosition = ChunkPosition.DetermineFromWorldPosition(position);
            LevelManager.AddLooseEntityObjectToChunkContainer(entObj);

            InitEntityObject(entObj.gameObject);
            SetPositionAndValidateChunk(position);

            newEntityProperties = entityProperties ?? new DataTable();
        }

        public bool WasDestroyed => wasDestroyed;
        public DataTable NewEntityProperties => newEntityProperties;
        public EntityType EntityType => entityType;
        public Vector2 Position => position;
        public int VariantID => variantID;
        public EntityObject EntityObject => entityObject;
        public GameObject EntityRootObject => entityRootObject;
        public EntityProperties EntityProperties => entityProperties;
        public Chunk CurrentChunk => currentChunk;
        public Level CurrentLevel => currentLevel;

        #region Setter Functions
        // Setter Functions

        /// <summary>
        /// Sets the positon to the parameter, while changing the chunk in the process. <br/>
        /// Same thing as separately invoking SetPosition() and ValidateChunk()
        /// </summary>
        /// <param name="position"> Position in world space. </param>
        public void SetPositionAndValidateChunk(Vector2 position)
        {
            SetPosition(position);
            ValidateChunk();
        }

        /// <summary>
        /// Sets the position only, without relocating the data to another chunk. <br/>
        /// Use: SetPositionAndValidateChunk(), in case you want to relocate
        /// </summary>
        /// <param name="position"> Position in world space. </param>
        public void SetPosition(Vector2 position)
        {
            this.position = position;
            if(entityRootObject != null) {
                entityRootObject.transform.position = position;
            }
        }
        
        /// <summary>
        /// Associates with a different level, discarding the Chunk
        /// </summary>
        /// <param name="newLevel"></param>
        public void SetLevel(Level newLevel)
        {
            currentLevel = newLevel;

            // Chunk will be overridden to use the new level container
            Chunk chunkRef = currentLevel.GetChunk(currentChunkPosition);
            currentChunk = chunkRef;

            chunkRef.AddEntity(this);
        }
        #endregion

        /// <summary>
        /// Validate that chunk is correct, related if it's located in standard container or a Level container. <br/>
        /// Needs to be correct for proper simulation and entity loading.
        /// </summary>
        public void ValidateChunk()
        {

            ChunkPosition cPos = ChunkPosition.DetermineFromWorldPosition(position);

            // Checks if relocation is needed.
            if (currentChunkPosition != cPos)
            {
                if (currentLevel != null) // If has Level, transfer EntityData accordingly
                {
                    Chunk newChunk = currentLevel.GetChunk(cPos);

                    if (currentChunk != null) // Chunk can be null on first time
                    {
                        Chunk.MoveEntityToChunk(this, currentChunk, newChunk);
                    }
                    else
                    {
                        newChunk.AddEntity(this); // Chunk is null, add it from scratch instead
                    }

                    currentChunk = newChunk;
                }
                else if (entityObject != null) // Otherwise just move the loose entityobject within the containers
                {
                    LevelManager.MoveLooseEntityObjectInChunkContainer(entityObject, currentChunkPosition, cPos);
                }

                currentChunkPosition = cPos; // Once done relocating, update the now current chunk position
            }

        }

        /// <summary>
        /// Initialises the entityRootObject and EntityObject containers from the input
        /// </summary>
        public void InitEntityObject(GameObject entObj)
        {
            entityRootObject = entObj;
            entityObject = entObj.GetComponent<EntityObject>();

            entityRootObject.transform.position = position;
        }

        /// <summary>
        /// Turns on the EntityObject related objects.
        /// </summary>
        public void LoadEntityObject()
        {
            entityRootObject.SetActive(true);
        }

        public void RemoveEntityFromWorld()
        {
            currentChunk?.RemoveEntity(this);

            currentChunk = null;
            currentLevel = null;

            if (entityRootObject != null)
            {
                GameObject.Destroy(entityRootObject);
                entityRootObject = null;
            }
        }

        public void DestroyEntity() {
            RemoveEntityFromWorld();
            wasDestroyed = true;
        }

        /// <summary>
        /// Turns off the EntityObject related objects
        /// </summary>
        public void UnloadEntityObject()
        {
            if (entityRootObject == null)
            {
                string nameID = entityType?.NameID ?? "Unknown Loose Entity";
                Debug.LogError("Trying to unload EntityObject, but there is none. [" + nameID + "]");
                return;
            }

            entityRootObject.SetActive(false);
        }
    }
}
