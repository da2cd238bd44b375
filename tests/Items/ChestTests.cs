// J23: treasure chests and doors opened with their keys, chest loot rolled and dropped, an entity's loot dropped.
using System.Collections.Generic;
using BelowTheStone.Util;
using TMPro;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class ChestTests : ItemsTest
    {
        static GameObject FloatingText() => Prefab("Floating Text", go => go.AddComponent<TextMeshPro>());

        /// <summary>The interactor the chest or door is used through (the tests call what its OnInteract event calls).</summary>
        static Interactor Interactor(GameObject owner)
        {
            Prefab("InteractionLabel", go => go.AddComponent<InteractionLabel>());
            var interactor = owner.AddComponent<Interactor>();
            Set(interactor, "interactCollider", owner.AddComponent<BoxCollider2D>());
            // The interactor is left disabled so it does nothing on its own, and the tests open
            // the chest or door by calling TryToOpen directly.
            interactor.enabled = false;
            return interactor;
        }

        /// <summary>
        /// FindObjectsOfTypeAll also returns inactive objects and prefab assets, so only non-null
        /// drops that are active in the scene hierarchy are counted.
        /// </summary>
        static List<ItemDropEntity> Drops() => new List<ItemDropEntity>(Resources.FindObjectsOfTypeAll<ItemDropEntity>()).FindAll(d => d != null && d.gameObject.activeInHierarchy);

        [Fact]
        public void ALockedChestOpensWithItsKeyAndDropsItsRolledLootAndGold()
        {
            ItemType key = Item("chest_key"), coal = Item("coal");
            World(GameState.Type.kingdom, key, coal);
            Player(new Vector2(0f, -3f));
            GameObject floatingText = FloatingText();
            var go = new GameObject("Chest");
            // The object stays inactive while its fields are assigned, so Awake and OnEnable run
            // only once SetActive(true) is called below.
            go.SetActive(false);
            var chest = go.AddComponent<TreasureChest>();
            chest.animator = go.AddComponent<Animator>();
            chest.interactor = Interactor(go);
            chest.floatingTextPrefab = floatingText;
            chest.currency = 25;
            Set(chest, "itemRequirement", key);
            var picker = new ItemStackPicker();
            Set(picker, "itemType", coal);
            // A range from 3 to 3 fixes the roll: picking this entry always gives exactly three
            // coal, which the test expects as three separate drops.
            Set(picker, "stackSizeRange", new Vector2Int(3, 3));
            // With a single entry of weight 1, the picker can only choose this coal stack.
            Set(chest, "newCustomLoot", new SimpleArrayPicker<ItemStackPicker>(new[] { new WeightValuePair<ItemStackPicker>(picker, 1f) }));
            go.SetActive(true);
            // One step lets the chest's start-up run before the first open attempt.
            EngineHost.Step();

            // No key is in the inventory yet, so the open fails: a message is shown, and neither
            // loot nor gold is given.
            chest.TryToOpen();
            EngineHost.Step(5);
            Assert.Equal("Chest key needed", Object.FindObjectOfType<TextMeshPro>().text);
            Assert.Empty(Drops());
            Assert.Equal(0, Session.BankGold);

            // Slot 3 gets two keys. A successful open takes exactly one, leaving 1, and pays the
            // chest's 25 currency into the bank gold.
            Inv.MainInventory.SetStack(3, Stack(key, 2));
            chest.TryToOpen();
            EngineHost.Step(5);
            Assert.Equal(1, Inv.MainInventory.GetStack(3).StackSize);
            Assert.Equal(25, Session.BankGold);
            List<ItemDropEntity> drops = Drops();
            Assert.Equal(3, drops.Count);
            Assert.All(drops, d => Assert.Equal(coal, d.ItemStack.ItemType));
            Assert.All(drops, d => Assert.True(d.transform.position.y < -0.5f)); // dropped toward the player
            Assert.False(chest.interactor.enabled);
        }

        [Fact]
        public void PrefabLootAndAnEntitysWeightedLootAreDropped()
        {
            ItemType gem = Item("gem"), bone = Item("bone");
            World(GameState.Type.kingdom, gem, bone);
            Player(new Vector2(0f, -3f));
            var loot = new WeightedLoot();
            // Chance 1 always rolls and gives 2 gems, while chance 0 never rolls, so no bone drops
            // and the total comes to 2.
            var always = new WeightedLoot.LootGroup { items = new[] { gem }, amount = 2, chance = 1f };
            var never = new WeightedLoot.LootGroup { items = new[] { bone }, amount = 3, chance = 0f };
            Set(loot, "groups", new[] { always, never });

            var go = new GameObject("Chest");
            go.SetActive(false);
            var chest = go.AddComponent<TreasureChest>();
            chest.animator = go.AddComponent<Animator>();
            chest.interactor = Interactor(go);
            // The chest takes its loot from predefinedLoot, not from a custom picker.
            Set(chest, "usePrefabDefinedLoot", true);
            Set(chest, "predefinedLoot", loot);
            go.SetActive(true);
            EngineHost.Step();
            chest.TryToOpen();
            EngineHost.Step(2);
            Assert.Equal(2, Drops().FindAll(d => d.ItemStack.ItemType == gem).Count);
            Assert.Equal(2, Drops().Count);

            // The same loot is dropped again around (5, 5). The chest's two drops lie near the
            // origin, so counting drops with x above 4 finds only these two.
            GameUtil.DropLoot(loot, new Vector2(5f, 5f), 2f);
            EngineHost.Step();
            Assert.Equal(2, Drops().FindAll(d => d.transform.position.x > 4f).Count);
        }

        [Fact]
        public void ALockedDoorOpensOnlyWithItsKey()
        {
            ItemType key = Item("door_key");
            World(GameState.Type.kingdom, key);
            Player(new Vector2(0f, -3f));
            var go = new GameObject("Door");
            go.SetActive(false);
            var door = go.AddComponent<Door>();
            // This child collider blocks the doorway, and the door counts as open once the
            // collider is deactivated.
            var blocker = new GameObject("Collider", typeof(BoxCollider2D));
            blocker.transform.parent = go.transform;
            var chain = new GameObject("Chain", typeof(SpriteRenderer), typeof(SpriteAnimation));
            chain.transform.parent = go.transform;
            Set(door, "itemRequirement", key);
            Set(door, "spriteAnimator", go.AddComponent<SpriteAnimation>());
            Set(door, "colliderNode", blocker.transform);
            Set(door, "chainLock", chain.GetComponent<SpriteRenderer>());
            Set(door, "floatingTextPrefab", FloatingText());
            Set(door, "interactor", Interactor(go));
            go.SetActive(true);
            EngineHost.Step();

            // Without the key the door stays shut, shows its message and keeps the blocker active.
            door.TryToOpen();
            EngineHost.Step();
            Assert.Equal("Door key needed", Object.FindObjectOfType<TextMeshPro>().text);
            Assert.True(blocker.activeSelf);

            // A single key goes in slot 0. Opening the door consumes it, so the slot ends up
            // empty.
            Inv.MainInventory.SetStack(0, Stack(key, 1));
            door.TryToOpen();
            EngineHost.Step();
            Assert.False(blocker.activeSelf);
            Assert.True(Inv.MainInventory.GetSlot(0).IsEmpty);
        }
    }
}
