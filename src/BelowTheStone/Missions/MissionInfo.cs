/*
 * Models a mission's goal and counter. The MissionInfo base reports not complete, zero progress,
 * no icon and no title. The Collect, Kill and Mine subclasses each pair a target type with a goal
 * and a current count. In each of them, completion means count >= goal and progress is count
 * divided by goal; TrackedMission and the UI read these, while MissionLogics raises the counts
 * through the public setters. Mission type and gold reward are init-only on the base, and mine
 * icons come from a static per-ore sprite cache.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BelowTheStone.Missions
{
    /// <summary>
    /// This class holds the data that represents a certain mission.
    /// </summary>
    public class MissionInfo
    {
        protected MissionType missionType;
        protected int goldReward;
        protected bool required;

        private List<MissionReward> otherRewards = new List<MissionReward>(2);

        /// <summary>
        /// Init-only, so it can be set only in an object initializer or constructor.
        /// </summary>
        public MissionType MissionType
        {
            get => missionType;
            init => missionType = value;
        }

        public int GoldReward
        {
            get => goldReward;
            init => goldReward = value;
        }

        /// <summary>
        /// Exposes the list read-only, so callers cannot add through this property.
        /// </summary>
        public IReadOnlyList<MissionReward> OtherRewards => otherRewards;

        /// <summary>
        /// Base defaults; each subclass here overrides them.
        /// </summary>
        public virtual bool IsMissionCompleted() => false;
        public virtual float MissionProgress() => 0f;
        public virtual Sprite GetMissionIcon() => null;
        public virtual string GenerateMissionTitle() => null;
        public virtual void GenerateTrackerLabel(StringBuilder sb) { }
    }

    public class CollectMissionInfo : MissionInfo
    {
        private ItemType itemToCollect;
        private int collectGoal;
        private int currentCollected;

        public ItemType ItemToCollect { get => itemToCollect; set => itemToCollect = value; }
        public int CollectGoal { get => collectGoal; set => collectGoal = value; }
        public int CurrentCollected { get => currentCollected; set => currentCollected = value; }

        public CollectMissionInfo(ItemType itemToCollect, int collectGoal)
        {
            this.itemToCollect = itemToCollect;
            this.collectGoal = collectGoal;
        }

        /// <summary>
        /// A count at or above the goal counts as done, so a goal of 0 is complete from the start.
        /// </summary>
        public override bool IsMissionCompleted() => currentCollected >= collectGoal;
        /// <summary>
        /// Uses float division: 3 of 10 gives 0.3. A count past the goal gives more than 1, and a
        /// goal of 0 gives NaN or infinity instead of throwing.
        /// </summary>
        public override float MissionProgress() => (float)currentCollected / collectGoal;
        public override Sprite GetMissionIcon() => itemToCollect.InventorySprite;
        public override string GenerateMissionTitle() => $"Collect {collectGoal} {itemToCollect.DisplayName}";

        public override void GenerateTrackerLabel(StringBuilder sb)
        {
            // Builds, for example, "Collect <color=#4ED0FD>Name</color> 3/10"; the rich-text tag
            // colors only the item name.
            sb.Append("Collect <color=#4ED0FD>");
            sb.Append(itemToCollect.DisplayName);
            sb.Append("</color> ");
            sb.Append(currentCollected);
            sb.Append("/");
            sb.Append(collectGoal);
        }
    }

    public class KillMissionInfo : MissionInfo
    {
        private EntityType entityToKill;
        private int killGoal;
        private int currentKilled;

        public int KillGoal { get => killGoal; set => killGoal = value; }
        public EntityType EntityToKill { get => entityToKill; set => entityToKill = value; }
        public int CurrentKilled { get => currentKilled; set => currentKilled = value; }

        public KillMissionInfo(EntityType entityToKill, int killGoal)
        {
            this.entityToKill = entityToKill;
            this.killGoal = killGoal;
        }

        public override bool IsMissionCompleted() => currentKilled >= killGoal;
        public override float MissionProgress() => (float)currentKilled / killGoal;

        /// <summary>
        /// The cast expects entityToKill to be a CreatureEntityType so that it can reach the
        /// journal sprite.
        /// </summary>
        public override Sprite GetMissionIcon()
            => ((CreatureEntityType)entityToKill).JournalSprite;

        public override string GenerateMissionTitle()
            => $"Slay {killGoal} {entityToKill.DisplayName}";

        public override void GenerateTrackerLabel(StringBuilder sb)
        {
            sb.Append("Slay <color=#4ED0FD>");
            sb.Append(entityToKill.DisplayName);
            sb.Append("</color> ");
            sb.Append(currentKilled);
            sb.Append("/");
            sb.Append(killGoal);
        }
    }

    public class MineMissionInfo : MissionInfo
    {
        private OreType oreToMine;
        private int mineGoal;
        private int currentMined;

        public OreType OreToMine { get => oreToMine; set => oreToMine = value; }
        public int MineGoal { get => mineGoal; set => mineGoal = value; }
        public int CurrentMined { get => currentMined; set => currentMined = value; }

        /// <summary>
        /// Static, so one sprite per ore type is shared by every MineMissionInfo; this class only
        /// ever adds entries.
        /// </summary>
        private static Dictionary<OreType, Sprite> SpecialIconsCache = new();

        public MineMissionInfo(OreType oreToMine, int mineGoal)
        {
            this.oreToMine = oreToMine;
            this.mineGoal = mineGoal;
        }

        public override bool IsMissionCompleted() => currentMined >= mineGoal;
        public override float MissionProgress() => (float)currentMined / mineGoal;

        /// <summary>
        /// Uses the shared cached cutout rather than a sprite owned by this instance.
        /// </summary>
        public override Sprite GetMissionIcon() => GetSpecialSpriteIcon(oreToMine);

        public override string GenerateMissionTitle()
            => $"Mine {mineGoal} {oreToMine.DisplayName} Ore";

        public override void GenerateTrackerLabel(StringBuilder sb)
        {
            sb.Append("Mine <color=#4ED0FD>");
            sb.Append(oreToMine.DisplayName);
            sb.Append("</color> ");
            sb.Append(currentMined);
            sb.Append("/");
            sb.Append(mineGoal);
        }

        // -- SpecialIcons -- //
        // Returns a cached 32x32 sprite cut from the ore's wall texture.
        private static Sprite GetSpecialSpriteIcon(OreType oreType)
        {
            if (!SpecialIconsCache.TryGetValue(oreType, out Sprite sprite))
            {
                // The rect is in texture pixels from the bottom-left corner, with a centered
                // pivot, so it takes the texture's corner tile even when WallSprite covers another
                // region of the texture.
                Sprite newSprite = Sprite.Create(oreType.WallSprite.texture,
                    new Rect(0f, 0f, 32, 32), new(0.5f, 0.5f));
                SpecialIconsCache.Add(oreType, newSprite);
                return newSprite;
            }
            return sprite;
        }
    }
}
