using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.LevelSystem.LevelGen;
using BelowTheStone.LevelSystem.Structures;

namespace BelowTheStone.LevelSystem
{
	/// <summary>
	/// Level generation configuration.
	/// Most of the data is serialized in this object.
	/// </summary>
	[CreateAssetMenu( fileName = "LevelGenerationData", menuName = "BTS/Generation Data", order = 1 )]
	public class LevelGenerationData : ScriptableObject
	{
		/// <summary>
		/// All of the cave layer settings.
		/// From this you can determine what ores will spawn and how common they are.
		/// </summary>
	    [SerializeField]
	    public List<CaveLayer> mainLayers;

        /// <summary>
        /// This data determines wich biomes are to be created.
        /// </summary>
        [SerializeField]
        public List<BiomeType> generatedBiomes;

		/// <summary>
		/// How biomes are spawned.
		/// </summary>
		[SerializeField]
		public List<BiomeGenerationInfo> biomeGenerations;

        /// <summary>
        /// Generation data for big structures.
        /// </summary>
        [SerializeField]
        public List<LevelStructure> structures;

        /// <summary>
        /// Generation data for structures.
        /// </summary>
        [SerializeField]
        public List<LevelStructure> miniStructures;

        [SerializeField]
        public List<TileStructureObject> newSmallStructures;
	}

	/// <summary>
	/// Biome generation data.
	/// </summary>
	[System.Serializable]
	public class BiomeGenerationInfo
    {
		public BiomeType biome;
		public float offset;
		public float width = 1; //Higher values = More biomes will spawn
		public float scale = 1; //Lower the values = Larger biome sizes
	}
}
