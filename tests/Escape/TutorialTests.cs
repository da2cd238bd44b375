// J27: the tutorial scene builds its level from the designer grid, its steps run (talk to the NPC, who hands
// out the tutorial items, loot, reach a place), the gate opens and leaving records the tutorial as finished.
using System.Linq;
using BelowTheStone.Databases;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Runs the tutorial scene end to end through its dialog, loot and reach-place steps; the small
    /// helpers below build its parts and drive input one control at a time.
    /// </summary>
    public class TutorialTests : EscapeTest
    {
        /// <summary>
        /// Builds a dialog asset holding a single entry; the test tells the intro from the tutorial
        /// dialog by reading this one line back from the HUD dialog's label.
        /// </summary>
        private static DialogData Dialog(string speaker, string line) =>
            Asset<DialogData>(d => d.entries = new[] { new DialogData.DialogEntry { speakerName = speaker, text = line } });

        /// <summary>
        /// Presses the control and steps a frame, then releases it and steps again, so the press
        /// and the release each land in a frame of their own.
        /// </summary>
        private static void Tap(string control)
        {
            HostInput.Press(control);
            EngineHost.Step();
            HostInput.Release(control);
            EngineHost.Step();
        }

        /// <summary>
        /// Holds the control down for the given number of frames, then releases it without
        /// stepping; the release is only seen on the caller's next step.
        /// </summary>
        private static void Walk(string control, int frames)
        {
            HostInput.Press(control);
            EngineHost.Step(frames);
            HostInput.Release(control);
        }

        /// <summary>The designer grid: a ring of dirt walls around air, one cell left empty.</summary>
        private static LevelGridDesigner Designer()
        {
            BlockType dirt = LevelContent.Get<BlockType>("dead_dirt");
            BlockType air = LevelContent.Get<BlockType>("air");
            LevelGridDesigner designer = Obj<LevelGridDesigner>("Level Grid Designer");
            // Fills an 8 by 8 grid with x and y running from 0 to 7.
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    // Cell (4,4) gets no block object, so its grid entry stays unset; the
                    // converted level is still expected to treat tile (4,4) as walkable, like the
                    // air cells.
                    if (x == 4 && y == 4)
                    {
                        continue;
                    }
                    // A cell is wall when it lies on the outer ring. For (0,3) x is 0, so it is
                    // dead_dirt; for (3,3) none of the four checks hold, so it is air.
                    bool wall = x == 0 || y == 0 || x == 7 || y == 7;
                    designer.grid[x, y] = Obj<BlockObject>($"Block {x} {y}", designer.transform, b =>
                    {
                        b.RenderedBlock = wall ? dirt : air;
                        // Each block gets its own SpriteRenderer, put into the private sprRendWall
                        // field by reflection through Set.
                        Set(b, "sprRendWall", b.gameObject.AddComponent<SpriteRenderer>());
                    });
                }
            }
            return designer;
        }

        /// <summary>
        /// Makes one segment whose alias equals its id; activateTutorialOnCompletition holds the id
        /// of the segment that follows, and the last segment passes an empty string.
        /// </summary>
        private static Tutorial.SegmentInfo Step(string id, Tutorial.SegmentInfo.StepType type, string goal, string next) =>
            new Tutorial.SegmentInfo { id = id, alias = id, type = type, goalDescription = goal, activateTutorialOnCompletition = next };

        [Fact]
        public void TheTutorialLevelIsBuiltItsStepsRunAndLeavingRecordsItFinished()
        {
            BootWithBlocks(Item("rusty_pickaxe", "Rusty Pickaxe"));
            Scene(GameState.Type.mainMenu);
            bool caveSceneLoaded = false;
            // The cave scene's loader only raises a flag, so the test can check that loading the
            // tutorial also loads CaveScene.
            EngineHost.RegisterScene("CaveScene", () => caveSceneLoaded = true);
            EngineHost.RegisterScene("KingdomScene", () => Scene(GameState.Type.kingdom));
            EngineHost.Step(); // the main logic's start clears the session
            // Profile 0 is created and made active so that leaving the tutorial has a profile to
            // save into; the test reads tutorialFinished and bankGold back from its file at the
            // end.
            ProfileManager.CreateEmptyProfile(0);
            ProfileManager.SetActiveProfile(ProfileManager.GetPlayerProfile(0));

            // the tutorial scene: designer grid and converter, a disabled level manager, HUD, player, tutorial, NPC, gate
            LevelGridDesigner designer = null;
            Hud hud = null;
            PlayerObject player = null;
            ItemType pickaxe = ItemDB.GetItem("rusty_pickaxe");
            TutorialNPCInteractor npc = null;
            Transform gatePlace = null;
            GameObject labelPrefab = null;
            TutorialLabel labelParts = null;
            Tutorial tutorial = null;
            GoToCave gate = null;
            // This builder runs only when the tutorial state loads the "Tutorial" scene, so every
            // local declared above stays null until the LoadGameState call and the steps after it.
            EngineHost.RegisterScene("Tutorial", () =>
            {
                Scene(GameState.Type.tutorial);
                designer = Designer();
                // The level manager starts disabled; once the converter has run, the test expects
                // it to be enabled.
                Obj<LevelManager>("Level Manager", null, m => m.enabled = false);
                new GameObject("Pathfinding", typeof(PathfindingManager));
                Obj<LevelConverter>("Level Converter", null, c =>
                {
                    c.LevelDesigner = designer;
                    // The designer's own object is listed in TEMP_ItemsToDeleteOnRun, and the test
                    // later expects it to be destroyed.
                    c.TEMP_ItemsToDeleteOnRun = new System.Collections.Generic.List<GameObject> { designer.gameObject };
                });
                hud = BuildHud();
                MainCamera();
                Obj<GameplayDefaults>("Gameplay Defaults", null, g =>
                    Set(g, "interactionLabel", Obj<InteractionLabel>("Interaction Label", null, l => Set(l, "label", l.gameObject.AddComponent<TextMeshPro>()))));
                // Player at (2,2), NPC one unit to its right at (3,2), gate place at x 20, gate at
                // x 24; the walk at the end is planned around these positions.
                player = Walker(new Vector3(2, 2, 0));
                Obj<LoadingScreen>("Loading Screen", null, l =>
                {
                    Set(l, "background", Obj<RectTransform>("Background", l.transform));
                    Set(l, "labelLoading", Text("Loading", l.transform));
                    Set(l, "labelProgress", Text("Progress", l.transform));
                    Set(l, "labelTip", Text("Tip", l.transform));
                });
                npc = Npc(new Vector3(3, 2, 0), pickaxe);
                gatePlace = new GameObject("Gate Place").transform;
                gatePlace.position = new Vector3(20, 2, 0);
                // The label prefab stays inactive while its parts are added, is registered as the
                // "Tutorial Label" asset, and is then activated; the Tutorial's
                // prefabTutorialLabel points at it.
                labelPrefab = new GameObject("Tutorial Label");
                labelPrefab.SetActive(false);
                labelParts = labelPrefab.AddComponent<TutorialLabel>();
                labelParts.label = labelPrefab.AddComponent<TextMeshProUGUI>();
                labelParts.checkMark = new GameObject("Check").transform;
                labelParts.checkMark.parent = labelPrefab.transform;
                labelParts.crossoutImage = Img("Crossout", labelPrefab.transform);
                EngineHost.RegisterAsset("Tutorial Label", labelPrefab);
                labelPrefab.SetActive(true);
                tutorial = Obj<Tutorial>("Tutorial", hud.Root.transform, t =>
                {
                    t.labelsPanel = Obj<RectTransform>("Labels", t.transform);
                    // A placeholder child sits in the labels panel; the test later expects exactly
                    // one child there, the first step's label, so the placeholder has to be gone
                    // once the tutorial starts.
                    Obj<RectTransform>("Editor Placeholder", t.labelsPanel);
                    t.prefabTutorialLabel = labelPrefab;
                    // Three chained segments, INTRO_DIALOG then GET_PICKAXE then GO_TO_GATE; the
                    // last names no successor.
                    t.segmentsInfo = new System.Collections.Generic.List<Tutorial.SegmentInfo>
                    {
                        Step("INTRO_DIALOG", Tutorial.SegmentInfo.StepType.talkWithNpc, "Talk to Kroz", "GET_PICKAXE"),
                        Step("GET_PICKAXE", Tutorial.SegmentInfo.StepType.lootItem, "Take the pickaxe", "GO_TO_GATE"),
                        Step("GO_TO_GATE", Tutorial.SegmentInfo.StepType.reachPlace, "Go to the gate", ""),
                    };
                    // Each segment gets the target that matches its type: the NPC to talk to, the
                    // item to loot and the place to reach.
                    t.segmentsInfo[0].targetNpc = npc;
                    t.segmentsInfo[1].targetItem = pickaxe;
                    t.segmentsInfo[2].targetTransform = gatePlace;
                });
                gate = Gate(new Vector3(24, 2, 0));
            });
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.tutorial);
            // Two frames let the scene builder run and the level conversion finish before the
            // level is checked.
            EngineHost.Step(2);

            // the level comes from the designer grid: walls, air, floors, walkability; the cave scene is added
            Level level = LevelManager.CurrentLevel;
            Assert.Same(LevelConverter.generatedLevel, level);
            Assert.Equal("dead_dirt", level.GetBlockState(new BlockPosition(0, 3)).BlockData.NameID);
            Assert.True(level.GetBlockState(new BlockPosition(3, 3)).IsAir);
            // The wall tile's floor is the FloorTile of the dead_dirt block type.
            Assert.Same(LevelContent.Get<BlockType>("dead_dirt").FloorTile, level.GetTile(new BlockPosition(0, 3)).FloorTile);
            Assert.False(level.IsTileWalkable(0, 3));
            Assert.True(level.IsTileWalkable(3, 3));
            Assert.True(level.IsTileWalkable(4, 4));
            Assert.True(LevelManager.Instance.enabled);
            // Assert.False on a Unity object passes once that object has been destroyed, because
            // of Unity's overloaded bool conversion.
            Assert.False(designer);
            Assert.True(caveSceneLoaded);
            Assert.Equal(GameState.Type.tutorial, BelowTheStoneMainLogic.CurrentGameState);

            // the first step shows its label (the editor's placeholder label is gone)
            TutorialLabel[] labels() => tutorial.labelsPanel.GetComponentsInChildren<TutorialLabel>(true);
            Assert.Single(labels());
            Assert.Equal(1, tutorial.labelsPanel.childCount);
            Assert.Equal("Talk to Kroz", labels()[0].label.text);
            // ActiveTutorials stays 1 while any step is still open; it reads 0 only after the last
            // step completes.
            Assert.Equal(1, Tutorial.ActiveTutorials());

            // talking to the NPC: intro, then its tutorial dialog hands out the pickaxe; the next steps follow
            EngineHost.Step(20);
            // After 20 frames the player, one unit from the NPC, presses E to interact.
            Tap("<Keyboard>/e");
            // Two passes, first for the intro dialog and then for the tutorial dialog; each
            // finishes the show animation, checks the text and taps space twice before waiting for
            // the next dialog.
            for (int i = 0; i < 2; i++)
            {
                Assert.True(MasterUI.DialogShown);
                EngineHost.Step(15);
                // The show animation's end is called directly so the label text can be checked
                // straight away.
                hud.Dialog.OnShowAnimationEnd();
                Assert.Equal(i == 0 ? "Welcome, miner." : "Take this pickaxe.", ((TMP_Text)Get(hud.Dialog, "labelText")).text);
                Tap("<Keyboard>/space");
                Tap("<Keyboard>/space");
                EngineHost.Step(15);
            }
            Assert.False(MasterUI.DialogShown);
            // The pickaxe comes from the NPC's tutorialItems, which also completes the GET_PICKAXE
            // loot step.
            Assert.True(Session.PlayerInventory.MainInventory.HasItem(pickaxe));
            EngineHost.Step(10);
            // All three labels now exist, and the first two are checked: talking and looting both
            // finished within the one conversation.
            Assert.Equal(new[] { "Talk to Kroz", "Take the pickaxe", "Go to the gate" }, labels().Select(l => l.label.text));
            Assert.True(labels()[0].checkMark.gameObject.activeSelf);
            Assert.Equal(1f, labels()[0].crossoutImage.fillAmount);
            Assert.True(labels()[1].checkMark.gameObject.activeSelf);
            Assert.False(labels()[2].checkMark.gameObject.activeSelf);
            // After the handout the NPC's dialogRepeat is the same object as its newRepeatDialog.
            Assert.Same(Get(npc, "newRepeatDialog"), npc.dialogRepeat);
            // The gate stays solid while GO_TO_GATE, the reach-place step, is still open.
            Assert.True(gate.gateCollider.enabled);
            Assert.Equal(1, Tutorial.ActiveTutorials());

            // walking round the NPC towards the gate ends the last step and opens the gate; walking out returns to the kingdom
            Walk("<Keyboard>/w", 30);
            Walk("<Keyboard>/d", 60);
            Walk("<Keyboard>/s", 30);
            Walk("<Keyboard>/d", 250);
            // Ending between x 17 and 18 with no active tutorials shows that the reach step
            // already counted the player as arrived short of the gate place at x 20.
            Assert.InRange(player.transform.position.x, 17f, 18f);
            Assert.Equal(0, Tutorial.ActiveTutorials());
            // A disabled gate collider means the gate is open.
            Assert.False(gate.gateCollider.enabled);
            // Walking on past the gate at x 24 into the 2 by 2 leave trigger starts the return,
            // and 150 more frames let the kingdom scene load.
            Walk("<Keyboard>/d", 150);
            EngineHost.Step(150);
            Assert.Equal("KingdomScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(GameState.Type.kingdom, BelowTheStoneMainLogic.CurrentGameState);
            // The 100 gold comes from leaving the tutorial and appears both in the session and in
            // the saved profile.
            Assert.Equal(100, Session.BankGold);
            PlayerProfile saved = ProfileManager.LoadProfile(ProfileManager.GetProfilePath(0));
            Assert.True(saved.eventsData.tutorialFinished);
            Assert.Equal(100, saved.bankGold);
        }

        /// <summary>The tutorial NPC: Interactor, bubble trigger and TutorialNPCInteractor with intro and tutorial dialogs and its items.</summary>
        private TutorialNPCInteractor Npc(Vector3 position, ItemType item)
        {
            var go = new GameObject("Kroz");
            // The object stays inactive while components are added and fields are set by
            // reflection, and is only activated at the end, so its components wake with everything
            // already wired.
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<KrozNPC>();
            var trigger = go.AddComponent<CharacterInteractTrigger>();
            Set(trigger, "iconRenderer", Obj<SpriteRenderer>("Bubble", go.transform));
            Set(trigger, "iconAnimation", new[] { Spr(8), Spr(8), Spr(8) });
            var npc = go.AddComponent<TutorialNPCInteractor>();
            Set(npc, "charTrigger", trigger);
            Set(npc, "dialogIntro", Dialog("Kroz", "Welcome, miner."));
            Set(npc, "dialogTutorial", Dialog("Kroz", "Take this pickaxe."));
            Set(npc, "dialogRepeat", Dialog("Kroz", "Off you go."));
            Set(npc, "newRepeatDialog", Dialog("Kroz", "The gate is that way."));
            // taskAlias names GET_PICKAXE, the loot segment whose target item is the same pickaxe
            // handed out through tutorialItems.
            Set(npc, "taskAlias", "GET_PICKAXE");
            Set(npc, "tutorialItems", new System.Collections.Generic.List<ItemStack> { new ItemStack(item, 1) });
            var interactor = go.AddComponent<Interactor>();
            Set(interactor, "interactCollider", go.AddComponent<BoxCollider2D>());
            Set(interactor, "hoverEffect", Obj<SpriteHoverEffect>("Outline", go.transform, h => h.spriteRenderer = h.gameObject.AddComponent<SpriteRenderer>()));
            Set(interactor, "characterTrigger", trigger);
            ((UnityEvent)Get(interactor, "OnInteract")).AddListener(trigger.Interact);
            go.SetActive(true);
            return npc;
        }

        /// <summary>The tutorial's gate to the kingdom: a solid gate, the open trigger and the leave trigger.</summary>
        private GoToCave Gate(Vector3 position)
        {
            var go = new GameObject("Gate");
            // Built inactive and activated once every part is in place, like the NPC.
            go.SetActive(false);
            go.transform.position = position;
            var gate = go.AddComponent<GoToCave>();
            // tutorialToKingdom is the gate type that leads from the tutorial to the kingdom.
            gate.type = GoToCave.Type.tutorialToKingdom;
            gate.gateSoundPlayer = Obj<SoundEffectPlayer>("Gate Sounds", go.transform);
            gate.gateOpenClip = Clip("open");
            gate.gateCloseClip = Clip("close");
            gate.gateCollider = Obj<BoxCollider2D>("Gate Collider", go.transform);
            // The 6 by 6 open trigger is a child object, while the 2 by 2 leave trigger below sits
            // on the gate object itself.
            gate.gateOpenTrigger = Obj<BoxCollider2D>("Open Trigger", go.transform, c => { c.isTrigger = true; c.size = new Vector2(6, 6); });
            var leave = go.AddComponent<BoxCollider2D>();
            leave.isTrigger = true;
            leave.size = new Vector2(2, 2);
            gate.leaveKingdomTrigger = leave;
            gate.gateFrames = new[] { Spr(8), Spr(8), Spr(8) };
            gate.gateRenderer = Obj<SpriteRenderer>("Gate Sprite", go.transform);
            go.SetActive(true);
            return gate;
        }
    }
}
