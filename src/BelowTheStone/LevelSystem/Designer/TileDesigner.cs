/*
 * Mirrors a tile structure into a grid of block objects so it can be edited in the scene. For one
 * grid position, it copies that cell's block visuals, floor and floor visibility onto the matching
 * block object and sets the object's tile index from the cell's neighbours. Whenever a cell
 * changes, the eight cells around it need their indices refreshed too. Disabling the component
 * destroys the objects it spawned and empties the grid slots.
 */
using BelowTheStone.LevelSystem.Structures;
using BelowTheStone.Tiles;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.LevelSystem.Designer
{
	/// <summary>
	/// ExecuteAlways makes Unity run Awake, OnDisable and Update in edit mode as well as play mode.
	/// </summary>
	[ExecuteAlways]
	public class TileDesigner : MonoBehaviour
	{
		public GameObject blockPrefab;

		public TileStructureObject tileStructure;

		private Grid2D<BlockObject> blockObjectGrid;

		public bool floorEditViewMode;

		private TileRuler.TileRulePredicate _TilePredicate;

		private void Awake() {
			tileStructure = null;
		}

		private void OnDisable() {
			ClearObjects();
		}

		public void Update() {
		}

		/// <summary>
		/// Reads both grids at the same position, so the position must be inside both of them. The
		/// returned object is the grid entry that was just updated.
		/// </summary>
		public BlockObject UpdateBlockObjectTile(Vector2Int tilePosition) {
			BlockObject testBlockObj = blockObjectGrid[tilePosition];
			var blockObj = tileStructure.Tiles[tilePosition];
			testBlockObj.FloorSpriteRenderer.enabled = !blockObj.igoreFloor;

			testBlockObj.UpdateBlockVisuals(blockObj.tile.BlockState.BlockData);
			testBlockObj.UpdateFloor(blockObj.tile.FloorTile);

			int tileID = TileRuler.GetTileID(tilePosition, _TilePredicate);
			testBlockObj.SetTileIndex(tileID);
			return blockObjectGrid[tilePosition];
		}

		public void UpdateNeighborBlockTileIDs(Vector2Int tilePosition) {
			// The check only looks at the structure's grid, so the block-object grid must have the
			// same size as the structure.
			for (int i = 0; i < 8; i++) {
				var neighborPos = tilePosition + TileRuler.neighborPattern2[i];
				if (tileStructure.Tiles.IsInGrid(neighborPos)) {
					blockObjectGrid[neighborPos].SetTileIndex(TileRuler.GetTileID(neighborPos, _TilePredicate));
				}
			}
		}

		/// <summary>
		/// Returns the index of the nearest placed entity within 1 unit of the point, or -1 if
		/// there is none. For example, entities at distances 0.8 and 0.4 give the second one; a
		/// single entity at 1.2 gives -1.
		/// </summary>
		public int GetIndexOfEntityNearPoint(Vector2 point) {
			float distance = float.MaxValue;
			int idx = -1;
			for (int i = 0; i < placedEntityObjects.Count; i++) {
				var dist = Vector2.Distance(placedEntityObjects[i].transform.position, point);

				if (dist < 1f) {
					if (dist < distance) {
						distance = dist;
						idx = i;
					}
				}
			}
			return idx;
		}

		/// <summary>
		/// Positions outside the grid count as empty, so cells at the border index as if air lies
		/// beyond them.
		/// </summary>
		private bool TilePredicate(Vector2Int position) {
			if (!tileStructure.Tiles.IsInGrid(position)) return false;

			return !tileStructure.Tiles[position].tile.BlockState.IsAir;
		}

		private List<GameObject> usedObjects = new List<GameObject>(64);
		private List<GameObject> placedEntityObjects = new List<GameObject>(64);

		private void ClearObjects() {
			// Only objects flagged DontSave are destroyed here. The others are only removed from
			// the list.
			foreach (var obj in usedObjects) {
				if ((obj.hideFlags & HideFlags.DontSave) != 0) {
					DestroyImmediate(obj);
				}
			}
			usedObjects.Clear();

			// The grid itself is kept and only its entries are cleared, so its size stays the same
			// after a clear.
			if (blockObjectGrid != null) {
				for (int i = 0; i < blockObjectGrid.Count; i++) blockObjectGrid[i] = null;
			}

			foreach (var obj in placedEntityObjects) {
				DestroyImmediate(obj);
			}
			placedEntityObjects.Clear();
		}
	}
}
