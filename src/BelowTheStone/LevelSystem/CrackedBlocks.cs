/*
 * Keeps damage records for recently hit blocks in a linked list, newest first, and applies each
 * hit through CrackBlock. After every call, the three Last properties describe that call's result:
 * the crack that grew, the block that broke, or the oldest crack that decayed. Once the list holds
 * more than MaxCracks entries, each call decays only the oldest record and removes it when its
 * damage reaches zero. The list can therefore stay above the limit for several calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    public class CrackedBlocks {
        public BlockCrackData LastChangedCrack { get; private set; }
        public BlockCrackData LastBrokenBlock { get; private set; }
        public BlockCrackData LastDecayedCrack { get; private set; }
        public const int MaxCracks = 20;

        LinkedList<BlockCrackData> crackQueue = new LinkedList<BlockCrackData>();

        Level associatedLevel;

        public CrackedBlocks(Level associatedLevel) {
            this.associatedLevel = associatedLevel;
        }

        public void CrackBlock(BlockPosition blockPos, float blockDamage) {
            // Cleared first so callers never see results from an earlier call. A position outside
            // the level leaves all three null.
            LastChangedCrack = null;
            LastBrokenBlock = null;
            LastDecayedCrack = null;

            BlockCrackData existing = FindCrackData(blockPos);
            if(existing == null) {
                existing = AddNewCrack(blockPos);
                if(existing == null) {
                    return;
                }
            }

            existing.DamageBlock(blockDamage);
            if(existing.IsBlockBroken) {
                 // A broken block leaves the list, and LastChangedCrack stays null.
                 RemoveBrokenBlock(existing);
            }
            else {
                LastChangedCrack = existing;
            }

            // Example: with 21 records and an oldest crack of hardness 8 at damage 5, it takes
            // three more calls (5 to 3, 3 to 1, 1 to 0) before that record is removed.
            if(crackQueue.Count > MaxCracks) {
                DecayOldCrack();
            }
        }

        public BlockCrackData FindCrackData(BlockPosition blockPosition) {
            // A linear scan. The list is kept near MaxCracks entries, so this stays short.
            foreach(var crack in crackQueue) {
                if(crack.Position == blockPosition) {
                    return crack;
                }
            }

            return null;
        }
        
        private BlockCrackData AddNewCrack(BlockPosition blockPos) {
            BlockCrackData newCrack = null;
            if(associatedLevel.levelGrid.IsBlockPositionInLevel(blockPos)) {
                // The record takes its hardness from the block at the moment of the first hit.
                int blockHardness = associatedLevel.GetBlockState(blockPos).BlockData.Hardness;
                newCrack = new BlockCrackData(blockPos, blockHardness);
                crackQueue.AddFirst(newCrack);
            }
            
            return newCrack;
        }

        private void DecayOldCrack() {
            BlockCrackData oldCrack = crackQueue.Last.Value;
            oldCrack.ReverseBlockDamage();
            LastDecayedCrack = oldCrack;

            if(oldCrack.BlockDamage <= 0f) {
                crackQueue.RemoveLast();
            }
        }

        private void RemoveBrokenBlock(BlockCrackData existingCrack) {
            crackQueue.Remove(existingCrack);
            LastBrokenBlock = existingCrack;
        }
        

    }
}
