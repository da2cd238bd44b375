/*
 * Describes one cave region: its main block, floor look, densities, and weighted lists of scenery,
 * placed objects, creatures and music. OnEnable turns each weighted list into a SimpleArrayPicker
 * and asks the spawn data to build its uniform and grouped pickers. The GetRandom methods then
 * draw from those pickers and return null when a picker holds no items. The three density values
 * are only handed out to callers and are not used by any code here.
 */
using BelowTheStone.Util;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone {
	[CreateAssetMenu(fileName = "New Biome", menuName = "Below The Stone/Database Objects/Biome Type")]
	public class BiomeType : NewDatabase.DatabaseElement {
		public Color DebugColor;

		[SerializeField] private BlockType mainBlock;
		[SerializeField] private Sprite floorTile;
		[SerializeField] private Material customFloorMaterial;

		/// <summary>
		/// Range limits the inspector slider to 0–100; code that sets the field directly is not
		/// clamped.
		/// </summary>
		[SerializeField, Range(0, 100)] private float caveSceneryDensity = 8f;
		[SerializeField] private EntityType[] caveSpawns;
		[SerializeField] private List<PickableItem<EntityType>> caveEntityScenery;

		[SerializeField, Range(0, 100)] private float cavePlacedEntityDensity = 8f;
		[SerializeField] private List<PickableItem<PlaceableEntityType>> cavePlacedEntityList;

		[SerializeField, Range(0, 100)] private float caveNpcDensity = 2f;
		[SerializeField] private List<PickableItem<EntityType>> caveEntityNPC;

		[SerializeField] private List<PickableItem<AudioClip>> songList;
		/// <summary>
		/// Initialised inline so a freshly created asset already has an object for OnEnable to call
		/// the Construct methods on.
		/// </summary>
		[SerializeField] private BiomeEntitySpawnData entitySpawnData = new BiomeEntitySpawnData();

		/// <summary>
		/// Every picker below is built in OnEnable, so the GetRandom methods and the two placement
		/// properties depend on OnEnable having run first.
		/// </summary>
		private SimpleArrayPicker<EntityType> caveSceneryPicker;
		private SimpleArrayPicker<PlaceableEntityType> cavePlacedEntityPicker;
		private SimpleArrayPicker<EntityType> caveNpcPicker;
		private SimpleArrayPicker<AudioClip> caveSongPicker;

		private List<SimpleArrayPicker<EntityType>> uniformEntityPlacements;
		private List<SimpleArrayPicker<BiomeEntitySpawnData.EntityGroupDefinition>> groupedEntityPlacements;

		/// <summary>
		/// Unity calls OnEnable when the asset loads, so the pickers are ready before gameplay code
		/// asks for random entries.
		/// </summary>
		private void OnEnable() {
			caveSceneryPicker = new SimpleArrayPicker<EntityType>(caveEntityScenery);
			cavePlacedEntityPicker = new SimpleArrayPicker<PlaceableEntityType>(cavePlacedEntityList);
			caveNpcPicker = new SimpleArrayPicker<EntityType>(caveEntityNPC);
			caveSongPicker = new SimpleArrayPicker<AudioClip>(songList);
			uniformEntityPlacements = entitySpawnData.ConstructUniformEntityPickers();
			groupedEntityPlacements = entitySpawnData.ConstructGroupedEntityPickers();
		}

		public BlockType MainBlock => mainBlock;

		public Sprite FloorSprite {
			get { return floorTile; }
		}

		public Material CustomFloorMaterial => customFloorMaterial;

		public float CaveSceneryDensity => caveSceneryDensity;
		public float CavePlacedEntityDensity => cavePlacedEntityDensity;
		public float CaveNPCDensity => caveNpcDensity;

		public BiomeEntitySpawnData EntitySpawnData => entitySpawnData;

		public List<SimpleArrayPicker<EntityType>> UniformEntityPlacements => uniformEntityPlacements;

		public List<SimpleArrayPicker<BiomeEntitySpawnData.EntityGroupDefinition>> GroupedEntityPlacements => groupedEntityPlacements;

		/// <summary>
		/// The TotalItems check keeps Pick from running on an empty list; for example, a biome with
		/// no scenery entries yields null, which callers must handle. The other three GetRandom
		/// methods follow the same rule.
		/// </summary>
		public EntityType GetRandomSceneryEntity() {
			if (caveSceneryPicker.TotalItems == 0)
				return null;
			return caveSceneryPicker.Pick();
		}

		public PlaceableEntityType GetRandomPlacedEntity() {
			if (cavePlacedEntityPicker.TotalItems == 0)
				return null;
			return cavePlacedEntityPicker.Pick();
		}

		public EntityType GetRandomNpcEntity() {
			if (caveNpcPicker.TotalItems == 0)
				return null;
			return caveNpcPicker.Pick();
		}

		public AudioClip GetRandomSong() {
			if (caveSongPicker.TotalItems == 0)
				return null;
			return caveSongPicker.Pick();
		}
	}
}
