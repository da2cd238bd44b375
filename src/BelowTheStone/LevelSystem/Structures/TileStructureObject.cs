/*
 * An asset describing a reusable structure. It holds a grid of tiles, each a block and a floor
 * with flags marking parts to leave untouched, plus entities placed at fractional positions. The
 * tile grid and the entity list are serialized. entitiesInGrid is a lookup by floored position;
 * OnEnable rebuilds it from the list, and it keeps at most one entity per cell. Editing methods
 * write the block or floor and clear the matching ignore flag, while marking a part ignored blanks
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone.Databases;
using BelowTheStone.NewDatabase;

namespace BelowTheStone.LevelSystem.Structures
{
    public class TileStructureObject : ScriptableObject
    {
        #region members
        // --------------
        // : properties :
        // --------------
        private static FloorTileType _defaultFloorTile;

        [SerializeField]
        private Grid2D<PlacedTile> structureTiles = new Grid2D<PlacedTile>(16, 16);
        [SerializeField]
        private List<PlacedEntity> placedEntities = new List<PlacedEntity>();

        // quickly check for stored entities in structure
        private Grid2D<PlacedEntity> entitiesInGrid = new Grid2D<PlacedEntity>(16, 16);

        // ----------------
        // : read-/access :
        // ----------------
        public Grid2D<PlacedTile> Tiles => structureTiles;
        public IReadOnlyList<PlacedEntity> PlacedEntities => placedEntities;
        public Vector2Int Size => structureTiles.Size;
        #endregion
        #region methods

        // --------------
        // : setter(s) / unity lifecycle:
        // --------------

        private void OnEnable()
        {
            // quit if not ready!
            if(!SODatabase.IsLoadedAndReady)
            {
                // Returning here also skips rebuilding entitiesInGrid, which stays as constructed
                // until a later OnEnable.
                return;
            }

            // set floor default values
            if(_defaultFloorTile == null)
            {
                // Loaded once and shared by all instances; until this runs, SetTileDefaults
                // assigns a null floor.
                _defaultFloorTile = FloorTiles.GetFloorTile("stone");
            }

            // init entity grid
            entitiesInGrid.Resize(structureTiles.Width, structureTiles.Height);
            for (int i = 0; i < entitiesInGrid.Count; i++)
            {
                entitiesInGrid[i] = null;
            }

            // register placed entities in the grid
            for (int i = 0; i < placedEntities.Count; i++)
            {
                // Entities that share a floored cell overwrite each other here, and the last one
                // in the list wins.
                entitiesInGrid[placedEntities[i].GridPosition] = placedEntities[i];
            }
        }

        private void Reset()
        {
            for (int i = 0; i < structureTiles.Count; i++)
            {
                // New tiles start with both ignore flags set. ClearTiles then sets air and the
                // default floor without changing the flags.
                structureTiles[i] = new PlacedTile();
            }

            // reset tile colors
            ClearTiles();

            // remove all placed entities
            placedEntities.Clear();
            for (int i = 0; i < entitiesInGrid.Count; i++)
            {
                entitiesInGrid[i] = null;
            }
        }

        public void ClearTiles()
        {
            foreach (var item in structureTiles)
            {
                SetTileDefaults(item);
            }
        }

        public void Resize(Vector2Int newSize)
        {
            var prevSize = structureTiles.Size;
            structureTiles.Resize(newSize.x, newSize.y);

            // only if grid is scaled up, initialize new tiles
            if (newSize.x > prevSize.x || newSize.y > prevSize.y)
            {
                // A null slot left by growth gets a PlacedTile with air and the default floor, but
                // both its ignore flags are still set.
                for (int i  = 0; i < structureTiles.Count; i++)
                {
                    if (structureTiles[i] == null)
                    {
                        var tile = new PlacedTile();
                        structureTiles[i] = tile;
                        SetTileDefaults(tile);
                    }
                }
            }
            
            // verify if entities placement is still valid after resizing
            var validGridArea = new Rect(0, 0, newSize.x, newSize.y);
            // Checked against the old lookup grid before it is resized, so entities past the new
            // edge are still found. Rect.Contains excludes the max edge, so shrinking to 8×8 drops
            // an entity at (8.0, 2.0) but keeps one at (7.9, 2.0).
            for (int i = 0; i < entitiesInGrid.Count; i++)
            {
                if (entitiesInGrid[i] != null && !validGridArea.Contains(entitiesInGrid[i].entityPosition))
                {
                    placedEntities.Remove(entitiesInGrid[i]);
                }
            }
            entitiesInGrid.Resize(newSize.x, newSize.y);
        }

        public void SetBlock(Vector2Int gridPosition, BlockType block)
        {
            var tile = structureTiles[gridPosition];
            tile.tile.BlockState.SetBlock(block);
            tile.ignoreWall = false;
        }

        public void SetFloor(Vector2Int gridPosition, FloorTileType floor)
        {
            var tile = structureTiles[gridPosition];
            tile.tile.FloorTile = floor;
            tile.igoreFloor = false;
        }

        public void SetBlockIgnore(Vector2Int gridPosition, bool ignore)
        {
            var tile = structureTiles[gridPosition];
            tile.ignoreWall = ignore;
            // Ignoring forces the stored block to air; un-ignoring keeps whatever block is stored.
            if (ignore)
            {
                tile.tile.BlockState.SetBlock(Blocks.AIR);
            }
        }

        public void SetFloorIgnore(Vector2Int gridPosition, bool ignore)
        {
            var tile = structureTiles[gridPosition];
            tile.igoreFloor = ignore;
            // Ignoring clears the floor to null; un-ignoring leaves it null until SetFloor is
            // called.
            if (ignore)
            {
                tile.tile.FloorTile = null;
            }
        }

        public void PlaceNewEntity(EntityType entityToPlace, Vector2 position)
        {
            var genPos = Vector2Int.FloorToInt(position);
            // Only one entity is allowed per floored cell. A placement at (2.7, 5.1) uses cell
            // (2,5), and a second request for that cell is silently dropped.
            if (entitiesInGrid[genPos] == null)
            {
                var entity = new PlacedEntity
                {
                    entityToPlace = entityToPlace,
                    entityPosition = position
                };
                placedEntities.Add(entity);
                entitiesInGrid[genPos] = entity;
            }
        }

        public void RemovePlacedEntity(int entityIndexInList)
        {
            var item = placedEntities[entityIndexInList];
            var genPos = Vector2Int.FloorToInt(item.entityPosition);
            // The lookup cell is found from the entity's own position before its removal, which
            // keeps the list and the grid in step.
            placedEntities.RemoveAt(entityIndexInList);
            entitiesInGrid[genPos] = null;
        }

        // --------------
        // : getter(s) :
        // --------------
        public PlacedTile GetTile(Vector2Int gridPosition)
        {
            return structureTiles[gridPosition];
        }


        // --------------------
        // : private accessors :
        // --------------------
        private void SetTileDefaults(PlacedTile tile)
        {
            // Leaves the ignore flags unchanged.
            tile.tile.BlockState.SetAir();
            tile.tile.FloorTile = _defaultFloorTile;
        }
        #endregion
    }

    [System.Serializable]
    public class PlacedTile
    {
        [SerializeField]
        public BlockTileData tile = new BlockTileData();
        /// <summary>
        /// Both flags default to true, so a new tile is ignored until SetBlock or SetFloor is
        /// called.
        /// </summary>
        [SerializeField]
        public bool ignoreWall = true;
        [SerializeField]
        public bool igoreFloor = true;
    }

    [System.Serializable]
    public class PlacedEntity
    {
        [SerializeField]
        public EntityType entityToPlace;
        [SerializeField]
        public Vector2 entityPosition;

        /// <summary>
        /// Floors each axis; for example, (2.7, -0.2) gives (2, -1).
        /// </summary>
        public Vector2Int GridPosition => Vector2Int.FloorToInt(entityPosition);
    }

}
