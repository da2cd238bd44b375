/*
 * Holds one level cell's data: its block state, biome, floor and water tiles, and the BlockObject
 * showing it, if there is one. Only blockState and floorTile are serialized; biome, waterTile and
 * BlockObjectScript are not.
 */
using System;
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    [Serializable]
    public class BlockTileData {
        [SerializeField] BlockState blockState = new BlockState();

        BiomeType biome;
        [SerializeField] FloorTileType floorTile;
        FloorTileType waterTile;

        public BlockState BlockState => blockState;
        public BiomeType Biome => biome;
        public FloorTileType FloorTile { get => floorTile; set => floorTile = value; }
        public FloorTileType WaterTile { get => waterTile; set => waterTile = value; }
        public bool BlockObjectIsLoaded => BlockObjectScript != null;
        public BlockObject BlockObjectScript { get; set; }

        public void SetBiome(BiomeType biome) {
            this.biome = biome;
        }
    }
}
