/*
 * Keeps pooled chunk GameObjects loaded around the player. Each frame after level generation it
 * finds the player's chunk. When that chunk changes, it rebuilds a queue of unloaded positions
 * ordered by ring distance, lets a repeating timer load a few queued chunks, and unloads a few
 * chunks that have moved out of range. The pool, queue, unload list, timer and loaded-chunk
 * dictionary are static and reassigned in Awake, so they belong to the most recently awakened
 * instance, which is also exposed as current.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.Util;

namespace BelowTheStone.LevelSystem
{
    /// <summary>
    /// Handles chunk loading and rendering.
    /// </summary>
    public class ChunkManager : MonoBehaviour
    {
        [SerializeField]
        GameObject chunkPrefab;
        [SerializeField]
        int chunkPreallocationSize;
        
        /// <summary>
        /// Rings 0 through chunkLoadDistance - 1 are queued for loading, and a loaded chunk is
        /// unloaded once ChunkPosition.Distance from the player chunk exceeds this value.
        /// </summary>
        [SerializeField, Delayed]
        private int chunkLoadDistance;
        /// <summary>
        /// Caps the unload-list entries processed per frame, including entries dropped because the
        /// player came back.
        /// </summary>
        [SerializeField]
        private int chunkUnloadSimultaneousCount = 4;
        /// <summary>
        /// Caps the chunks loaded per timer tick.
        /// </summary>
        [SerializeField]
        private int chunkLoadSimultaneousCount = 2;

        [SerializeField]
        Transform playerTransform;
        [SerializeField]
        ChunkPosition currentPlayerChunk;

        private static ObjectPool chunkPool;

        private static Timer chunkLoadTimer;
    
        /// <summary>
        /// The chunk queue is used to get ordered chunk coords.
        /// It gives the coordinates of the chunks closer to the player first.
        /// </summary>
        private static ListQueue<ChunkPosition> chunkQueue;

        private static LinkedList<ChunkPosition> chunkUnloadList;
    
        private static Dictionary<ChunkPosition, ChunkObject> loadedChunks;

        public static IReadOnlyDictionary<ChunkPosition, ChunkObject> LoadedChunks => loadedChunks;
        public static int TotalChunksInQueue => chunkQueue.Count;

        public static ChunkManager current { get; private set; }


        void Awake()
        {
            current = this;
            
            chunkPool = new ObjectPool(chunkPrefab, chunkPreallocationSize);

            chunkQueue = new ListQueue<ChunkPosition>(545);

            chunkUnloadList = new LinkedList<ChunkPosition>();

            loadedChunks = new Dictionary<ChunkPosition, ChunkObject>();

            // A repeating 0.01 s timer that only advances when Update calls TickTimer, so no
            // loading happens until the level is generated.
            chunkLoadTimer = new Timer(0.01f, true, LoadSomeChunks);
            chunkLoadTimer.Running = true;

            // Update still builds the queue on its first generated frame, because nothing is
            // queued or loaded yet.
            currentPlayerChunk = ChunkPosition.DetermineFromWorldPosition(playerTransform.position);
        }
    
        void Update()
        {
            if (LevelManager.levelIsGenerated)
            {
                var chunkPos = ChunkPosition.DetermineFromWorldPosition(playerTransform.position);

                // The second condition starts the first fill: with nothing queued and nothing
                // loaded, the queue is built even though the player has not moved.
                if( chunkPos != currentPlayerChunk || ( (chunkQueue.Count == 0) && (loadedChunks.Count == 0) ) )
                {
                    currentPlayerChunk = chunkPos;
                    UpdateChunkQueue();
                }

                chunkLoadTimer.TickTimer();

                UpdateChunkUnloadList();
                UnloadSomeChunks();
            }
        }

        /// <summary>
        /// Rebuilds the queue from scratch, so chunks queued for the old position but not yet
        /// loaded are dropped. Each ring L starts one step above the previous ring's end and walks
        /// 4L diagonal steps around the diamond at Manhattan distance L. For L = 1 around (0,0) it
        /// starts at (0,1), mulVector turns through (-1,-1), (1,-1), (1,1) and (-1,1), and it
        /// visits (-1,0), (0,-1), (1,0) and (0,1). With chunkLoadDistance 3, that gives 1 + 4 + 8 =
        /// 13 positions.
        /// </summary>
        private void UpdateChunkQueue()
        {
            // Skips positions that already have a ChunkObject, so only missing chunks are queued.
            void MarkChunk(ChunkPosition chunk)
            {
                if (!loadedChunks.ContainsKey(chunk))
                {
                    chunkQueue.Enqueue(chunk);
                }
            }
        
            chunkQueue.Clear();
        
            ChunkPosition chunkToCheck = currentPlayerChunk;
            Vector2Int mulVector = new Vector2Int(-1, 1);
        
            MarkChunk(chunkToCheck);

            //This algorithm gives the coordinates of the chunks closer to the player first
            for (int layer = 1; layer < chunkLoadDistance; layer++)
            {
                chunkToCheck += Vector2Int.up;
                for (int j = 0; j < 4 * layer; j++)
                {
                    if (j % (layer * 2) == 0)
                        mulVector *= new Vector2Int(1, -1);
                    if ((j - layer) % (layer * 2) == 0)
                        mulVector *= new Vector2Int(-1, 1);

                    chunkToCheck += mulVector;

                    MarkChunk(chunkToCheck);
                }
            }
        }

        /// <summary>
        /// Adds each loaded chunk beyond chunkLoadDistance at most once; Contains on the linked
        /// list is a linear scan for every loaded chunk.
        /// </summary>
        private void UpdateChunkUnloadList()
        {
            foreach (var chunkPair in loadedChunks)
            {
                if (!chunkUnloadList.Contains(chunkPair.Key) &&
                    ChunkPosition.Distance(chunkPair.Key, currentPlayerChunk) > chunkLoadDistance)
                {
                    chunkUnloadList.AddLast(chunkPair.Key);
                }
            }
        }

        /// <summary>
        /// Called by the timer. It dequeues positions in ring order, takes a pooled object,
        /// registers it in loadedChunks and places it at the chunk's world origin. Positions
        /// outside the level get the shared bedrockBoundaryChunk data, so one Chunk backs every
        /// boundary object.
        /// </summary>
        private void LoadSomeChunks()
        {
            int chunksLoaded = 0;
            while (chunksLoaded < chunkLoadSimultaneousCount)
            {
                if (chunkQueue.Count == 0)
                    return;
            
                ChunkPosition nextChunk = chunkQueue.Dequeue();
                GameObject chunkObject = chunkPool.SpawnObject();

            
                
                ChunkObject chObj = chunkObject.GetComponent<ChunkObject>();
            

                if (chObj == null)
                {
                    throw new System.Exception($"Trying to load chunk with no ChunkObject component: {nextChunk.Position}");
                }
            
                loadedChunks.Add(nextChunk, chObj);
            
                chObj.transform.position = (Vector2)nextChunk.WorldPosition;
            
                if( LevelManager.CurrentLevel.levelGrid.IsChunkInLevel(nextChunk) )
                {
                    Chunk chunkData = LevelManager.CurrentLevel.levelGrid.GetChunk(nextChunk);
                    ChunkLoader.LoadChunk(nextChunk, chObj, chunkData);
                    
                    chunksLoaded++;
                }
                else
                {
                    Chunk chunkData = LevelManager.bedrockBoundaryChunk;
                    ChunkLoader.LoadChunk(nextChunk, chObj, chunkData);
                    
                    chunksLoaded++;
                }
            }
        }
    
        private void UnloadSomeChunks()
        {
            Level level = LevelManager.CurrentLevel;
            for (int i = 0; i < chunkUnloadSimultaneousCount; i++)
            {
                if (chunkUnloadList.Count == 0)
                    return;
            
                ChunkPosition chunkPos = chunkUnloadList.First.Value;
                chunkUnloadList.RemoveFirst();
                // Distance is checked again because the player may have moved back since the entry
                // was queued; such a chunk stays loaded and its entry is simply dropped.
                if (ChunkPosition.Distance(chunkPos, currentPlayerChunk) > chunkLoadDistance)
                {
                    loadedChunks.Remove(chunkPos, out ChunkObject chunkObj);

                    // Mirrors LoadSomeChunks: positions outside the level were loaded with the
                    // boundary chunk, so they are unloaded with it too.
                    Chunk toUnload = LevelManager.bedrockBoundaryChunk;
                    if( level.levelGrid.IsChunkInLevel(chunkPos) ) 
                        toUnload = level.levelGrid.GetChunk(chunkPos);
                    
                    ChunkLoader.UnloadChunk(chunkObj, toUnload);
                    
                    // The chunk is unloaded before its object goes back to the pool for reuse.
                    chunkPool.ReturnObject(chunkObj.gameObject);
                }
            }
        }
    }
}
