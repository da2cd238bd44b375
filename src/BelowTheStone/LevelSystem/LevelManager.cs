/*
 * A Unity component that owns the current level through static state. It builds the level and its
 * generator, keeps a bedrock chunk used as the out-of-level fallback, refreshes changed block
 * visuals each frame, and tracks entity objects that have no level. Awake publishes the instance.
 * Start fills the bedrock chunk and, when no level exists yet, generates one from the first main
 * cave layer. Update then drains the level's blocksToUpdate collection.
 * CreateAndGenerateFreshLevel builds the level and its ordered generation layers under a lock, and
 * runs generation after releasing it.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using BelowTheStone.Databases;
using BelowTheStone.LevelSystem.LevelGen;
using System;

namespace BelowTheStone.LevelSystem
{
    public class LevelManager : MonoBehaviour
    {        
        // outside level border there is bedrock
        public static Chunk bedrockBoundaryChunk;
        
        // level
        private static Level currentLevel;
        
        //  static loose entity objects for use outside chunks
        private static Dictionary<ChunkPosition, List<EntityObject>> looseEntityObjects = new Dictionary<ChunkPosition, List<EntityObject>>();

        // level instances
        public static LevelManager Instance { get; private set; }
        public static Level CurrentLevel { get => currentLevel; set => currentLevel = value; }
        public static bool LevelExists => currentLevel != null;

        #region members
        // --------------
        // : properties :
        // --------------
        public int levelChunkSize = 16;

        // ------------
        // : settings :
        // ------------
        [SerializeField] private LevelGenerationData levelGenData;
        private static LevelGenDebugData levelGenDebugData;

        // -----------
        // : locking :
        // -----------
        public static LevelGenerator currentLevelGenerator;
        /// <summary>
        /// Guards level creation and layer setup; the generation itself runs after the lock is
        /// released.
        /// </summary>
        private static readonly object __genLock = new object();

        // ------------
        // : checkers :
        // ------------
        public static bool levelIsGenerated = false;
        #endregion

        #region Unity_Callbacks
        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {   
            // create indestructible bedrock chunk
            var bedrockBlock = Blocks.GetBlock("bedrock");
            var dirt = FloorTiles.GetFloorTile("dirt");
            // LevelUtil.GetBlockTileSafe returns this chunk's tile (0,0) for any position it
            // cannot resolve, so this chunk must exist before such lookups.
            bedrockBoundaryChunk = new Chunk(0, 0, null);
            // Covers all 64 local positions, so every tile of the chunk is bedrock over a dirt
            // floor.
            foreach (var localBlockPos in ChunkUtil.IterateChunkLocal())
            {
                var tileData = bedrockBoundaryChunk.GetBlockData(localBlockPos);
                tileData.BlockState.SetBlock(bedrockBlock);
                tileData.FloorTile = dirt;
            }

            // generate level if missing (debug)
            if (currentLevel == null)
            {
                // load asset to configurate level gen
                levelGenDebugData = AssetUtil.LoadAssetFromAddressables<LevelGenDebugData>("LevelGenDebugData");

                // Only the first main layer is generated here, with the size taken from the debug
                // asset.
                CreateAndGenerateFreshLevel(levelGenData.mainLayers[0], levelGenDebugData.EditorLevelSizeInChunks);
            }
            else
            {
                levelIsGenerated = true;
            }

        }

        private void Update()
        {
            // update all blocks changed in this frame
            if (currentLevel.blocksToUpdate.Count > 0)
            {
                // Update does not null-check currentLevel, so a level must exist by the first
                // frame; Start creates one when none is set. Each changed block's object is
                // refreshed, then its eight neighbours. GetBlockObject throws if the block's chunk
                // is not loaded.
                foreach (var item in currentLevel.blocksToUpdate)
                {
                    // update block and its neighbors
                    currentLevel.levelGrid.GetBlockObject(item).UpdateBlock();
                    LevelUtil.UpdateNeighborBlockTiles(CurrentLevel, item);
                }

                Debug.Log($"{currentLevel.blocksToUpdate.Count} blocks changed");
                // The collection is cleared only after the whole loop, so each entry is handled
                // once per frame.
                currentLevel.blocksToUpdate.Clear();
            }
        }

        private void OnDestroy()
        {
            looseEntityObjects.Clear();

            // force gc-collect
            GC.Collect();
        }

        private void OnDrawGizmos()
        {
            if (currentLevel != null)
            {
                var levelSize = currentLevel.levelGrid.levelSizeInBlocks;
                var defColor = Gizmos.color;
                Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
                // The box is drawn from -size/2 with the full size. For 16 chunks, 128 blocks give
                // a box from (-64,-64) to (64,64), which matches the origin used by
                // CreateAndGenerateFreshLevel.
                GizmosEx.DrawRectangle(new Vector2(-levelSize / 2, -levelSize / 2), new Vector2(levelSize, levelSize));
                Gizmos.color = defColor;
            }
        }
        #endregion

        public static void CreateAndGenerateFreshLevel(CaveLayer layerToGenerate, int levelSizeInChunks, LevelGenDebugData lgdd = null)
        {
            // if debug data provided, overwrite what's stored here
            if (lgdd != null)
            {
                // A debug asset passed in replaces the stored one for this generation and later
                // ones.
                levelGenDebugData = lgdd;
            }


            // level generator
            LevelGenerator levelGenerator;
            // locking level gen
            lock (__genLock)
            {
                // only in build use text file to determine level size
                // this means u can change level size without making new build
                if (!Application.isEditor)
                {
                    try
                    {
                        // In builds the size comes from this text file instead of the argument.
                        // int.Parse accepts surrounding whitespace, so "16" followed by a newline
                        // yields 16. A missing file or a non-number is rethrown to the caller.
                        var fileText = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "LevelChunkSize.txt"));
                        var parsedInt = int.Parse(fileText);
                        DebugScreen.LogMessage($"Successfuly read \"LevelChunkSize.txt\" | Size = {parsedInt}");
                        levelSizeInChunks = parsedInt;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }


                // create new level | offset level to the top-left
                currentLevel = new Level(levelSizeInChunks, new ChunkPosition(-levelSizeInChunks / 2, -levelSizeInChunks / 2));

                // create generator
                levelGenerator = new LevelGenerator(currentLevel, layerToGenerate);
                // Origin -n/2 centres the new level on zero: n = 16 gives chunks -8 to 7 and
                // blocks -64 to 63 on each axis. The generator stays exposed here while the level
                // is built and is reset to null once generation returns.
                currentLevelGenerator = levelGenerator;

                // construct all generation layers and add them to the generator

                // 1 - layer for biome generation
                var layerBiomeGen = new BiomeGenerator();

                // if debug-biome is specified make it so
                if (levelGenDebugData != null && levelGenDebugData.SingleBiome)
                {
                    // A missing biome is only logged; debugBiome is still assigned null.
                    if (levelGenDebugData.SingleBiomeType == null)
                    {
                        Debug.LogError("'levelGenDebugData.SingleBiomeType' is null; no specified debug biome");
                    }

                    layerBiomeGen.debugBiome = levelGenDebugData.SingleBiomeType;
                }

                // 2 - main rock body
                var layerMainRock = new MainRockGenerator();

                // 3 - pond layer
                var layerPondGen = new PondGenerator();
                // 4 - ores
                var layerOreGen = new OreGenerator();
                // 5 - caves
                var layerCaveGen = new CaveGenerator();
                // 6 - spawn area
                var layerSpawnGen = new SpawnAreaGenerator();
                // 7 - structures
                var layerStructureGen = new StructureGenerator();
                // 8 - cave entities
                var layerCaveEntitiesGen = new CaveEntitiesGenerator();

                // add all the generation layers in order
                levelGenerator.AddGenerationLayer(layerBiomeGen);
                levelGenerator.AddGenerationLayer(layerMainRock);
                levelGenerator.AddGenerationLayer(layerPondGen);
                levelGenerator.AddGenerationLayer(layerOreGen);
                levelGenerator.AddGenerationLayer(layerCaveGen);
                levelGenerator.AddGenerationLayer(layerSpawnGen);
                levelGenerator.AddGenerationLayer(layerStructureGen);
                levelGenerator.AddGenerationLayer(layerCaveEntitiesGen);

            }

            // generation step by step
            if (BelowTheStoneMainLogic.CurrentGameState != GameState.Type.tutorial)
            {
                // In the tutorial state no layers run, yet levelIsGenerated is still set and the
                // generator cleared, so the level stays as constructed.
                levelGenerator.GenerateLevel();
            }
            levelIsGenerated = true;
            currentLevelGenerator = null;
        }

        #region LooseEntityObjectContainer_Methods
        // loose entities are unparented to chunks, used when entities are saved and move onto 'kingdom' level
        public static void AddLooseEntityObjectToChunkContainer(EntityObject entityObject)
        {
            // Objects are keyed by the chunk that holds their transform position at the time of
            // the call.
            var chunkPosition = ChunkPosition.DetermineFromWorldPosition(entityObject.transform.position);
            // The first object in a chunk creates that chunk's list with capacity 8.
            var listExists = looseEntityObjects.TryGetValue(chunkPosition, out var entityList);
            if (!listExists)
            {
                entityList = new List<EntityObject>(8);
                looseEntityObjects.Add(chunkPosition, entityList);
            }

            // check preventing from same entity being there twice
            if (!entityList.Contains(entityObject))
            {
                entityList.Add(entityObject);
            }
        }

        public static void RemoveLooseEntityObjectToChunkContainer(EntityObject entityObject)
        {
            // Finds the list by the object's current position. An object that crossed a chunk
            // border must first be moved with MoveLooseEntityObjectInChunkContainer, or it will
            // not be found. Lists that become empty stay in the dictionary.
            var chunkPosition = ChunkPosition.DetermineFromWorldPosition(entityObject.transform.position);
            var listExists = looseEntityObjects.TryGetValue(chunkPosition, out var entityList);
            if (listExists)
            {
                // remove this object
                entityList.Remove(entityObject);
            }
        }

        public static void MoveLooseEntityObjectInChunkContainer(EntityObject entityObject, ChunkPosition from, ChunkPosition to)
        {
            // The from chunk must already have a list, because the indexer throws
            // KeyNotFoundException otherwise. The destination list is not checked for duplicates.
            var originList = looseEntityObjects[from];
            var listExists = looseEntityObjects.TryGetValue(to, out var destinationList);
            if (!listExists)
            {
                destinationList = new List<EntityObject>(8);
                looseEntityObjects.Add(to, destinationList);
            }
            originList.Remove(entityObject);
            destinationList.Add(entityObject);
        }

        public static List<EntityObject> GetLooseEntityObjectsOfChunk(ChunkPosition chunkPos)
        {
            var result = looseEntityObjects.TryGetValue(chunkPos, out var entityList);
            // Returns null, not an empty list, when the chunk has never had loose objects.
            return result ? entityList : null;
        }
        #endregion
    }
}
