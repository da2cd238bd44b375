// Shared builders for the start, options, profiles and main menu tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using BelowTheStone.Host;
using BelowTheStone.NewDatabase;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Shared base for the start tests. xUnit builds a new instance for each test, so the
    /// constructor and Dispose bracket every test with a reset of the game's statics and the
    /// removal of config.toml.
    /// </summary>
    public abstract class StartTest : EngineTest
    {
        protected StartTest()
        {
            // The game's statics live as long as the test process, so values set by earlier tests
            // would otherwise carry into this one.
            ResetGameStatics();
            // GameConfig fixes its path once per process (persistentDataPath does not change in a player),
            // so an earlier test's config.toml may lie there: a fresh machine has none.
            DeleteConfig();
        }

        public override void Dispose()
        {
            // Removing the config here, and again in the constructor, means no test starts with a
            // config.toml written by another test.
            DeleteConfig();
            // An earlier test's folder that only holds the empty configs folder.
            string earlier = Path.GetDirectoryName(GameConfig.ConfigFolderPath);
            // The folder above ConfigFolderPath is removed only when the configs folder is empty
            // and is its only entry. A folder that holds anything else is left in place.
            if (Directory.Exists(GameConfig.ConfigFolderPath) && Directory.GetFileSystemEntries(GameConfig.ConfigFolderPath).Length == 0
                && Directory.GetFileSystemEntries(earlier).Length == 1)
            {
                Directory.Delete(earlier, true);
            }
            base.Dispose();
        }

        /// <summary>
        /// Deletes the config only if it exists, so a test that never started the program still
        /// disposes without error.
        /// </summary>
        static void DeleteConfig()
        {
            if (File.Exists(GameConfig.ConfigFilePath))
            {
                File.Delete(GameConfig.ConfigFilePath);
            }
        }

        /// <summary>The game's statics as a fresh process has them (GameConfig's defaults, no profiles).</summary>
        protected static void ResetGameStatics()
        {
            // Both cached TOML objects are non-public static fields, so they are reset to null
            // through reflection.
            typeof(GameConfig).GetField("DefaultToml", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(GameConfig).GetField("CurrentToml", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // These are the defaults that the start tests expect a fresh config.toml to contain:
            // master 1, music 0.5, FPS 144, UI scale 3 and inverted scrolling true.
            GameConfig.MasterVolume = 1;
            GameConfig.MusicVolume = 0.5f;
            GameConfig.UIVolume = 1;
            GameConfig.EffectsVolume = 1;
            GameConfig.AmbientVolume = 1;
            GameConfig.Fullscreen = true;
            GameConfig.VSyncEnabled = false;
            GameConfig.FPS_Limit = 144;
            GameConfig.UI_Scale = 3;
            GameConfig.UI_AutoScaleEnabled = true;
            GameConfig.InvertedHotbarScrolling = true;
            // A new array of three empty profile entries, one per menu slot, and no active
            // profile.
            typeof(ProfileManager).GetField("profiles", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new PlayerProfile[3]);
            typeof(ProfileManager).GetField("active", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>The editor's part, done again before every start: assets and scene builders.</summary>
        protected Action BeforeStart;

        /// <summary>Starts the program as host/Program.cs does, with this test's data folder.</summary>
        protected void StartProgram()
        {
            // The hook runs first so that the assets and scenes it registers exist when
            // Program.Start loads them. A null hook is skipped.
            BeforeStart?.Invoke();
            Program.Start(DataPath);
            // One step follows the start, so every test begins after one engine step.
            EngineHost.Step();
        }

        /// <summary>Quits and starts again in the same data folder: the engine and the game's statics as in a new process.</summary>
        protected void Restart()
        {
            // Only the engine and the statics are reset. The data folder with config.toml and the
            // profile files stays, which is what lets settings and profiles carry over to the new
            // start.
            EngineHost.Reset();
            ResetGameStatics();
            StartProgram();
        }

        /// <summary>
        /// Reads the file on every access, so it reflects the latest write. File.ReadAllText throws
        /// if the file does not exist.
        /// </summary>
        protected static string ConfigText => File.ReadAllText(GameConfig.ConfigFilePath);

        /// <summary>
        /// Reads a profile in the BinaryFormatter form that the profile tests write. The stream is
        /// closed before the value is returned.
        /// </summary>
        protected static PlayerProfile ReadProfileFile(string path)
        {
            using (FileStream f = File.OpenRead(path))
            {
                return (PlayerProfile)new BinaryFormatter().Deserialize(f);
            }
        }

        /// <summary>Registers a database with the given items as the build's content holds one.</summary>
        protected static ItemType[] RegisterItems(params string[] ids)
        {
            // Builds one ItemType per id, in the order given, so the caller can index the returned
            // array the same way as its arguments.
            var db = ScriptableObject.CreateInstance<SODatabase>();
            var items = new ItemType[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                items[i] = ScriptableObject.CreateInstance<ItemType>();
                Set(items[i], "category", "Item");
                Set(items[i], "nameID", ids[i]);
                // A stack limit of 99 lets the stacks of 3, 7 and 20 used by the tests fit into
                // single slots.
                Set(items[i], "stackLimit", 99);
                ((List<DatabaseElement>)Get(db, "masterList")).Add(items[i]);
            }
            EngineHost.RegisterAsset("Databases/Main", db);
            // ItemDB looks its database up once per process (its type initializer finds this one; later the test sets it).
            SODatabase.AllDatabases = null;
            // ItemDB's database field is non-public and static, so it is set through reflection to
            // the database just built.
            typeof(BelowTheStone.Databases.ItemDB).GetField("db", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, db);
            return items;
        }

        // ---- The main menu scene, as the editor holds it ----

        protected sealed class MenuScene
        {
            /// <summary>
            /// Fields that the builder fills so tests can reach the scene's objects without
            /// searching for them. Slots and DeleteButtons share indices 0 to 2.
            /// </summary>
            public GameState State;
            public global::MainMenu Menu;
            public MainMenuOptions Options;
            public ProfileSlot[] Slots = new ProfileSlot[3];
            public GameObject[] DeleteButtons = new GameObject[3];
            public CharacterCreation Creation;
            public GameObject ConfirmCharacterButton;
            public MessageBox Box;
            public LoadingScreen Loading;
            public GameObject DrillPod;
            public MainMenuUI OptionsWindow;
            public CanvasScaler Scaler;
        }

        /// <summary>
        /// Assigned by the registered scene lambda when the MainMenu scene is built. It is null
        /// before that and replaced on each build, including after Restart.
        /// </summary>
        protected MenuScene Menu;
        /// <summary>
        /// Read by the scene builder when the scene loads, so it must be set before StartProgram.
        /// </summary>
        protected GameDefines Defines;

        /// <summary>Registers the "MainMenu" scene (built when the start loads it) and the assets it uses.</summary>
        protected void UseMainMenuScene()
        {
            EngineHost.RegisterAsset("Sound Bank", ScriptableObject.CreateInstance<SoundBank>());
            // The lambda is stored, not run. Defines is read and Menu is assigned only when the
            // start builds the scene.
            EngineHost.RegisterScene("MainMenu", () => Menu = BuildMainMenu(Defines));
        }

        /// <summary>Customization library with two hairs, beards and bodies and two hair colours ("red", "brown").</summary>
        protected static GameDefines MakeDefines()
        {
            var lib = ScriptableObject.CreateInstance<CustomizationLibrary>();
            // Each category gets two parts with the IDs "part0" and "part1", so the selectors have
            // indices 0 and 1 to choose from.
            foreach (List<CustomizationPart> parts in new[] { lib.hair, lib.beard, lib.body })
            {
                for (int i = 0; i < 2; i++)
                {
                    CustomizationPart part = ScriptableObject.CreateInstance<CustomizationPart>();
                    part.ID = "part" + i;
                    parts.Add(part);
                }
            }
            // The order matters: "red" is index 0 and "brown" is index 1, matching the colour
            // button that the profile test clicks.
            lib.hairColor.Add(new CustomizationLibrary.ColorDefinition { ID = "red", DisplayName = "Red" });
            lib.hairColor.Add(new CustomizationLibrary.ColorDefinition { ID = "brown", DisplayName = "Brown" });
            var defines = ScriptableObject.CreateInstance<GameDefines>();
            defines.customizationLibrary = lib;
            return defines;
        }

        static T Add<T>(Transform parent, string name) where T : Component
        {
            // UI objects: a RectTransform from the start (adding a Graphic would replace a plain Transform).
            var g = new GameObject(name, typeof(RectTransform));
            // Setting transform.parent places the object under the given parent, which may be
            // inactive, as the scene root is while it is built.
            g.transform.parent = parent;
            return g.AddComponent<T>();
        }

        /// <summary>
        /// Walks each segment of a slash path, reusing a child that already exists or creating it,
        /// and returns the last one. Shared prefixes such as "Frame/..." therefore end up in one
        /// tree.
        /// </summary>
        static Transform Node(Transform parent, string path)
        {
            foreach (string name in path.Split('/'))
            {
                Transform next = parent.Find(name);
                if (next == null)
                {
                    next = new GameObject(name, typeof(RectTransform)).transform;
                    next.parent = parent;
                }
                parent = next;
            }
            return parent;
        }

        /// <summary>
        /// The named field must hold a plain UnityEvent, because the value is cast to that type
        /// before the listener is added.
        /// </summary>
        static void Listen(object target, string unityEventField, UnityAction action) => ((UnityEvent)Get(target, unityEventField)).AddListener(action);

        static MenuScene BuildMainMenu(GameDefines defines)
        {
            var m = new MenuScene();
            var root = new GameObject("[ Canvas ]", typeof(RectTransform));
            // The root stays inactive while every field is set through reflection, so Unity does
            // not run Awake or OnEnable on the added components until it is activated at the end.
            root.SetActive(false);
            Transform r = root.transform;

            m.State = Add<GameState>(r, "Game State");
            m.State.type = GameState.Type.mainMenu;
            m.State.gameDefines = defines;
            // The session asset is loaded from Resources. Restart clears the engine, so it is
            // loaded anew on each build.
            m.State.sessionData = Resources.Load<SessionData>("SessionData");
            m.State.soundBank = ScriptableObject.CreateInstance<SoundBank>();

            // Message box
            var manager = Add<MessageBoxManager>(r, "Message Box");
            m.Box = Add<MessageBox>(manager.transform, "Window");
            // The box starts hidden, so MessageBox.IsShown is false until one of the menu's
            // prompts opens it.
            m.Box.gameObject.SetActive(false);
            Set(manager, "messageBox", m.Box);
            Set(m.Box, "dimmedBackground", Add<Image>(manager.transform, "Dim"));
            m.Box.labelTitle = Add<TextMeshProUGUI>(m.Box.transform, "Title");
            m.Box.labelMessage = Add<TextMeshProUGUI>(m.Box.transform, "Message");
            m.Box.buttonOk = Add<Button>(m.Box.transform, "Ok");
            m.Box.buttonYes = Add<Button>(m.Box.transform, "Yes");
            m.Box.buttonNo = Add<Button>(m.Box.transform, "No");
            m.Box.labelButtonPositive = Add<TextMeshProUGUI>(m.Box.buttonYes.transform, "Label");
            m.Box.labelButtonNegative = Add<TextMeshProUGUI>(m.Box.buttonNo.transform, "Label");

            var input = Add<UIInputManager>(r, "UI Input");
            Node(input.transform, "Container/Left Side");
            Node(input.transform, "Container/Right Side");

            m.Loading = Add<LoadingScreen>(r, "Loading Screen");
            Set(m.Loading, "background", Node(m.Loading.transform, "Background"));
            Set(m.Loading, "labelLoading", Add<TextMeshProUGUI>(m.Loading.transform, "Label"));

            // Character creation window
            m.Creation = Add<CharacterCreation>(r, "Character Creation");
            GameObject cc = m.Creation.gameObject;
            // The creation window starts inactive. The profile tests then expect it fully shown
            // after a slot click and inactive again after confirming.
            cc.SetActive(false);
            Set(m.Creation, "window", cc.AddComponent<Window>());
            Set(m.Creation, "library", defines.customizationLibrary);
            Set(m.Creation, "inputName", Node(cc.transform, "Frame/Section - Name/Input - Name").gameObject.AddComponent<TMP_InputField>());
            Node(cc.transform, "Frame/Button Random");
            Set(m.Creation, "characterAnchor", Node(cc.transform, "Frame/Character"));
            foreach (string part in new[] { "Hair", "Beard", "Body" })
            {
                Set(m.Creation, "character" + part, Add<Image>(Node(cc.transform, "Frame/Character"), part));
                var selector = Node(cc.transform, "Frame/Section - Customize/Settings/Character Customization - " + part).gameObject.AddComponent<ValueSelector>();
                Set(selector, "labelValue", Add<TextMeshProUGUI>(selector.transform, "Label"));
                Add<Image>(selector.transform, "Value Field");
                Set(m.Creation, "selector" + part, selector);
                // The handlers OnChange_Hair, OnChange_Beard and OnChange_Body are found by name.
                // Both onChange and creation are declared inside the loop, so each selector's
                // lambda calls its own handler.
                MethodInfo onChange = typeof(CharacterCreation).GetMethod("OnChange_" + part);
                CharacterCreation creation = m.Creation;
                Listen(selector, "OnValueChanged", () => onChange.Invoke(creation, null));
            }
            Set(m.Creation, "colorsHolder", Node(cc.transform, "Frame/Colors"));
            var colorPrefab = new GameObject("Color Button", typeof(RectTransform));
            // The prefab is inactive while its components are added and it is registered, and
            // active again before the creation window receives it.
            colorPrefab.SetActive(false);
            var colorButton = colorPrefab.AddComponent<ColorButton>();
            Set(colorButton, "border", Add<Image>(colorPrefab.transform, "Border"));
            Set(colorButton, "color", Add<Image>(colorPrefab.transform, "Color"));
            EngineHost.RegisterAsset("Color Button", colorPrefab);
            colorPrefab.SetActive(true);
            Set(m.Creation, "colorPrefab", colorPrefab);
            var confirm = Add<BelowTheStone_Button>(Node(cc.transform, "Frame"), "Button Confirm");
            // The confirm button calls ConfirmCharacter directly, which opens the confirmation box
            // that the profile tests answer.
            confirm.onClick.AddListener(m.Creation.ConfirmCharacter);
            m.ConfirmCharacterButton = confirm.gameObject;

            // Main menu with the options groups and the three profile slots
            m.Menu = Add<global::MainMenu>(r, "Main Menu");
            m.DrillPod = Node(m.Menu.transform, "Drill Pod").gameObject;
            m.Menu.drillPod = m.DrillPod;
            m.Menu.splashTextRend = Add<TextMeshProUGUI>(m.Menu.transform, "Splash");
            m.Menu.versionText = Add<TextMeshProUGUI>(m.Menu.transform, "Version");
            m.Menu.mainAnimator = Add<Animator>(m.Menu.transform, "Logo");
            m.Menu.characterCreation = m.Creation;
            var options = m.Options = Add<MainMenuOptions>(r, "Main Menu Options");
            Set(options, "animatedTransform", Node(options.transform, "Frame"));
            // MenuGroupOption is a non-public nested type, so the array and its elements are made
            // through reflection. Element 0 is the main options group and element 1 the profiles
            // group.
            Type groupType = typeof(MainMenuOptions).GetNestedType("MenuGroupOption", BindingFlags.NonPublic);
            Array groups = Array.CreateInstance(groupType, 2);
            string[] groupNames = { "Options - Main", "Options - Profiles" };
            for (int i = 0; i < 2; i++)
            {
                object group = Activator.CreateInstance(groupType);
                Transform t = Node(options.transform, groupNames[i]);
                Set(group, "transform", t);
                Set(group, "canvasGroup", t.gameObject.AddComponent<CanvasGroup>());
                groups.SetValue(group, i);
            }
            Set(options, "options", groups);
            Add<BelowTheStone_Button>(Node(options.transform, "Options - Profiles"), "Back");
            for (int i = 0; i < 3; i++)
            {
                // Each slot lies under the profiles group with its images, groups and labels set
                // by field name. The same labels are read later through Label and Get.
                ProfileSlot slot = Add<ProfileSlot>(Node(options.transform, "Options - Profiles"), "Profile Slot " + (i + 1));
                Transform s = slot.transform;
                Set(slot, "background", s.gameObject.AddComponent<Image>());
                foreach (string image in new[] { "frame", "silhouette", "charBody", "charHair", "charBeard" })
                {
                    Set(slot, image, Add<Image>(s, image));
                }
                Transform details = Node(s, "Details");
                Set(slot, "groupDetails", details);
                Set(slot, "groupEmpty", Node(s, "Empty"));
                Set(slot, "groupStats", Node(details, "Stats"));
                foreach (string label in new[] { "labelProfile", "labelProgress", "labelDeaths", "labelGold" })
                {
                    Set(slot, label, Add<TextMeshProUGUI>(details, label));
                }
                var delete = Add<BelowTheStone_Button>(s, "Delete Button");
                // Each delete button calls its own slot's OnDeleteClick, so DeleteButtons[i]
                // deletes slot i's profile.
                delete.onClick.AddListener(slot.OnDeleteClick);
                Set(slot, "buttonDelete", delete.transform);
                m.Slots[i] = slot;
                m.DeleteButtons[i] = delete.gameObject;
            }
            // The menu receives the same array the tests index, so Menu.Slots[i] is the slot the
            // menu fills for profile i.
            Set(m.Menu, "profileSlots", m.Slots);

            BuildOptionsWindow(m, r);
            // Activating the root at the end runs the components' start-up code with every field
            // already set.
            root.SetActive(true);
            return m;
        }

        /// <summary>The options window (MainMenuUI) with its audio, video and controls panels, and a scaled canvas.</summary>
        static void BuildOptionsWindow(MenuScene m, Transform r)
        {
            // The CanvasScaler sits on the root, and its scaleFactor is what the options tests
            // read.
            m.Scaler = r.gameObject.AddComponent<CanvasScaler>();
            r.gameObject.AddComponent<CanvasScaleController>();
            MainMenuUI ui = m.OptionsWindow = Add<MainMenuUI>(r, "Options Window");
            Transform content = Node(ui.transform, "Menu Content Panel");
            // The content panel starts hidden until OpenMenu shows one of the panels.
            content.gameObject.SetActive(false);
            Set(ui, "menuWindow", content.gameObject);
            Set(ui, "windowTitleLable", Add<TextMeshProUGUI>(ui.transform, "Title"));
            var apply = Add<BelowTheStone_Button>(ui.transform, "Apply Button");
            // The Apply button starts hidden. The options test expects it active and interactable
            // once video changes are waiting.
            apply.gameObject.SetActive(false);
            Set(ui, "applyButton", apply);
            // The window's non-public panel dictionary is filled by Panel with the keys "audio",
            // "video" and "controls", which OpenMenu is called with.
            var menus = (UDictionary<string, MainMenuUIPanel>)Get(ui, "availableMenus");

            // Adds a hidden panel under the content panel, gives it a title and registers it under
            // its key.
            MainMenuUIPanel Panel(string key, string title, string name)
            {
                var panel = Add<MainMenuUIPanel>(content, name);
                panel.gameObject.SetActive(false);
                Set(panel, "menuTitleName", title);
                menus.Add(key, panel);
                return panel;
            }

            // Adds a slider of the given type at the path and a MenuSlider with its own label
            // beside it.
            T Slider<T>(Transform panel, string path) where T : Slider
            {
                T slider = Node(panel, path).gameObject.AddComponent<T>();
                slider.gameObject.AddComponent<MenuSlider>();
                Set(slider.GetComponent<MenuSlider>(), "sliderLabel", Add<TextMeshProUGUI>(slider.transform, "Label"));
                return slider;
            }

            // Adds a toggle at the path together with a UIInputNavigableImpl on the same object.
            Toggle Check(Transform panel, string path)
            {
                Toggle toggle = Node(panel, path).gameObject.AddComponent<Toggle>();
                toggle.gameObject.AddComponent<UIInputNavigableImpl>();
                return toggle;
            }

            Transform audio = Panel("audio", "Audio", "Audio Menu").transform;
            foreach ((string path, string field) in new[] { ("top panel/Master Volume Slider", "MasterVolume"), ("left panel/Music Slider", "MusicVolume"),
                ("left panel/UI Volume Slider", "UIVolume"), ("right panel/Effects Slider", "EffectsVolume"), ("right panel/Ambient Volume Slider", "AmbientVolume") })
            {
                var slider = Slider<BelowTheStone_Slider>(audio, path);
                // Each slider names the GameConfig volume property it controls, for example
                // "MasterVolume", which the options test reads back.
                Set(slider.gameObject.AddComponent<ConfigValueControllerUI>(), "configVariableName", field);
                slider.gameObject.AddComponent<MenuVolumeSlider>();
            }

            MainMenuUIPanel videoPanel = Panel("video", "Video Settings", "Video Menu");
            // Only the video panel requests the Apply button. Audio and controls changes are
            // therefore saved at once, while video changes wait for confirmation.
            Set(videoPanel, "requestApplyButton", true);
            VideoSettings video = videoPanel.gameObject.AddComponent<VideoSettings>();
            Transform v = videoPanel.transform;
            var uiScale = Slider<BelowTheStone_Slider>(v, "Viewport/Content/UI Options/UI Scale");
            // The UI scale runs in whole steps from 1 to 5, so the test's value of 2 is a valid
            // setting.
            uiScale.minValue = 1;
            uiScale.maxValue = 5;
            uiScale.wholeNumbers = true;
            uiScale.onValueChanged.AddListener(_ => video.SetUIScale(uiScale));
            Set(video, "uiScaleSlider", uiScale);
            Toggle auto = Check(v, "Viewport/Content/UI Options/AutoScale");
            auto.onValueChanged.AddListener(_ => video.SetUIAutoScaleEnabled());
            Set(video, "autoUIScale", auto);
            Toggle vsync = Check(v, "Viewport/Content/VSync toggle");
            vsync.onValueChanged.AddListener(_ => video.SetVSync(vsync));
            Set(video, "vSyncToggle", vsync);
            var fps = Slider<BelowTheStone_Slider>(v, "Viewport/Content/fps cap slider");
            fps.wholeNumbers = true;
            // The minimum stays at the Slider default of 0 and the maximum is 3. Indices 0 to 3
            // match the four entries of fpsValues.
            fps.maxValue = 3;
            fps.gameObject.AddComponent<MenuFPSSlider>().fpsValues = new List<int> { 30, 60, 144, 240 };
            Set(video, "fpsSlider", fps);
            Toggle full = Check(v, "Viewport/Content/Full Screen Checkbox");
            full.onValueChanged.AddListener(_ => video.SetFullscreenEnabled());
            Set(video, "fullScreenToggle", full);

            MainMenuUIPanel controlsPanel = Panel("controls", "Controls Settings", "Controls Menu");
            ControlsSettings controls = controlsPanel.gameObject.AddComponent<ControlsSettings>();
            Toggle invert = Check(controlsPanel.transform, "Viewport/Content/Invert Scroll");
            // The listener passes the toggle itself, so the controls settings read its new state
            // when it changes.
            invert.onValueChanged.AddListener(_ => controls.SetInvertScroll(invert));
            Set(controls, "invertScrollToggle", invert);
        }
    }
}
