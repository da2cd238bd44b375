/*
 * Binds a pooled ChunkObject to a chunk's data and back. LoadChunk links the data and pushes each
 * block's state into its BlockObject, along with the floor, shoreline, material, wall tile and
 * crack where they apply. It then rebuilds the collider once all blocks are set, spawns or reloads
 * the chunk's entities and activates loose entity objects before raising OnAfterChunkLoaded.
 * UnloadChunk reverses these steps and raises OnAfterChunkUnloaded; both events fire after all
 * per-block and entity work is done.
 */
using System;
using BelowTheStone.LevelSystem;
using BelowTheStone.Tiles;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering.Universal;

namespace BelowTheStone.LevelSystem
{
	/// <summary>
	/// Instantiates or destroys chunk gameobjects, and sets up chunk data.
	/// </summary>
	public class ChunkLoader
	{

		public static event Action<ChunkObject, Chunk> OnAfterChunkLoaded;
		public static event Action<ChunkObject, Chunk> OnAfterChunkUnloaded;

		
		public static void LoadChunk(ChunkPosition chunkPosition, ChunkObject chunkObj, Chunk chunkData)
		{
			Level level = LevelManager.CurrentLevel;
			
			chunkData.SetChunkLoaded( chunkObj ); //This must be done first!
			chunkObj.ChunkPosition = chunkPosition;

			//Setup blocks
			foreach (var localPos in ChunkUtil.IterateChunkLocal())
			{
				// Offsetting the local position by the chunk's world origin gives the block's
				// level coordinate, which the tile rules and the crack lookup need.
				BlockPosition posInLevel = chunkPosition.WorldPosition + localPos.Position;
				var blockData = chunkData.GetBlockData( localPos );
				var blockObject = chunkObj.GetBlock( localPos );

				blockObject.LoadBlockData( blockData, posInLevel );

				blockObject.UpdateBlock();

				bool isAir = blockData.BlockState.IsAir;
            

				var floorTile = blockData.FloorTile;
				if( floorTile )
					blockObject.UpdateFloor( floorTile, blockData.WaterTile );
			
				// Water blocks pick a shoreline variant from their surroundings in the level grid.
				if( blockData.WaterTile != null )
				{
					var tile = TileRuler.DetermineFloorTileData( posInLevel, level.levelGrid );
					blockObject.FloorTileVisuals.SetTileID(tile.tileID);
				}
				else
				{
					// If not water, disable shorline for gfx performance
					blockObject.FloorTileVisuals.SetTileID(9);
				}
            
				Material baseFloorMat = blockObject.defaultFloorMaterial;
				// Material precedence is the floor tile's custom material, then the biome's, then
				// the block's default.
				Material customMat = blockData.Biome?.CustomFloorMaterial;
				if( blockData.FloorTile?.CustomFloorMaterial != null )
					customMat = blockData.FloorTile?.CustomFloorMaterial;
            
				if( customMat )
					baseFloorMat = customMat;
            
				blockObject.FloorSpriteRenderer.material = baseFloorMat;
			
				// Wall tiles and cracks apply only to solid blocks; when no crack exists, -1 is
				// passed.
				if( !isAir )
				{
					var tile = TileRuler.DetermineWallTileData( posInLevel, level.levelGrid );
					blockObject.SetTileIndex(tile.tileID);
				
					var crack = level.FindCrack(posInLevel);
					blockObject.SetCrackBasedOnDamage(crack?.BlockDamage ?? -1);
				}
			}

			// Runs once after the loop rather than per block, since the composite geometry depends
			// on the state of every block.
			chunkObj.GenerateCollider();

			//Setup loose entities
			foreach (EntityData entity in chunkData.EntityList) {

				// Entities without a root object get spawned; the others reload their existing
				// object.
				if (entity.EntityRootObject == null)
					LevelUtil.SpawnEntity(entity);
				else
					entity.LoadEntityObject();

            }
			SetLooseEntityObjectsActive(chunkPosition, true);

			chunkObj.OnChunkLoaded();
			OnAfterChunkLoaded?.Invoke(chunkObj, chunkData);
		}


		/// <summary>
		/// Clears the data's link first, then unloads all BLOCKS_PER_CHUNK block objects by flat
		/// index before the entity objects.
		/// </summary>
		public static void UnloadChunk(ChunkObject chunk, Chunk chunkData)
		{
			chunkData.UnloadChunkObject();

			//Unload block objects 
			for (int i = 0; i < Chunk.BLOCKS_PER_CHUNK; i++)
				chunk.GetBlock(i).UnloadBlock();

			//Unload loose entities
			foreach (EntityData entity in chunkData.EntityList)
				entity.UnloadEntityObject();

			SetLooseEntityObjectsActive(chunk.ChunkPosition, false);

			chunk.OnChunkUnloaded();
			OnAfterChunkUnloaded?.Invoke(chunk, chunkData);
		}

		private static void SetLooseEntityObjectsActive(ChunkPosition chPos, bool setActive)
		{
			List<EntityObject> looseEntityObjects = LevelManager.GetLooseEntityObjectsOfChunk(chPos);
			bool foundDeadReference = false;
			if (looseEntityObjects != null)
			{
				for (int i = 0; i < looseEntityObjects.Count; i++)
				{
					// Destroyed Unity objects compare equal to null, so entries whose object was
					// destroyed land in the else branch.
					if (looseEntityObjects[i]!=null)
					{
						looseEntityObjects[i].gameObject.SetActive(setActive);
					}
					else
					{
						foundDeadReference = true;
						
						// Theoretically this shouldn't happen, but there might have been a missed spot where they were supposed to removed from level
						EntityObject deadReferenceEntity= looseEntityObjects[i];
						Debug.LogError($"Trying to unload EntityObject that was destroyed [{deadReferenceEntity.GetInstanceID()}]");
					}
				}
			}

			if (foundDeadReference)
			{
				// Dead entries are removed after the loop so indices do not shift during
				// iteration; !obj is Unity's test for a destroyed or null object.
				looseEntityObjects.RemoveAll(obj => !obj);
			}
		}
	}
}
