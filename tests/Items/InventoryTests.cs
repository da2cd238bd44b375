// J17: the player's inventory: picking up drops, the hotbar, slot clicks, quick-moves, armour, dropping,
// the trash can, tooltips and armour against damage.
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Each test builds its world with World and Player from ItemsTest. It then drives keys, mouse
    /// and gamepad through HostInput and advances frames with EngineHost.Step.
    /// </summary>
    public class InventoryTests : ItemsTest
    {
        [Fact]
        public void WalkingOntoADropFillsMatchingStacksThenAnEmptySlot()
        {
            // Both items take the default stack limit of 99.
            ItemType coal = Item("coal"), stone = Item("stone");
            World(GameState.Type.kingdom, coal, stone);
            Inv.MainInventory.SetStack(1, Stack(stone, 5));
            // Slot 2 (95) and slot 12 (97) have room for 4 and 2 more coal. Slot 1 holds stone, so
            // slot 0 is the empty slot that takes what is left.
            Inv.MainInventory.SetStack(2, Stack(coal, 95));
            Inv.MainInventory.SetStack(12, Stack(coal, 97));
            // The player starts 3 units right of the drop and later walks left onto it.
            Player(new Vector2(3f, 0f));
            ItemDropEntity drop = Drop(Vector2.zero, coal, 10);

            EngineHost.Step(40); // the drop can't be taken for its first half second
            Assert.Equal(10, drop.ItemStack.StackSize);
            // Slot 2 still holds 95, so nothing was taken during the wait.
            Assert.Equal(95, Inv.MainInventory.GetStack(2).StackSize);

            // Holding A for 60 frames walks the player over the drop. The 20 frames after release
            // let the drop reach the player.
            HostInput.Press("<Keyboard>/a");
            EngineHost.Step(60);
            HostInput.Release("<Keyboard>/a");
            EngineHost.Step(20);

            // The 10 coal split as 4 to slot 2, 2 to slot 12 and the last 4 to empty slot 0.
            Assert.Equal(99, Inv.MainInventory.GetStack(2).StackSize);
            Assert.Equal(99, Inv.MainInventory.GetStack(12).StackSize);
            Assert.Equal(coal, Inv.MainInventory.GetStack(0).ItemType);
            Assert.Equal(4, Inv.MainInventory.GetStack(0).StackSize);
            Assert.Equal(5, Inv.MainInventory.GetStack(1).StackSize);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not see.
            Assert.True(drop == null); // flown to the player and gone
            // The pickup spawned an indicator under the controller object that Player creates.
            Assert.NotNull(GameObject.Find("Item Pickup Indicator").transform.GetChild(0).GetComponent<ItemPickupIndicator>());
        }

        [Fact]
        public void AMissionItemGoesToItsMissionAndNotTheBag()
        {
            ItemType fossil = Item("fossil_item");
            Set(fossil, "collectionMissionItem", true);
            World(GameState.Type.kingdom, fossil);
            // A mission to collect three fossils, tracked in the session's active missions.
            var mission = new Missions.CollectMissionInfo(fossil, 3);
            Session.activeMissions.Add(new Missions.TrackedMission(mission));
            // The tracker is destroyed in finally so it does not outlive the test, even when an
            // assert fails. The extra Step lets Unity's end-of-frame destroy complete.
            var tracker = new GameObject("Quest Tracker", typeof(Missions.QuestTracker));
            try
            {
                Player(Vector2.zero);
                ItemDropEntity drop = Drop(Vector2.zero, fossil, 5);
                // The player stands on the drop, so only the pickup delay has to pass.
                EngineHost.Step(45);

                Assert.Equal(3, mission.CurrentCollected);
                Assert.True(drop == null); // the two beyond the goal are taken too, into no slot
                // No fossil went to the bag: every main slot is empty.
                Assert.All(Inv.MainInventory.Items, slot => Assert.True(slot.IsEmpty));
            }
            finally
            {
                Object.Destroy(tracker);
                EngineHost.Step();
            }
        }

        [Fact]
        public void NumberKeysWheelAndShouldersSelectTheHotbarSlot()
        {
            World();
            Player(Vector2.zero);
            // Scrolling is tested uninverted first, then inverted.
            GameConfig.InvertedHotbarScrolling = false;
            HostInput.Press("<Keyboard>/3");
            EngineHost.Step();
            // Key 3 selects index 2 and key 0 selects index 9, the tenth slot.
            Assert.Equal(2, Inv.HotbarSelection);
            HostInput.Release("<Keyboard>/3");
            HostInput.Press("<Keyboard>/0");
            EngineHost.Step();
            Assert.Equal(9, Inv.HotbarSelection);
            HostInput.Release("<Keyboard>/0");

            // One scroll notch up is applied for a frame and then set back to zero before the
            // check.
            HostInput.SetValue("<Mouse>/scroll", new Vector2(0f, 1f));
            EngineHost.Step();
            HostInput.SetValue("<Mouse>/scroll", Vector2.zero);
            EngineHost.Step();
            // From index 9, scrolling up selects 0.
            Assert.Equal(0, Inv.HotbarSelection); // wraps past the last slot

            GameConfig.InvertedHotbarScrolling = true;
            HostInput.SetValue("<Mouse>/scroll", new Vector2(0f, 1f));
            EngineHost.Step();
            HostInput.SetValue("<Mouse>/scroll", Vector2.zero);
            EngineHost.Step();
            // Inverted, the same notch up moves the selection from 0 back to 9.
            Assert.Equal(9, Inv.HotbarSelection);

            // Pressing the right shoulder on a connected gamepad moves the selection from 9
            // forward to 0.
            HostInput.ConnectGamepad();
            HostInput.Press("<Gamepad>/rightShoulder");
            EngineHost.Step();
            HostInput.Release("<Gamepad>/rightShoulder");
            EngineHost.Step();
            Assert.Equal(0, Inv.HotbarSelection);
        }

        [Fact]
        public void SlotClicksSwapMergeTakeHalfAndPlaceOne()
        {
            ItemType coal = Item("coal"), stone = Item("stone");
            World(GameState.Type.kingdom, coal, stone);
            MasterCanvas();
            Player(Vector2.zero);
            Inventory bag = Inv.MainInventory;
            bag.SetStack(0, Stack(coal, 10));
            bag.SetStack(1, Stack(coal, 4));
            bag.SetStack(2, Stack(stone, 1));
            var slots = new InventoryUISlotInteraction[4];
            // Four hotbar-kind UI slots are bound to bag slots 0 to 3. Each sits in its own Panel,
            // so the clicks stay in the UI.
            for (int i = 0; i < 4; i++)
                slots[i] = UISlot("new Inventory Slot " + i, Hotbar, bag.GetSlot(i), Panel());
            InventorySlot cursor = PlayerInventory.ClientCursorSlot;

            // 10 coal split into 5 on the cursor and 5 left in the slot.
            Click(slots[0], "rightButton"); // takes half, rounded up
            Assert.Equal(5, cursor.ItemStack.StackSize);
            Assert.Equal(5, bag.GetStack(0).StackSize);

            // The cursor's 5 join slot 1's 4 to make 9, and the cursor is emptied.
            Click(slots[1]); // merges the same type
            Assert.True(cursor.IsEmpty);
            Assert.Equal(9, bag.GetStack(1).StackSize);

            // Right-clicking the 9 in slot 1 takes ceil(9 / 2) = 5 and leaves 4 there. The cursor
            // goes from 5 to 4 after placing one.
            Click(slots[1], "rightButton");
            Click(slots[3], "rightButton"); // places one into an empty slot
            Assert.Equal(1, bag.GetStack(3).StackSize);
            Assert.Equal(coal, bag.GetStack(3).ItemType);
            Assert.Equal(4, cursor.ItemStack.StackSize);

            // The cursor's 4 coal and slot 2's single stone trade places.
            Click(slots[2]); // swaps with another type
            Assert.Equal(stone, cursor.ItemStack.ItemType);
            Assert.Equal(coal, bag.GetStack(2).ItemType);
            Assert.Equal(4, bag.GetStack(2).StackSize);
        }

        [Fact]
        public void QuickMoveAndArmourSlotsTakeOnlyWhatFits()
        {
            ItemType coal = Item("coal");
            // Helmet and ring are head pieces with resistance 4 and 1; the gloves have resistance
            // 2.
            ClothingItem helmet = Armour("helmet", ClothingBodyPart.Head, 4), gloves = Armour("gloves", ClothingBodyPart.Glove, 2), ring = Armour("ring", ClothingBodyPart.Head, 1);
            World(GameState.Type.kingdom, coal, helmet, gloves, ring);
            MasterCanvas();
            new GameObject("Cursor", typeof(CursorDefines), typeof(CursorScript));
            Player(Vector2.zero);
            Inventory bag = Inv.MainInventory;
            ArmorInventory armour = Inv.ArmorInventory;
            bag.SetStack(0, Stack(coal, 7));
            // Main slot 11 is the second bag slot, because the window's bag slots start at main
            // slot 10.
            bag.SetStack(11, Stack(gloves, 1));
            InventoryUISlotInteraction hotbar0 = UISlot("hotbar 0", Hotbar, bag.GetSlot(0), Panel());

            // The player's inventory window as the scene holds it: it binds its bag slots to main slots 10 and on,
            // and its armour part its head/shoulders/chest/glove slots and then the accessories.
            var window = Panel().gameObject;
            window.name = "Player Inventory";
            window.SetActive(false);
            var inventoryWindow = window.AddComponent<InventoryWindow>();
            inventoryWindow.labelGold = new GameObject("Gold", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            var bagSlotsContainer = new GameObject("Slots - Inventory").transform;
            var body = new GameObject("Slots - Equipment - Armor").transform;
            var accessories = new GameObject("Slots - Equipment - Accessory").transform;
            bagSlotsContainer.parent = body.parent = accessories.parent = window.transform;
            // Bag and armour UI slots are left unbound. Enabling the window is what binds them, as
            // the asserts after the next frame check.
            var bagSlots = new InventoryUISlotInteraction[PlayerInventory.INVENTORY_SIZE];
            for (int i = 0; i < bagSlots.Length; i++)
                bagSlots[i] = UISlot("Inventory Slot - Item " + i, Bag, null, bagSlotsContainer);
            var parts = new[] { ClothingBodyPart.Head, ClothingBodyPart.Shoulder, ClothingBodyPart.Chest, ClothingBodyPart.Glove };
            var armourSlots = new InventoryUISlotInteraction[4];
            for (int i = 0; i < 4; i++)
                armourSlots[i] = UISlot("Inventory Slot - Armor - " + parts[i], ArmourSlots, null, body, parts[i]);
            var accessory0 = UISlot("Inventory Slot - Accessory 1", ArmourSlots, null, accessories);
            var armorUI = window.AddComponent<ArmorUI>();
            armorUI.bodyArmorSlotContainer = body;
            armorUI.accessorySlotsContainer = accessories;
            armorUI.armorTotalStatLable = window.AddComponent<TMPro.TextMeshProUGUI>();
            window.SetActive(true);
            EngineHost.Step();
            for (int i = 0; i < bagSlots.Length; i++)
                Assert.Same(Inv.GetMainSlot(i), bagSlots[i].UISlot.CurrentSlot);
            for (int i = 0; i < 4; i++)
                Assert.Same(armour.GetArmorSlot(parts[i]), armourSlots[i].UISlot.CurrentSlot);
            Assert.Same(armour.GetAccessorySlot(0), accessory0.UISlot.CurrentSlot);

            // Left Shift is held through these clicks, which makes each one a quick move.
            HostInput.Press("<Keyboard>/leftShift");
            EngineHost.Step();
            // The 7 coal go from hotbar slot 0 to main slot 10, the first bag slot.
            Click(hotbar0); // hotbar -> bag
            Assert.True(bag.GetSlot(0).IsEmpty);
            Assert.Equal(7, bag.GetStack(10).StackSize);
            Click(bagSlots[0]); // bag -> hotbar
            Assert.Equal(7, bag.GetStack(0).StackSize);
            // bagSlots[1] shows main slot 11, so the gloves move into the glove armour slot. The
            // armour total becomes their resistance, 2.
            Click(bagSlots[1]); // clothing -> its armour slot
            Assert.Equal(gloves, armour.GetArmorItem(ClothingBodyPart.Glove).ItemType);
            Assert.True(bag.GetSlot(11).IsEmpty);
            Assert.Equal("2", armorUI.armorTotalStatLable.text);
            // The gloves land in main slot 1, the lowest empty main slot, because slot 0 holds the
            // coal again.
            Click(armourSlots[3]); // armour -> first free bag slot
            Assert.True(armour.GetArmorSlot(ClothingBodyPart.Glove).IsEmpty);
            Assert.Equal(gloves, bag.GetStack(1).ItemType);
            HostInput.Release("<Keyboard>/leftShift");
            EngineHost.Step();

            // Only a clothing item of the slot's body part goes in by hand.
            PlayerInventory.ClientCursorSlot.SetStack(Stack(gloves, 1));
            // Gloves are the wrong body part for the head slot, and coal is not clothing, so both
            // are refused. Only the helmet goes in, and it empties the cursor.
            Click(armourSlots[0]);
            Assert.True(armour.GetArmorSlot(ClothingBodyPart.Head).IsEmpty);
            PlayerInventory.ClientCursorSlot.SetStack(Stack(coal, 1));
            Click(armourSlots[0]);
            Assert.True(armour.GetArmorSlot(ClothingBodyPart.Head).IsEmpty);
            PlayerInventory.ClientCursorSlot.SetStack(Stack(helmet, 1));
            Click(armourSlots[0]);
            Assert.Equal(helmet, armour.GetArmorItem(ClothingBodyPart.Head).ItemType);
            Assert.True(PlayerInventory.ClientCursorSlot.IsEmpty);

            // A stack put in the bag shows on its UI slot, and a click there picks it up.
            bag.SetStack(12, Stack(coal, 5));
            EngineHost.Step();
            var image = (UnityEngine.UI.Image)Get(bagSlots[2].GetComponent<ItemSlotUIVisuals>(), "itemImage");
            Assert.True(image.enabled);
            Assert.Equal("5", ((TMPro.TMP_Text)Get(bagSlots[2].GetComponent<ItemSlotUIVisuals>(), "stackSizeText")).text);
            // The click picks up all 5, empties the slot and turns its image off.
            Click(bagSlots[2]);
            Assert.Equal(5, PlayerInventory.ClientCursorSlot.ItemStack.StackSize);
            Assert.True(bag.GetSlot(12).IsEmpty);
            Assert.False(image.enabled);
        }

        [Fact]
        public void ACursorStackDroppedToTheWorldFliesIntoTheTrashCan()
        {
            ItemType coal = Item("coal");
            World(GameState.Type.kingdom, coal);
            PlayerObject player = Player(Vector2.zero);
            // The can is a trigger collider 3 units to the player's right, with an outline sprite.
            var can = new GameObject("Trash Can", typeof(BoxCollider2D), typeof(TrashCan)).GetComponent<TrashCan>();
            can.GetComponent<BoxCollider2D>().isTrigger = true;
            can.transform.position = new Vector3(3f, 0f, 0f);
            can.outlineSprite = can.gameObject.AddComponent<SpriteRenderer>();
            // Aims at x 5, past the can, so the thrown stack flies through it.
            Aim(new Vector2(5f, 0f));
            PlayerInventory.ClientCursorSlot.SetStack(Stack(coal, 6));
            EngineHost.Step();

            // The pointer is over no UI, so a left click throws the cursor's whole stack into the
            // world toward the aim, faster than 4 units per second.
            HostInput.Press("<Mouse>/leftButton");
            EngineHost.Step();
            HostInput.Release("<Mouse>/leftButton");
            Assert.True(PlayerInventory.ClientCursorSlot.IsEmpty);
            ItemDropEntity drop = Object.FindObjectOfType<ItemDropEntity>();
            Assert.Equal(6, drop.ItemStack.StackSize);
            Assert.True(drop.GetComponent<Rigidbody2D>().velocity.x > 4f);

            // Within 60 frames the drop reaches the can and is destroyed. It is not picked up,
            // since slot 0 stays empty.
            EngineHost.Step(60);
            Assert.True(drop == null);
            Assert.Null(Object.FindObjectOfType<ItemDropEntity>());
            Assert.True(Inv.MainInventory.GetSlot(0).IsEmpty);
        }

        [Fact]
        public void HoveringASlotShowsTheItemsNameStatsAndDescription()
        {
            // Item turns short_sword into the display name "Short sword" and the description
            // "About short_sword".
            var sword = Item<MeleItemType>("short_sword", 1);
            World(GameState.Type.kingdom, sword);
            CursorTooltipController tooltip = MasterCanvas();
            Player(Vector2.zero);
            Inv.MainInventory.SetStack(4, Stack(sword, 1));
            // One slot is bound to main slot 4, which holds the sword, and one to the empty main
            // slot 5.
            InventoryUISlotInteraction slot = UISlot("slot", Hotbar, Inv.MainInventory.GetSlot(4)), empty = UISlot("empty", Hotbar, Inv.MainInventory.GetSlot(5));
            HostInput.PointerEnter(slot.gameObject);
            EngineHost.Step();

            var box = (GameObject)Get(tooltip, "tooltipObject");
            Assert.True(box.activeSelf);
            Assert.Equal("Short sword", ((TMPro.TMP_Text)Get(tooltip, "labelItemName")).text);
            // The description holds the stat lines, then the item description in grey.
            Assert.Equal("Damage: 4\nSpeed: 2\n<color=grey>About short_sword</color>", ((TMPro.TMP_Text)Get(tooltip, "labelItemDescription")).text);

            // Moving the pointer onto the empty slot hides the tooltip box.
            HostInput.PointerExit(slot.gameObject);
            HostInput.PointerEnter(empty.gameObject);
            EngineHost.Step();
            Assert.False(box.activeSelf);
        }

        [Fact]
        public void WornArmourReducesTheDamageTaken()
        {
            ClothingItem helmet = Armour("helmet", ClothingBodyPart.Head, 4), coat = Armour("coat", ClothingBodyPart.Chest, 20);
            World(GameState.Type.kingdom, helmet, coat);
            PlayerObject player = Player(Vector2.zero);
            var receiver = player.GetComponent<DamageReciever>();

            receiver.DealDamage(10, Vector2.left);
            // Without armour, 10 damage takes the player's 100 health down to 90.
            Assert.Equal(90, player.Health.value);

            Inv.ArmorInventory.GetArmorSlot(ClothingBodyPart.Head).SetStack(Stack(helmet, 1));
            receiver.DealDamage(10, Vector2.left); // 4 defence: ceil(4/2 + 0.1) = 3 less
            // 10 - 3 = 7 damage, so health goes from 90 to 83.
            Assert.Equal(83, player.Health.value);

            Inv.ArmorInventory.GetArmorSlot(ClothingBodyPart.Chest).SetStack(Stack(coat, 1));
            receiver.DealDamage(10, Vector2.left); // 24 defence: ceil(24/4 + 0.1) + 5 = 12 less, at least 1 taken
            // The 12 reduction exceeds the 10 damage, so the minimum of 1 applies: 83 to 82.
            Assert.Equal(82, player.Health.value);
        }
    }
}
