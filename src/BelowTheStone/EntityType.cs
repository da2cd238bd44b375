/*
 * Base asset for any spawnable entity. It holds a display name, a static flag, a list of prefab
 * variants, an entity property template and test loot tables. Callers fetch a prefab by variant
 * index. GeneratePropertyList returns the template's CopyData result rather than the template
 * object.
 */
using BelowTheStone.LevelSystem;
using BelowTheStone.Util;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone {

	[CreateAssetMenu(fileName = "New Entity", menuName = "Below The Stone/Database Objects/Entity Type")]
	public class EntityType : NewDatabase.DatabaseElement {
		[SerializeField] private EntityProperties entityProperties = new EntityProperties();

		[SerializeField] protected string displayName;
		[SerializeField] private bool staticEntity;
		[SerializeField] private List<GameObject> entityPrefabVariants;

		public string DisplayName => displayName;

		/// <summary>
		/// The List indexer throws ArgumentOutOfRangeException when no variants are assigned.
		/// </summary>
		public GameObject MainEntityPrefab => entityPrefabVariants[0];

		public int TotalPrefabVariants => entityPrefabVariants.Count;

		/// <summary>
		/// Variant must be 0 to TotalPrefabVariants-1. A null entry is logged but still returned,
		/// so callers still receive null.
		/// </summary>
		public GameObject PickEntityPrefab(int variant = 0) {
			var prefab = entityPrefabVariants[variant];

			if (prefab == null) {
				Debug.LogError("EntityType has a null prefab variant: Entity = [" + name + "]");
			}

			return prefab;
		}

		public bool Static => staticEntity;

		public WeightedLoot TEST_lootChestData = new WeightedLoot();
		public List<WeightValuePair<ItemStackPicker>> TEST_newLootChestData = new List<WeightValuePair<ItemStackPicker>>();

		public EntityProperties GeneratePropertyList() {
			return entityProperties.CopyData();
		}

		public WeightedLoot TEST_LootChestData => TEST_lootChestData;

		public List<WeightValuePair<ItemStackPicker>> TEST_NewLootChestData => TEST_newLootChestData;
	}
}
