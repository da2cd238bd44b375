/*
 * Runs a list of generation layers over one level, then rebuilds walkability. Layers run in the
 * order they were added, and each gets the same world seed drawn from Rand. Afterwards every block
 * of every chunk is written into LevelManager.CurrentLevel as walkable exactly when it is air.
 * Only then is the current level told that generation has finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace BelowTheStone.LevelSystem.LevelGen
{
    [Serializable]
    public class LevelGenerator
    {
        private Level generatedLevel;
        private CaveLayer caveLayerToGenerate;
        private int                   seed;
        
        private List<GenerationLayer> generationLayers;

        public CaveLayer CaveLayerToGenerate
        {
            get { return caveLayerToGenerate; }
        }

        public IReadOnlyList<GenerationLayer> GenerationLayers => generationLayers;

        public LevelGenerator(Level level, CaveLayer caveLayerToGenerate)
        {
            generationLayers = new List<GenerationLayer>();
            
            generatedLevel = level;
            this.caveLayerToGenerate = caveLayerToGenerate;
        }
        
        public void AddGenerationLayer(GenerationLayer layer)
        {
            // Layers reach back through parentGenerator; StructureGenerator reads
            // CaveLayerToGenerate this way. Layers must therefore be added through this method and
            // not straight into the list.
            layer.parentGenerator = this;
            generationLayers.Add(layer);
        }
        
        public void GenerateLevel()
        {
            uint worldSeed = Rand.Next();
            
            DebugScreen.LogMessage($"World Seed = {worldSeed}");

            Stopwatch sw = Stopwatch.StartNew();
            
            // The uint seed is cast to int, so values above int.MaxValue arrive as negative
            // numbers.
            foreach (GenerationLayer generator in generationLayers)
                generator.GenerateLayer(generatedLevel, (int) worldSeed);

            float timeToGenerate = (float)sw.Elapsed.TotalSeconds;

            DebugScreen.LogMessage($"Time to generate level: {timeToGenerate} sec ({timeToGenerate*1000.0f} ms)" );
            
            foreach (Chunk chunk in generatedLevel.levelGrid.ChunkData)
            {
                // Walks the 8 by 8 local positions of each chunk, offset by the chunk's origin
                // block. A chunk at origin (16, 8) with local (3, 5) marks tile (19, 13).
                for (int x = 0; x < 8; x++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        BlockTileData data = chunk.GetBlockData(new BlockPosition(x, y));
                        
                        LevelManager.CurrentLevel.SetTileWalkable(data.BlockState.IsAir, chunk.OriginBlock.x + x, chunk.OriginBlock.y + y);

                    }
                }
            }
            
                // Runs only after walkability has been written for every chunk.
                LevelManager.CurrentLevel.OnLevelGenerationFinished();
        }
    }
}
