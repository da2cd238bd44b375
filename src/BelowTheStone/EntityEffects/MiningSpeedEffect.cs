/*
 * Boosts the creature's pickaxe while the effect is applied. The new power is the pickaxe's
 * default power times a multiplier, rounded up, and removal resets it to the default. Each update
 * looks up the creature's current ItemPickaxeLogic and boosts it again when it is a different
 * object from the last one boosted, so a swapped-in pickaxe also gets the boost. The four static
 * fields are shared by every instance; only appliedPick and speedMultiplier belong to one logic
 * object.
 */
using System.Text;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    public class MiningSpeedEffect : EffectType
    {
        static int basePickStrength;
        static int newPickStrength;
        static ItemPickaxeLogic pick;
        static ItemPickaxeLogic updatePick;

        [SerializeField] float mineSpeedMultiplier = 1f;

        public override EffectType.Logic CreateEffectLogic()
        {
            return new MineSpeedLogic(this);
        }

        public class MineSpeedLogic : EffectType.Logic<MiningSpeedEffect>
        {
            float speedMultiplier = 1f;
            ItemPickaxeLogic appliedPick;

            public MineSpeedLogic(MiningSpeedEffect speed) : base(speed)
            {
                // The multiplier is copied once here. Later edits to the asset field do not reach
                // a logic object that already exists.
                speedMultiplier = speed.mineSpeedMultiplier;
            }

            public override void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
                pick = affectedObject.Creature.GetComponentInChildren<ItemPickaxeLogic>();
                appliedPick = pick;

                if(pick != null) {
                    basePickStrength = pick.GetPickaxeDefaultPower();
                    // Example: default power 3 with multiplier 1.5 gives Ceil(4.5) = 5.
                    newPickStrength = (int)Mathf.Ceil(basePickStrength*speedMultiplier);
                    pick.SetPickaxePower(newPickStrength);
                }
            }

            public override void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
                pick = affectedObject.Creature.GetComponentInChildren<ItemPickaxeLogic>();

                appliedPick = null;
                if(pick != null) {
                    // Resets whichever pickaxe is found now, which may not be the one that was
                    // boosted.
                    pick.SetPickaxePower(pick.GetPickaxeDefaultPower());
                }
            }

            public override void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
                updatePick = affectedObject.Creature.GetComponentInChildren<ItemPickaxeLogic>();

                // Comparing with appliedPick stops the boost from being recomputed every frame for
                // the same pickaxe.
                if(updatePick != null && appliedPick != updatePick) {
                    pick = affectedObject.Creature.GetComponentInChildren<ItemPickaxeLogic>();
                    appliedPick = pick;
                    basePickStrength = pick.GetPickaxeDefaultPower();
                    newPickStrength = (int)Mathf.Ceil(basePickStrength*speedMultiplier);
                    pick.SetPickaxePower(newPickStrength);
                    Debug.Log("New Pick Updated");
                }
            }
        }

        public override void AppendStatsToString(StringBuilder sb)
        {
        }
    }
}
