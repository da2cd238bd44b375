/*
 * Holds level generation debug settings: a single-biome flag with its biome type, and a level size
 * in chunks that defaults to 16.
 */
using UnityEngine;
using BelowTheStone.Databases;

namespace BelowTheStone.LevelSystem
{
    [CreateAssetMenu(fileName = "LevelGenDebugData", menuName = "BTS/LevelGenDebugData", order = 1)]
    public class LevelGenDebugData : ScriptableObject
    {
        public bool SingleBiome = false;
        public BiomeType SingleBiomeType = null;

        public int EditorLevelSizeInChunks = 16;
    }
}
