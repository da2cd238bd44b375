/*
 * Holds shared static events for creature deaths, item pickups by the player and player mining,
 * each passing the affected object.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public static class GameEvents
    {
        public static readonly GameEvent<CreatureObject> OnCreatureDeath = new GameEvent<CreatureObject>();
        public static readonly GameEvent<ItemDropEntity> OnItemPickedUpByPlayer = new GameEvent<ItemDropEntity>();

        public static readonly GameEvent<BlockTileData> OnPlayerMined = new GameEvent<BlockTileData>();
    }
}
