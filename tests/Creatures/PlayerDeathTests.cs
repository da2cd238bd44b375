// J20 Damage and health: the player's death (bag items dropped, inventory and missions cleared, the respawn kit, the death
// screen and its way home) and invulnerability.
using System.Linq;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Player death and invulnerability tests. The first fills the bag, armour and mission list,
    /// builds the HUD with DeathScreen and kills the player. It then checks which stacks were
    /// dropped, what was cleared, the respawn kit, the death screen's state and message, and the
    /// way home after pressing enter. The second test checks a creature's start-up invulnerability
    /// window, and that in the tutorial state the player's health stops falling at 15.
    /// </summary>
    public class PlayerDeathTests : CreatureTest
    {
        [Fact]
        public void DeadPlayerDropsFiveBagStacksGetsTheRespawnKitAndTheDeathScreenLeadsHome()
        {
            ItemDropEntity();
            var pick = Asset<ItemType>("old_pick", "Item");
            var cap = Asset<ClothingItem>("cap", "Item");
            // The respawn kit is a cap for the head and one old_pick for the bag.
            State.gameDefines.respawnEquipment = new GameDefines.EquipmentInfo { head = cap, inventory = new[] { new ItemStack(pick, 1) } };
            var session = Game.SessionData;
            // With 10 health, the 12-point hit below is lethal.
            var player = Player(Vector2.zero, 10);
            var inv = session.PlayerInventory;
            var items = Enumerable.Range(0, 7).Select(i => Asset<ItemType>("item" + i, "Item")).ToArray();
            // Stacks of 2 go into slots 0 to 5, and the seventh into slot 20. The assertion below
            // expects the items in slots 1 to 5 to be dropped.
            for (int i = 0; i < 7; i++)
                inv.MainInventory.SetStack(i == 6 ? 20 : i, new ItemStack(items[i], 2));
            // This chest piece in armour slot 2 is expected to be cleared on death.
            inv.ArmorInventory.SetStack(2, new ItemStack(Asset<ClothingItem>("chest", "Item"), 1));
            session.activeMissions.Add(new TrackedMission(null));
            var screen = DeathScreen();
            BelowTheStoneMainLogic.UIActions.Enable();

            player.GetComponent<DamageReciever>().DealDamage(12, new Vector2(1, 0));
            EngineHost.Step(5);
            // Five frames after the hit nothing has dropped yet; the drop comes by frame 15.
            Assert.Empty(Drops());
            EngineHost.Step(10); // 0.2 s after the death

            // the selected hotbar item stays out; five stacks at most are dropped (slots 1-5)
            var dropped = Drops().Select(e => e.EntityData.EntityProperties.GetProperty<ItemDropStack>().ItemStack.ItemType).ToList();
            // Both lists are sorted by NameID, so the drop order doesn't matter.
            Assert.Equal(items.Skip(1).Take(5).OrderBy(t => t.NameID), dropped.OrderBy(t => t.NameID));
            Assert.False(session.survivedCave);
            Assert.Empty(session.activeMissions);
            // The kit's cap replaces the armour in slot 0, while slot 2 is emptied.
            Assert.Equal(cap, inv.ArmorInventory.GetStack(0).ItemType);
            Assert.False(inv.ArmorInventory.GetStack(2).IsValid);
            // After the bag is cleared, the main inventory holds only the kit's pick.
            Assert.Equal(new[] { "old_pick" }, Stacks(inv));
            Assert.Equal(Animator.StringToHash("show"), screen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
            // deathMessages holds only "Crushed.", so the label can show nothing else.
            Assert.Equal("Crushed.", screen.GetComponentInChildren<TextMeshProUGUI>().text);

            // confirming on the death screen leads home with the kit given once
            HostInput.Press("<Keyboard>/enter");
            EngineHost.Step(1);
            Assert.Equal(GameState.Type.kingdom, BelowTheStoneMainLogic.CurrentGameState);
            // Going home must not give the kit a second time: the bag still holds one pick, in a
            // stack of 1.
            Assert.Equal(new[] { "old_pick" }, Stacks(inv));
            Assert.Equal(1, inv.MainInventory.GetStack(0).StackSize);
        }

        [Fact]
        public void InvulnerabilityHoldsForItsStartTimeAndKeepsTheTutorialPlayerAbove0()
        {
            var player = Player(Vector2.zero, 30);
            // The rat is created inactive so its invulnerability duration is set before it starts.
            var rat = Creature("Rat", new Vector2(3, 0), 20, activate: false);
            Set(rat.GetComponent<CreatureObject>(), "startInvulnerableForDuration", 0.3f);
            rat.SetActive(true);
            var ratHit = rat.GetComponent<DamageReciever>();
            // A hit straight after spawning does nothing; the rat stays at 20.
            ratHit.DealDamage(5, Vector2.zero);
            Assert.Equal(20, rat.GetComponent<CreatureObject>().Health.value);
            // Twenty frames outlast the 0.3 s window, so the next hit counts: 20 - 5 = 15.
            EngineHost.Step(20);
            ratHit.DealDamage(5, Vector2.zero);
            Assert.Equal(15, rat.GetComponent<CreatureObject>().Health.value);

            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.tutorial);
            var hit = player.GetComponent<DamageReciever>();
            // 30 - 15 = 15. Two more hits of 15, through both DealDamage overloads, leave the
            // health at 15 instead of 0.
            hit.DealDamage(15, Vector2.zero);
            Assert.Equal(15, player.Health.value);
            hit.DealDamage(15, Vector2.zero);
            hit.DealDamage(15f);
            Assert.Equal(15, player.Health.value);
            // The game state is put back to cave after the tutorial part.
            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.cave);
        }

        private static EntityObject[] Drops() => Resources.FindObjectsOfTypeAll<EntityObject>().Where(e => e != null && e.gameObject.activeInHierarchy).ToArray();

        /// <summary>
        /// Reads the 28 main-inventory slots in order and returns the NameID of each valid stack.
        /// </summary>
        private static string[] Stacks(PlayerInventory inv) =>
            Enumerable.Range(0, 28).Select(i => inv.MainInventory.GetStack(i)).Where(s => s.IsValid).Select(s => s.ItemType.NameID).ToArray();

        /// <summary>The cave HUD's death screen with the camera and the master UI parts it hides.</summary>
        private static GameObject DeathScreen()
        {
            // The MainCamera tag is what lets Camera.main find this camera.
            var cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
            cam.tag = "MainCamera";

            var hud = new GameObject("Master UI");
            hud.SetActive(false);
            var master = hud.AddComponent<MasterUI>();
            master.enabled = false;
            // Makes an inactive child of the HUD that carries a component of type T.
            GameObject Hidden<T>(string name) where T : Component
            {
                var go = new GameObject(name, typeof(T));
                go.SetActive(false);
                go.transform.parent = hud.transform;
                return go;
            }
            Set(master, "inventory", Hidden<InventoryWindow>("Inventory").GetComponent<InventoryWindow>());
            Set(master, "minimap", Hidden<Window>("Minimap").GetComponent<Window>());
            Set(master, "backgroundUI", Hidden<BackgroundUI>("Background").GetComponent<BackgroundUI>());
            var bar = Hidden<HealthBarUI>("Health Bar").GetComponent<HealthBarUI>();
            Set(bar, "window", bar.gameObject.AddComponent<Window>());
            Set(master, "healthBar", bar);
            var hotbar = Hidden<PlayerHotbarUI>("Hotbar").GetComponent<PlayerHotbarUI>();
            Set(hotbar, "animator", hotbar.gameObject.AddComponent<Animator>());
            Set(master, "hotbar", hotbar);
            foreach (string b in new[] { "buttonJournal", "buttonInventory", "buttonMinimap" })
                Set(master, b, Hidden<HudButton>(b).GetComponent<HudButton>());
            foreach (string i in new[] { "journalButtonIcon", "bagButtonIcon", "mapButtonIcon", "inventoryOrganizationButtonIcon" })
                Set(master, i, new GameObject(i));
            // The HUD is only activated after every MasterUI field has been set.
            hud.SetActive(true);

            var go = new GameObject("Death Screen");
            go.SetActive(false);
            var screen = go.AddComponent<DeathScreen>();
            Set(screen, "animator", go.AddComponent<Animator>());
            Set(screen, "spotLightAnchor", new GameObject("Spot").transform);
            Set(screen, "cameraFocus", new GameObject("Focus").transform);
            Set(screen, "deathMessages", new[] { "Crushed." });
            var label = new GameObject("Message", typeof(RectTransform), typeof(TextMeshProUGUI));
            label.transform.parent = go.transform;
            Set(screen, "labelEndMessage", label.GetComponent<TextMeshProUGUI>());
            go.SetActive(true);
            return go;
        }
    }
}
