// J19 Creatures and AI: behaviour-tree tasks under a creature's Behavior, death, loot and the journal record.
using BehaviorDesigner.Runtime;
using BelowTheStone.Ai;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class CreatureAiTests : CreatureTest
    {
        [Fact]
        public void CreatureChasesThePlayerAndWhenKilledDropsLootAndIsRecorded()
        {
            // The rat's loot is dropped as an item_drop entity, so that type must be in the
            // database before the rat dies.
            ItemDropEntity();
            var fang = Asset<ItemType>("fang", "Item");
            var type = CreatureType("cave_rat", 20, fang);
            var player = Player(new Vector2(0, 0));
            var rat = Creature("Rat", new Vector2(4, 0), 20, type);
            // Walks straight at its target without pathfinding; the target is wired onto this root
            // task on the next line.
            Run(rat, Set(new MoveTowardsGameObject(), "usePathfinding", false));
            Set(((BehaviorTree)rat.GetComponent<BehaviorTree>()).RootTask, "targetObject", (SharedGameObject)player.gameObject);

            int deathEvents = 0;
            // The same counter is hooked to both the static event and the game event, so one death
            // counts twice, hence the 2 asserted below.
            System.Action<CreatureObject> counted = c => deathEvents++;
            CreatureObject.OnDeathGlobal += counted;
            GameEvents.OnCreatureDeath.Register(counted);

            EngineHost.Step(150);
            float distance = Vector2.Distance(rat.transform.position, player.transform.position);
            Assert.True(distance < 1.5f, "the rat walked to the player, distance " + distance);

            // 25 damage against the rat's 20 health kills it in one blow.
            CombatLogic.MeleeAttack(player.gameObject, rat, Vector2.right, 25, false);
            EngineHost.Step(2);
            // Unhooked before the asserts, so a failing assert does not leave the counter on the
            // static events.
            CreatureObject.OnDeathGlobal -= counted;
            GameEvents.OnCreatureDeath.Unregister(counted);

            var creature = rat.GetComponent<CreatureObject>();
            Assert.False(creature.IsAlive);
            Assert.Equal(2, deathEvents);
            var drop = Object.FindObjectOfType<EntityObject>();
            Assert.Same(fang, drop.EntityData.EntityProperties.GetProperty<ItemDropStack>().ItemStack.ItemType);
            // The kill is recorded under the creature type's nameID, cave_rat.
            Assert.Equal(1, Game.SessionData.GetCreatureData("cave_rat", false).kills);
        }
    }
}
