// Builders for the scene-flow tests: the game's start, scene objects as the scenes would hold them, a minimal cave data set.
using System;
using System.IO;
using BelowTheStone.LevelSystem;
using BelowTheStone.NewDatabase;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BelowTheStone.Tests
{
    public abstract class FlowTest : EngineTest
    {
        protected SessionData Session;
        private readonly StringWriter errors = new StringWriter();
        private readonly TextWriter consoleError = Console.Error;

        protected FlowTest()
        {
            Console.SetError(errors);
        }

        public override void Dispose()
        {
            Console.SetError(consoleError);
            EngineHost.FrameTime = 1f / 60f;
            base.Dispose();
        }

        /// <summary>What the engine logged as exceptions so far (the engine logs them and goes on).</summary>
        protected string Exceptions => errors.ToString().Contains("Exception:") ? errors.ToString() : "";

        /// <summary>The game's start as the host runs it; the first scene ("MainMenu") is loaded by the next Step.</summary>
        protected void StartGame()
        {
            Host.Program.Start(DataPath);
            Session = Addressables.LoadAssetAsync<SessionData>("SessionData").WaitForCompletion();
        }

        protected static string ActiveScene => SceneManager.GetActiveScene().name;

        /// <summary>Makes an object with T whose fields are wired before its Awake runs, as a scene would hold it.</summary>
        protected static T Make<T>(string name, Action<T> wire = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            T c = go.AddComponent<T>();
            wire?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        protected GameState State(GameState.Type type) => Make<GameState>("Game State", g =>
        {
            g.type = type;
            g.sessionData = Session;
            g.gameDefines = Defines ??= ScriptableObject.CreateInstance<GameDefines>();
        });

        private GameDefines Defines;

        protected static TextMeshProUGUI Label(string name, Transform parent) => Make<TextMeshProUGUI>(name, null, Make<RectTransform>(name + " Frame", null, parent).transform);

        /// <summary>The message box every scene holds: a MessageBox window and the MessageBoxManager that registers it.</summary>
        protected static MessageBox MessageBoxObjects()
        {
            MessageBox box = Make<MessageBox>("Message Box", m =>
            {
                m.labelTitle = Label("Title", m.transform);
                m.labelMessage = Label("Message", m.transform);
                m.buttonOk = Make<Button>("Ok", null, m.transform);
                m.buttonYes = Make<Button>("Yes", null, m.transform);
                m.buttonNo = Make<Button>("No", null, m.transform);
                m.labelButtonPositive = Label("Positive", m.transform);
                m.labelButtonNegative = Label("Negative", m.transform);
                Set(m, "dimmedBackground", Make<Image>("Dim", null, m.transform));
            });
            box.gameObject.SetActive(false);
            Make<MessageBoxManager>("Message Box Manager", m => Set(m, "messageBox", box));
            return box;
        }

        /// <summary>The UI input manager (prompts container with its two sides).</summary>
        protected static UIInputManager InputManager() => Make<UIInputManager>("UI Input Manager", m =>
        {
            Transform container = new GameObject("Container").transform;
            container.parent = m.transform;
            new GameObject("Left Side").transform.parent = container;
            new GameObject("Right Side").transform.parent = container;
        });

        /// <summary>The sound bank a scene's GameState holds: every group plays one short clip.</summary>
        protected static SoundBank Sounds()
        {
            var group = ScriptableObject.CreateInstance<SoundEffectGroup>();
            Set(group, "audioClips", new System.Collections.Generic.List<AudioClip> { AudioClip.Create("click", 441, 1, 44100, false) });
            var bank = ScriptableObject.CreateInstance<SoundBank>();
            foreach (var f in typeof(SoundBank).GetFields())
            {
                if (f.FieldType == typeof(SoundEffectGroup))
                {
                    f.SetValue(bank, group);
                }
            }
            return bank;
        }

        /// <summary>An in-game scene's UI: game state, message box, UI input manager and the pause menu canvas.</summary>
        protected PauseMenuCanvas GameScene(GameState.Type type)
        {
            State(type).soundBank = Sounds();
            MessageBoxObjects();
            InputManager();
            return Make<PauseMenuCanvas>("Pause Menu Canvas", p =>
            {
                p.masterVolumeSlider = Make<Slider>("Master", null, p.transform);
                p.musicVolumeSlider = Make<Slider>("Music", null, p.transform);
                p.soundVolumeSlider = Make<Slider>("Sound", null, p.transform);
                p.UIScaleSlider = Make<Slider>("UI Scale", null, p.transform);
                p.labelMasterVolumeValue = Label("Master %", p.transform);
                p.labelMusicVolumeValue = Label("Music %", p.transform);
                p.labelSoundVolumeValue = Label("Sound %", p.transform);
                p.labelUiScaleValue = Label("UI Scale %", p.transform);
                p.tutorial = new GameObject("Tutorial").transform;
                p.tutorial.parent = p.transform;
                p.tutorial.gameObject.SetActive(false);
                p.window = Make<Window>("Window", null, p.transform);
                Transform options = new GameObject("Main Menu Options").transform;
                options.parent = p.window.transform;
                foreach (string b in new[] { "Resume", "Settings", "Quit" })
                {
                    Make<MenuLabelButton>("Menu Label Button - " + b, m =>
                    {
                        Set(m, "label", Label("Label", m.transform));
                        Set(m, "background", Make<Image>("Background", null, m.transform));
                    }, options);
                }
                p.window.gameObject.SetActive(false);

                // the options menu prefab the pause menu opens its settings in
                var prefab = new GameObject("Options Menu");
                prefab.SetActive(false);
                MainMenuUI menu = prefab.AddComponent<MainMenuUI>();
                var menuWindow = new GameObject("Menu Window");
                menuWindow.transform.parent = prefab.transform;
                menuWindow.SetActive(false);
                Set(menu, "menuWindow", menuWindow);
                EngineHost.RegisterAsset("Options Menu", prefab);
                prefab.SetActive(true);
                p.optionsMenuPrefab = prefab;
            });
        }

        /// <summary>The HUD's master UI with the windows and slot rows its Start reads (kept inactive: hidden).</summary>
        protected static MasterUI MasterUIObjects(ThankYouForPlaying thanks) => Make<MasterUI>("Master UI", m =>
        {
            Transform t = m.transform;
            GameObject Hidden(string name, Transform parent, params Type[] components)
            {
                var go = new GameObject(name);
                go.transform.parent = parent;
                go.SetActive(false);
                foreach (Type c in components)
                {
                    go.AddComponent(c);
                }
                return go;
            }
            Set(m, "inventory", Hidden("Inventory", t, typeof(InventoryWindow)).GetComponent<InventoryWindow>());
            Set(m, "dialog", Hidden("Dialog", t, typeof(DialogWindow)).GetComponent<DialogWindow>());
            GameObject journal = Hidden("Journal", t, typeof(Journal));
            Hidden("Tab", journal.transform, typeof(JournalTab));
            GameObject category = Hidden("Missions", journal.transform, typeof(JournalCategory));
            Set(category.GetComponent<JournalCategory>(), "leftCanvasGroup", category.AddComponent<CanvasGroup>());
            Set(category.GetComponent<JournalCategory>(), "rightCanvasGroup", category.AddComponent<CanvasGroup>());
            Set(m, "journal", journal.GetComponent<Journal>());
            Set(m, "minimap", Hidden("Minimap", t, typeof(Window)).GetComponent<Window>());
            Set(m, "buttonMinimap", Make<HudButton>("Minimap Button", null, t));
            Set(m, "buttonJournal", Make<HudButton>("Journal Button", null, t));
            Set(m, "thankYouForPlaying", thanks);
            Set(m, "backgroundUI", Hidden("Background", t, typeof(BackgroundUI)).GetComponent<BackgroundUI>());
            Transform hotbar = Hidden("Hotbar", t).transform;
            Transform slots = new GameObject("slots").transform;
            slots.parent = Hidden("Slots", hotbar).transform;
            Transform player = Hidden("Player Inventory", t).transform;
            Transform inventory = Hidden("Slots - Inventory", player).transform;
            Transform armor = Hidden("Slots - Equipment - Armor", player).transform;
            Transform accessory = Hidden("Slots - Equipment - Accessory", player).transform;
            var slot = typeof(BelowTheStone.InventoryUISlotInteraction);
            for (int i = 0; i < 10; i++)
            {
                Hidden("new Inventory Slot " + i, slots, slot);
            }
            for (int i = 0; i < 18; i++)
            {
                Hidden("Inventory Slot - Item " + i, inventory, slot);
            }
            foreach (string a in new[] { "Head", "Shoulders", "Chest", "Glove" })
            {
                Hidden("Inventory Slot - Armor - " + a, armor, slot);
            }
            Hidden("Inventory Slot - Accessory 1", accessory, slot);
            Hidden("Inventory Slot - Accessory 2", accessory, slot);
        });

        /// <summary>The player as a scene holds it: body, creature, inventory, equipper, animations (sets PlayerObject.Client).</summary>
        protected static PlayerObject Player()
        {
            new GameObject("Item Pickup Indicator", typeof(ItemPickupIndicatorController));
            var go = new GameObject("Player");
            go.SetActive(false);
            go.tag = "Player";
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.AddComponent<DamageReciever>();
            Set(go.AddComponent<CreatureObject>(), "health", new Health(100));
            go.AddComponent<CharacterMover>();
            go.AddComponent<PlayerInventoryScript>();
            go.AddComponent<ItemEquipper>();
            var anim = go.AddComponent<Animation.SpriteAnimationController>();
            anim.spriteLogic = new System.Collections.Generic.List<Animation.SpriteAnimationLogicBase>
            {
                new Animation.DeathAnimationLogic(), new Animation.StunAnimationLogic(), new Animation.WalkingAnimationLogic()
            };
            anim.enabled = false;
            var player = go.AddComponent<PlayerObject>();
            player.materialVegetation = new Material((Shader)null);
            player.escapeDirectionArrow = new GameObject("Arrow").transform;
            player.escapeDirectionArrow.parent = go.transform;
            go.SetActive(true);
            return player;
        }

        /// <summary>
        /// The data set one cave layer generates from (the level tests' content: blocks, floors, the dead_dirt biome, the
        /// ores and entities the generators name) with the given elements joined, in the database the start loads;
        /// returns a layer of the one biome.
        /// </summary>
        protected static CaveLayer CaveData(params DatabaseElement[] more)
        {
            // The database classes (Blocks, Ores, ItemDB, ...) keep the first database they see in statics, once per
            // run (a static constructor runs once): the content is made once, outliving the engine resets.
            SODatabase db = LevelContent.Database;
            foreach (DatabaseElement e in more)
            {
                db.MasterList.Add(e);
            }
            db.Init();
            EngineHost.RegisterAsset("Database", db);
            foreach (Type t in new[] { typeof(Databases.Blocks), typeof(Databases.FloorTiles), typeof(Databases.Biomes), typeof(Databases.Ores), typeof(Databases.Entities), typeof(Databases.ItemDB) })
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }

            var layer = ScriptableObject.CreateInstance<CaveLayer>();
            layer.Biomes.Add(new BiomeGenerationInfo { biome = LevelContent.Get<BiomeType>("dead_dirt") });
            return layer;
        }

        protected static T Element<T>(string category, string nameID) where T : DatabaseElement
        {
            T e = ScriptableObject.CreateInstance<T>();
            e.name = nameID;
            Set(e, "category", category);
            Set(e, "nameID", nameID);
            return e;
        }

        /// <summary>Points StreamingAssets at a folder whose LevelChunkSize.txt asks for a small level.</summary>
        protected void SmallLevel(int chunks)
        {
            string folder = Path.Combine(DataPath, "StreamingAssets");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "LevelChunkSize.txt"), chunks.ToString());
            EngineHost.StreamingAssetsPath = folder;
        }

        /// <summary>Steps frames until the condition holds (the level is generated on a worker thread meanwhile).</summary>
        protected static bool StepUntil(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                EngineHost.Step();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }
    }
}
