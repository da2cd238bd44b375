// J18: the held pickaxe swings into a wall and cracks it; the held rock radar finds the cavern behind a wall.
using System.IO;
using System.Linq;
using BelowTheStone.LevelSystem;
using BelowTheStone.NewDatabase;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public partial class HeldItemTests
    {
        /// <summary>A generated cave (the Level tests' content and scene) with the player on open floor in front of
        /// the first wall (four air tiles left of it) that fits, the wall selector; returns that wall.</summary>
        BlockPosition CaveWithPlayer(System.Func<int, int, bool> fits, out PlayerObject player)
        {
            var streaming = Path.Combine(DataPath, "StreamingAssets");
            Directory.CreateDirectory(streaming);
            EngineHost.StreamingAssetsPath = streaming;
            // Points the engine at a fresh StreamingAssets folder under DataPath and writes a
            // chunk size of 8 into LevelChunkSize.txt there, before the level is generated.
            File.WriteAllText(Path.Combine(streaming, "LevelChunkSize.txt"), "8");
            // World must run first: it leaves its item database as AllDatabases[0]. That database
            // is kept behind the level content database, so the held items stay registered.
            SODatabase items = SODatabase.AllDatabases[0];
            SODatabase.AllDatabases = new[] { LevelContent.Database, items };
            // Entity lookups move from World's database to the level content from here on.
            BelowTheStone.Databases.Entities.db = LevelContent.Database;
            BelowTheStone.Host.Content.Register();
            new GameObject("Pathfinding", typeof(PathfindingManager));
            new GameObject("Debug", typeof(DebugScreen));
            // A fixed seed gives the same cave on every run, so the wall the scan finds is the
            // same each time.
            Rand.SetSeed(12345);
            LevelManager.CreateAndGenerateFreshLevel(LevelTest.Layer(), 16);
            Level level = LevelManager.CurrentLevel;
            bool Air(int bx, int by) => level.GetTile(new BlockPosition(bx, by)).BlockState.IsAir;
            // Starts the scan at (-28, -28) and moves right along the row. Once x passes 27, x
            // goes back to -28 and the scan moves up one row.
            int x = -28, row = -28;
            // Stops at the first tile that is solid, has four air tiles to its left and passes the
            // caller's fits test. The pickaxe test asks for row 0 with x > 0.
            while (Air(x, row) || !Air(x - 1, row) || !Air(x - 2, row) || !Air(x - 3, row) || !Air(x - 4, row) || !fits(x, row))
                if (++x > 27)
                    (x, row) = (-28, row + 1);
            // The player stands at x - 1.5, the middle of the second air tile left of the wall, so
            // one air tile lies between them.
            player = Player(new Vector2(x - 1.5f, row + 0.5f));
            LevelTest.CaveScene(player.transform, 2);
            // The selector stays inactive until its Icon child and colour settings are in place,
            // so WallSelector is enabled with every part it reads.
            var selector = new GameObject("WallSelector", typeof(SpriteRenderer));
            selector.SetActive(false);
            new GameObject("Icon", typeof(SpriteRenderer)).transform.parent = selector.transform;
            Set(selector.AddComponent<WallSelector>(), "uiColorSettings", ScriptableObject.CreateInstance<UIColorSettings>());
            selector.SetActive(true);
            return new BlockPosition(x, row);
        }

        [Fact]
        public void TheSelectedPickaxeIsHeldAndItsSwingCracksTheWallAimedAt()
        {
            // Stack limit 1. The power of 4 and the swing distance of 2 go onto the item type
            // before it is held.
            var pickaxe = Item<PickaxeItemType>("pickaxe", 1);
            Set(pickaxe, "pickaxePower", 4);
            Set(pickaxe, "swingDistance", 2f);
            // The build callback puts together the held pickaxe object: a melee swing with a
            // trigger hitbox, plus the pickaxe logic wired to these item stats.
            Held(pickaxe, "Pickaxe", go =>
            {
                var melee = go.AddComponent<MeleeWeaponLogic>();
                melee.meleeHitboxCollider = new GameObject("Hitbox", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
                melee.meleeHitboxCollider.isTrigger = true;
                melee.meleeHitboxCollider.transform.parent = go.transform;
                // The names given to Sound are the ones Playing checks in the asserts below.
                melee.meleeSwingSounds = Sound("woosh");
                Set(melee, "mainSpriteRenderer", go.AddComponent<SpriteRenderer>());
                var pick = go.AddComponent<ItemPickaxeLogic>();
                Set(pick, "pickaxeStats", pickaxe);
                Set(pick, "pickaxeHitWallSounds", Sound("clang"));
                Set(pick, "pickaxeHitWallNoDamageSounds", Sound("thud"));
                // The spark particle is a registered prefab with nothing added to it.
                Set(pick, "sparkParticle", Prefab("Spark", _ => { }));
            });
            // Coal takes hotbar slot 0, so the pickaxe in slot 1 is only held once that slot is
            // selected.
            ItemType coal = Item("coal");
            World(GameState.Type.cave, pickaxe, coal);
            AimLine();
            BlockPosition wall = CaveWithPlayer((x, y) => y == 0 && x > 0, out PlayerObject player);
            Level level = LevelManager.CurrentLevel;
            Inv.MainInventory.SetStack(0, Stack(coal, 1));
            Inv.MainInventory.SetStack(1, Stack(pickaxe, 1));
            // Aims inside the wall tile, above its middle.
            Aim(new Vector2(wall.x + 0.5f, wall.y + 0.8f));
            EngineHost.Step(2);
            var equipper = player.GetComponent<ItemEquipper>();
            // Two frames pass and nothing is held, because the pickaxe is not in the selected
            // slot.
            Assert.Null(equipper.EquippedItem);

            // Key 2 selects hotbar index 1, the pickaxe (number keys map n to n - 1).
            HostInput.Press("<Keyboard>/2");
            EngineHost.Step();
            HostInput.Release("<Keyboard>/2");
            // Forty frames give the equipper time to bring the pickaxe into the hands.
            EngineHost.Step(40);
            EquippedItem held = equipper.EquippedItem;
            Assert.Same(pickaxe, held.ItemTypeData);
            Assert.Same(player.GetComponentInChildren<CharacterHandsController>().transform, held.transform.parent);
            // The logic sees the wall under the aim, but no crack exists before the swing.
            Assert.True(held.GetComponent<ItemPickaxeLogic>().AimingAtWall);
            Assert.Null(level.FindCrack(wall));

            // A single click both swings (woosh) and hits the wall with damage (clang, not thud).
            // The wall is cracked but still solid.
            Click();
            Assert.NotNull(level.FindCrack(wall));
            Assert.True(Playing(held, "woosh"));
            Assert.True(Playing(held, "clang"));
            Assert.False(level.GetTile(wall).BlockState.IsAir);
        }

        [Fact]
        public void TheRockRadarAimedAtACloseWallFindsTheCavernBehindItAndRevealsItOnTheMinimap()
        {
            // Five radars fit in one stack, and the test holds two of them.
            var radar = Item("rock_radar", 5);
            Held(radar, "Rock Radar", go =>
            {
                // consumeOnUse makes a successful scan use up one radar. The failed scan below
                // leaves the stack at 2.
                Set(go.AddComponent<BasicItemLogic>(), "consumeOnUse", true);
                var logic = go.AddComponent<ItemRockRadarLogic>();
                Set(logic, "radarFailSound", Sound("fail"));
                Set(logic, "radarSucceedSound", Sound("ping"));
            });
            World(GameState.Type.cave, radar);
            // The first condition puts the wall more than 27 tiles from (-2, 0). The second asks
            // that some tile in the same row, from x + 1 up to 31, is air.
            BlockPosition wall = CaveWithPlayer((x, y) => (x + 2) * (x + 2) + y * y > 27 * 27 // out of the spawn's known area, a cavern behind
                && Enumerable.Range(x + 1, 31 - x).Any(a => LevelManager.CurrentLevel.GetTile(new BlockPosition(a, y)).BlockState.IsAir), out PlayerObject player);
            LevelGrid grid = LevelManager.CurrentLevel.levelGrid;
            // The minimap is built inactive and gets its image, player transform and labels before
            // it is enabled.
            var map = new GameObject("Minimap");
            map.SetActive(false);
            var minimap = map.AddComponent<LevelMinimap>();
            Set(minimap, "mapImage", new GameObject("Map", typeof(UnityEngine.UI.RawImage)).GetComponent<UnityEngine.UI.RawImage>());
            Set(minimap, "playerTransform", new GameObject("Spawn").transform); // the player's own reveal is not tested here
            Set(minimap, "positionLabelX", new GameObject("X", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(minimap, "positionLabelY", new GameObject("Y", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            map.SetActive(true);
            // The short-text presenter writes the radar's messages into this label, which the
            // asserts read.
            var label = new GameObject("Short Text", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(UI_ShortTextPresenter)).GetComponent<TextMeshProUGUI>();
            Inv.MainInventory.SetStack(0, Stack(radar, 2));
            // the cavern: the first air tile behind the wall along the aim, and one step past it
            int air = wall.x + 1;
            // Walks right from just behind the wall. It skips tiles the grid does not report (ok
            // false) and stops at the first air tile.
            while (!(grid.TryGetBlockTile(new BlockPosition(air, wall.y), out bool ok) is var t && ok && t.BlockState.IsAir))
                air++;
            // Example: with the wall at x 20 and the first air at 23, found is (24, wall.y + 0.5).
            // The message then reads 4 blocks deep.
            var found = new Vector2(air + 1, wall.y + 0.5f);

            Aim(new Vector2(wall.x - 5f, wall.y + 0.5f)); // back along the open floor: no wall close by
            EngineHost.Step(2);
            // The fog of war is the minimap's set of revealed circles. The cavern point is outside
            // it before the scan.
            var fog = (SpatialCircleCollection)Get(minimap, "fogOfWar");
            Assert.False(fog.IsPointInsideCircle(found));
            EquippedItem held = player.GetComponent<ItemEquipper>().EquippedItem;
            Click();
            Assert.Equal("Stand near wall, and aim at it!", label.text);
            Assert.True(Playing(held, "fail"));
            // A failed scan costs nothing, so the stack stays at 2.
            Assert.Equal(2, Inv.MainInventory.GetSlot(0).ItemStack.StackSize);

            // Aims three tiles into the wall from its left edge.
            Aim(new Vector2(wall.x + 3f, wall.y + 0.5f));
            EngineHost.Step(2);
            Click();
            // The depth is measured from the wall's left edge to one tile past the first air tile,
            // that is air + 1 - wall.x.
            Assert.Equal($"Found cavern {air + 1 - wall.x} blocks deep!", label.text);
            Assert.True(Playing(held, "ping"));
            // The success reveals the cavern point on the minimap and uses up one of the two
            // radars.
            Assert.True(fog.IsPointInsideCircle(found));
            Assert.Equal(1, Inv.MainInventory.GetSlot(0).ItemStack.StackSize);
        }
    }
}
