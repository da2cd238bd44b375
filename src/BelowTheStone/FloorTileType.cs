/*
 * Floor asset holding a main sprite, indexed alternate sprites, an optional material and a
 * solidity flag.
 */
using UnityEngine;

namespace BelowTheStone {
	public class FloorTileType : NewDatabase.DatabaseElement {
		[SerializeField] private Sprite mainFloorSprite;
		[SerializeField] private Sprite[] alternateFloorSprites;
		[SerializeField] private Material customFloorMaterial;

		public Sprite MainFloorSprite => mainFloorSprite;

		public int TotalAlternateSprites => alternateFloorSprites.Length;

		/// <summary>
		/// Index must be 0 to TotalAlternateSprites-1; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		public Sprite GetAlternateFloorSprite(int index) {
			return alternateFloorSprites[index];
		}

		public Material CustomFloorMaterial => customFloorMaterial;

		// Allow entities to walk to them or not
		public bool isSolid = true;
	}
}
