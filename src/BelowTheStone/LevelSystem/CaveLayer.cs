/*
 * Holds the generation settings for one cave layer as an editor-created asset: ore spawn bands,
 * biome spawn info, and small-structure options given both as weighted lists and as offset-based
 * zones. When the asset is enabled, OnEnable wraps the two weighted option lists in
 * SimpleArrayPicker instances, and generation code reads them through the public properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.LevelSystem.LevelGen;
using BelowTheStone.Util;
using BelowTheStone.LevelSystem.Structures;

namespace BelowTheStone.LevelSystem
{

    /// <summary>
    /// This controls the generation of a layer of the cave.
    /// It should contain ore & structure generation data.
    /// </summary>
    [CreateAssetMenu]
    public class CaveLayer : ScriptableObject
    {
        //The order of these are the same as the z axis, i.e. index 0 has the highest z
        [SerializeField]
        private List<OreSpawnData> mainOreSpawnData;


        #region BIOMES

        [SerializeField]
        private List<BiomeGenerationInfo> biomes;

        #endregion BIOMES

        /// <summary>
        /// Legacy options use LevelStructure rather than TileStructureObject, and each kind gets
        /// its own picker.
        /// </summary>
        [SerializeField]
        private List<StructureGenerationOption_Legacy> smallStructuresUniversal_legacy;
        [SerializeField]
        private List<StructureGenerationOption> smallStructuresUniversal;

        [SerializeField]
        private List<StructureGenerationZone> smallStructuresDistance;

        #region
        public List<OreSpawnData> MainOreSpawnData => mainOreSpawnData;


        public List<BiomeGenerationInfo> Biomes => biomes;

        #endregion

        #region Structures

        /// <summary>
        /// These are built in OnEnable, so they are null until the asset has been enabled.
        /// </summary>
        private SimpleArrayPicker<TileStructureObject> smallStructuresUniversalPicker;
        private SimpleArrayPicker<LevelStructure> smallStructuresUniversalPicker_legacy;

        public SimpleArrayPicker<TileStructureObject> SmallStructuresUniversalPicker => smallStructuresUniversalPicker;
        public SimpleArrayPicker<LevelStructure> SmallStructuresUniversalPicker_Legacy => smallStructuresUniversalPicker_legacy;



        public List<StructureGenerationZone> SmallStructuresDistance => smallStructuresDistance;

        /// <summary>
        /// Unity calls this when it loads or enables the asset, so the pickers are rebuilt from the
        /// serialized lists each time.
        /// </summary>
        private void OnEnable()
        {
            smallStructuresUniversalPicker = new(smallStructuresUniversal);
            smallStructuresUniversalPicker_legacy = new(smallStructuresUniversal_legacy);
        }

        #endregion
    }

    /// <summary>
    /// Pairs a structure with a relative weight, and converts itself to the WeightValuePair form
    /// that IWeightValuePair requires.
    /// </summary>
    [Serializable]
    public class StructureGenerationOption : IWeightValuePair<TileStructureObject>
    {
        public TileStructureObject structure;
        /// <summary>
        /// The default of 1 gives a newly added entry the same weight as other default entries.
        /// </summary>
        public float weight = 1;

        public WeightValuePair<TileStructureObject> ToWeightValuePair()
        {
            return new WeightValuePair<TileStructureObject>(structure, weight);
        }
    }

    [Serializable]
    public class StructureGenerationOption_Legacy : IWeightValuePair<LevelStructure>
    {
        public LevelStructure structure;
        public float weight = 1;

        public WeightValuePair<LevelStructure> ToWeightValuePair()
        {
            return new WeightValuePair<LevelStructure>(structure, weight);
        }
    }

    /// <summary>
    /// A structure list with offset, width and scale values of the same shape as OreSpawnData and
    /// BiomeGenerationInfo; width and scale default to 1 when the entry is created in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class StructureGenerationZone
    {
        public List<TileStructureObject> structures;
        public float offset;
        public float width = 1;
        public float scale = 1;
    }

    #region Struct classes

    /// <summary>
    /// The constructor lets code build entries directly, since struct fields otherwise default to
    /// zero.
    /// </summary>
    [Serializable]
    public struct OreSpawnData
    {
        public OreType ore;
        public float offset;
        public float width; //Higher values = More ore will spawn
        public float scale; //Lower the values = Larger ore sizes

        public OreSpawnData(OreType ore, float offset, float width, float scale)
        {
            this.ore = ore;
            this.offset = offset;
            this.width = width;
            this.scale = scale;
        }
    }

    #endregion //Struct classes
}
