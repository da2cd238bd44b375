/*
 * Picks a tile variant number for a cell from which of its eight neighbors count as filled. Each
 * public entry point fills an eight-slot stack buffer in the fixed neighbor order, using level
 * blocks, water tiles or a caller predicate. EvaluateNeighborTiles then walks the rule table and
 * returns the value of the first rule set that fits. The wall and floor paths turn that value into
 * TileData, while GetTileID returns the raw number. The same number indexes the exposed face table
 * in TileUtil, so the 47 rules and their values must stay aligned with it.
 */
using UnityEngine;
using System;

using BelowTheStone;
using BelowTheStone.LevelSystem;

namespace BelowTheStone.Tiles {
    /// <summary>
    /// Thrown when no rule set fits. The message is the eight neighbor flags joined with commas in
    /// neighbor order, such as True,False,True and so on.
    /// </summary>
    public class TileRuleNotFound : Exception {
        public TileRuleNotFound(Span<bool> neibData) 
            : base(string.Join(",", neibData.ToArray())) { }
    }
    public static class TileRuler {
        /// <summary>
        /// Condition for one neighbor: ANY ignores the cell, NON requires it to be empty, and SOM
        /// requires it to be filled.
        /// </summary>
        private enum Rule {
            ANY, NON, SOM = 3
        }

        /// <summary>
        /// Tells GetTileID whether the cell at a grid position counts as filled.
        /// </summary>
        public delegate bool TileRulePredicate(Vector2Int position);

        /// <summary>
        /// One row of the rule table: eight neighbor conditions in neighborPattern order, plus the
        /// variant number returned when all of them hold.
        /// </summary>
        private class RuleSet {
            private Rule[] ruleset;
            public readonly int ruleValue;

            public RuleSet(Rule[] ruleset, int ruleValue) {
                this.ruleset = ruleset;
                this.ruleValue = ruleValue;
            }

            /// <summary>
            /// Checks each of the eight neighbors against its condition and returns false on the
            /// first mismatch, so both arrays need at least eight entries. Example: with every
            /// neighbor filled, any NON condition fails the row, while an all-SOM row passes.
            /// </summary>
            public bool matches(Span<bool> neibData) {
                for(int i = 0; i < 8; i++) {
                    Rule rule = ruleset[i];
                    if (rule == Rule.ANY) continue;
                    if (rule == Rule.NON && neibData[i]) {
                        return false;
                    } else if (rule == Rule.SOM && !neibData[i]) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Neighbor offsets in reading order. Indexes 0 to 2 are the row at y+1 from x-1 to x+1, 3
        /// and 4 are left and right, and 5 to 7 are the row at y-1. Every neighbor buffer and rule
        /// row uses this index order.
        /// </summary>
        private static readonly BlockPosition[] neighborPattern = new BlockPosition[]{
            new BlockPosition(-1, 1),  new BlockPosition(0, 1),  new BlockPosition(1, 1),
            new BlockPosition(-1, 0),                            new BlockPosition( 1, 0),
            new BlockPosition(-1,-1),  new BlockPosition(0,-1),  new BlockPosition(1,-1), };

        /// <summary>
        /// The same offsets as Vector2Int, used by GetNeighborData; keep both arrays in the same
        /// order.
        /// </summary>
        public static readonly Vector2Int[] neighborPattern2 = new Vector2Int[]{
            new Vector2Int(-1, 1),  new Vector2Int(0, 1),  new Vector2Int(1, 1),
            new Vector2Int(-1, 0),                        new Vector2Int( 1, 0),
            new Vector2Int(-1,-1),  new Vector2Int(0,-1),  new Vector2Int(1,-1), };

        /// <summary>
        /// Rows are checked top to bottom and the first match wins, so overlapping rows are settled
        /// by position, and moving a row can change which variant a layout gets. Example: all eight
        /// neighbors filled fails rows 0 to 8, each of which has a NON, and matches row 9 (all
        /// SOM), giving 9. No neighbors filled fails every earlier row on some SOM and matches row
        /// 31, whose four side cells are NON and whose corners are ANY.
        /// </summary>
        private static readonly RuleSet[] ruleTiles = new RuleSet[]{
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.SOM }, 0),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.SOM }, 1),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.SOM, Rule.SOM, Rule.ANY }, 2),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.SOM,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.NON }, 3),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.NON, Rule.SOM, Rule.ANY }, 4),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.NON }, 5),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.NON, Rule.SOM, Rule.ANY }, 6),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.NON,                 Rule.NON, Rule.ANY, Rule.SOM, Rule.ANY }, 7),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.SOM,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.SOM }, 8),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.SOM }, 9),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.SOM, Rule.SOM, Rule.ANY }, 10),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.NON,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.SOM }, 11),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.SOM, Rule.SOM, Rule.ANY }, 12),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.NON,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 13),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.ANY, Rule.NON, Rule.ANY }, 14),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.ANY,  Rule.NON,                 Rule.NON, Rule.ANY, Rule.SOM, Rule.ANY }, 15),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.SOM,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 16),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 17),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.ANY, Rule.NON, Rule.ANY }, 18),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.NON }, 19),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.SOM }, 20),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.NON,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.SOM, Rule.NON }, 21),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.NON }, 22),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.SOM, Rule.ANY,  Rule.NON,                 Rule.NON, Rule.ANY, Rule.NON, Rule.ANY }, 23),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.NON }, 24),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.NON }, 25),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.NON }, 26),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 27),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 28),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 29),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.NON, Rule.SOM, Rule.ANY }, 30),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.NON,                 Rule.NON, Rule.ANY, Rule.NON, Rule.ANY }, 31),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.NON }, 32),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.NON }, 33),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.SOM }, 34),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.NON }, 35),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.SOM }, 36),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.NON,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 37),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.SOM, Rule.ANY, Rule.NON, Rule.ANY }, 38),
            new RuleSet(new Rule[]{ Rule.ANY, Rule.NON, Rule.ANY,  Rule.SOM,                 Rule.NON, Rule.ANY, Rule.NON, Rule.ANY }, 39),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.NON }, 40),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.SOM }, 41),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.SOM }, 42),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.SOM }, 43),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.SOM }, 44),
            new RuleSet(new Rule[]{ Rule.SOM, Rule.SOM, Rule.NON,  Rule.SOM,                 Rule.SOM, Rule.NON, Rule.SOM, Rule.SOM }, 45),
            new RuleSet(new Rule[]{ Rule.NON, Rule.SOM, Rule.SOM,  Rule.SOM,                 Rule.SOM, Rule.SOM, Rule.SOM, Rule.NON }, 46)
        };

        /// <summary>
        /// Variant for a wall block: a neighbor is filled when it holds a block that isn't air, and
        /// the rule value is then looked up through TileData.Get.
        /// </summary>
        public static TileData DetermineWallTileData(BlockPosition blockPos, LevelGrid level) {
            Span<bool> neibData = stackalloc bool[8];
            GenerateNeighborData(blockPos, level, neibData);

            return TileData.Get(EvaluateNeighborTiles(neibData));
        }

        /// <summary>
        /// Variant for a floor cell: here a neighbor is filled when its block data has a water
        /// tile, so the same rule table shapes the water edges.
        /// </summary>
        public static TileData DetermineFloorTileData(BlockPosition blockPos, LevelGrid level) {
            Span<bool> neibData = stackalloc bool[8];
            GenerateFloorNeighborData(blockPos, level, neibData);

            return TileData.Get(EvaluateNeighborTiles(neibData));
        }

        /// <summary>
        /// Variant number for any grid the caller describes through the predicate. It returns the
        /// rule value itself, not TileData.
        /// </summary>
        public static int GetTileID(Vector2Int position, TileRulePredicate tilePredicate) {
            Span<bool> neibData = stackalloc bool[8];
            GetNeighborData(position, tilePredicate, neibData);

            return EvaluateNeighborTiles(neibData);
        }
        
        /// <summary>
        /// Writes true for each neighbor that holds a block that isn't air. A null tile from the
        /// level leaves the slot false, because comparing a null nullable bool with false yields
        /// false.
        /// </summary>
        private static void GenerateNeighborData(BlockPosition blockPos, LevelGrid level, Span<bool> neighbors) {
            for(int i = 0; i < 8; i++) {
                bool hasBlock = false;
                // Any exception from the lookup falls back to the block at the origin of the
                // bedrock boundary chunk, so that neighbor takes that block's solidity.
                try{
                    BlockTileData tileData = level.GetBlockTile(blockPos + neighborPattern[i]);
                    hasBlock = tileData?.BlockState.IsAir == false;
                } catch(Exception) {
                    // With no boundary chunk, or no block data at its origin, the neighbor counts
                    // as empty.
                    BlockTileData tileData = LevelManager.bedrockBoundaryChunk?.GetBlockData(Vector2Int.zero);
                    if(tileData == null)
                        hasBlock = false;
                    else
                        hasBlock = tileData?.BlockState.IsAir == false;
                }

                neighbors[i] = hasBlock;
            }
        }

        /// <summary>
        /// Uses the same lookup and exception fallback as GenerateNeighborData, but the flag
        /// records whether the block data has a water tile rather than a solid block.
        /// </summary>
        private static void GenerateFloorNeighborData(BlockPosition blockPos, LevelGrid level, Span<bool> neighbors) {
            for(int i = 0; i < 8; i++) {
                BlockTileData tileData;
                try{
                    tileData = level.GetBlockTile(blockPos + neighborPattern[i]);
                } catch(Exception) {
                    tileData = LevelManager.bedrockBoundaryChunk.GetBlockData(Vector2Int.zero);
                }

                neighbors[i] = tileData.WaterTile != null;
            }
        }

        /// <summary>
        /// Calls the predicate once per neighbor, in neighborPattern2 order.
        /// </summary>
        private static void GetNeighborData(Vector2Int position, TileRulePredicate tilePredicate, Span<bool> neibors) {
            for(int i = 0; i < 8; i++) {
                neibors[i] = tilePredicate(position + neighborPattern2[i]);
            }
        }

        /// <summary>
        /// Linear search over ruleTiles that returns the value of the first matching row. A layout
        /// that fits no row throws TileRuleNotFound instead of returning a default.
        /// </summary>
        private static int EvaluateNeighborTiles(Span<bool> neighbors) {
            for(int i = 0; i < ruleTiles.Length; i++) {
                if(ruleTiles[i].matches(neighbors)) {
                    return ruleTiles[i].ruleValue;
                }
            }

            throw new TileRuleNotFound(neighbors);
        }
    }
}
