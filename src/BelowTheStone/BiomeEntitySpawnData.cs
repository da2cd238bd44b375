/*
 * Defines the serialized, per-biome description of which entities may be placed and how they are
 * grouped. It holds two lists of placement layers, each with a 0–1 density. Uniform layers carry a
 * weighted pool of single entity types. Grouping layers carry a weighted pool of group
 * definitions. The two Construct methods turn each list into a parallel list of pickers built from
 * those weighted pools, so a caller can pair picker i with layer i.
 */
using System.Collections.Generic;
using BelowTheStone.Util;
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class BiomeEntitySpawnData
    {
        /// <summary>
        /// Shared base for both layer kinds. It only stores the density, which the Range attribute
        /// limits to 0–1 in the inspector.
        /// </summary>
        [System.Serializable]
        [SerializeField]
        public abstract class EntityPlacementLayer
        {
            [SerializeField, Range(0, 1)]
            private float placementDensity;
            public float PlacementDensity => placementDensity;
        }


        /// <summary>
        /// Layer whose weighted pool holds single entity types rather than groups.
        /// </summary>
        [System.Serializable]
        public class EntityPlacementUniform : EntityPlacementLayer
        {
            [SerializeField]
            private List<WeightValuePair<EntityType>> entityPool;
            public List<WeightValuePair<EntityType>> EntityPool => entityPool;
        }

        /// <summary>
        /// Layer whose weighted pool holds group definitions; each entry can name several entity
        /// types.
        /// </summary>
        [System.Serializable]
        public class EntityPlacementGrouping : EntityPlacementLayer
        {
            [SerializeField]
            private List<WeightValuePair<BiomeEntitySpawnData.EntityGroupDefinition>> entityGroups;
            public List<WeightValuePair<BiomeEntitySpawnData.EntityGroupDefinition>> EntityGroups => entityGroups;
        }
        
        
        /// <summary>
        /// Group recipe: the entity types that may make up the group and a two-component group
        /// size.
        /// </summary>
        [System.Serializable]
        public class EntityGroupDefinition
        {
            [SerializeField] 
            private EntityType[] entityTypes;
            public int TotalEntityTypes => entityTypes.Length;
            /// <summary>
            /// With no argument it returns the first type; an empty array or an index at or past
            /// TotalEntityTypes throws IndexOutOfRangeException.
            /// </summary>
            public EntityType GetEntityType(int i = 0) => entityTypes[i];

            /// <summary>
            /// Defaults to (1, 1) when a new instance is created before the inspector sets a value.
            /// </summary>
            [SerializeField] 
            private Vector2Int randomGroupSize = new Vector2Int(1, 1);
            public Vector2Int RandomGroupSize => randomGroupSize;
        }

        [SerializeField]
        private List<EntityPlacementUniform> uniformEntityPlacements = new ();
        public List<EntityPlacementUniform> UniformEntityPlacements => uniformEntityPlacements;
        
        [SerializeField]
        private List<EntityPlacementGrouping> groupedEntityPlacements = new ();
        public List<EntityPlacementGrouping> GroupedEntityPlacements => groupedEntityPlacements;

        /// <summary>
        /// Builds one picker per uniform layer, in list order, from that layer's EntityPool; an
        /// empty layer list gives an empty result.
        /// </summary>
        public List<SimpleArrayPicker<EntityType>> ConstructUniformEntityPickers()
        {
            List<SimpleArrayPicker<EntityType>> entityPickers = new();

            for (int i = 0; i < uniformEntityPlacements.Count; i++)
            {
                entityPickers.Add(new SimpleArrayPicker<EntityType>(uniformEntityPlacements[i].EntityPool));
            }
            
            return entityPickers;
        }
        
        /// <summary>
        /// Mirrors ConstructUniformEntityPickers for grouping layers, so index i of the result is
        /// built from groupedEntityPlacements[i].EntityGroups.
        /// </summary>
        public List<SimpleArrayPicker<EntityGroupDefinition>> ConstructGroupedEntityPickers()
        {
            List<SimpleArrayPicker<EntityGroupDefinition>> entityPickers = new();

            for (int i = 0; i < groupedEntityPlacements.Count; i++)
            {
                entityPickers.Add(new SimpleArrayPicker<EntityGroupDefinition>(groupedEntityPlacements[i].EntityGroups));
            }
            
            return entityPickers;
        }
    }
}
