// Small builders for the UI, sound and animation tests: the editor-made objects and assets these jobs read.
using System;
using System.Collections.Generic;
using BelowTheStone.Animation;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Base for the UI, sound and animation tests. Every helper is static and builds GameObjects or
    /// ScriptableObject assets the way a scene or prefab would hold them. Serialized fields are
    /// written by name through Set and read back through Get, so each test drives the real
    /// components.
    /// </summary>
    public abstract class FrameworkTest : EngineTest
    {
        /// <summary>Turns the test's scene off first, as unloading it does, so its objects leave the engine's static events.</summary>
        public override void Dispose()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so the filter keeps only roots
            // that are active themselves. Switching a root off disables its whole hierarchy, which
            // sends OnDisable to every enabled component below it while the objects still exist
            // and before base.Dispose runs.
            foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
                if (t != null && t.parent == null && t.gameObject.activeSelf)
                    t.gameObject.SetActive(false);
            base.Dispose();
        }

        /// <summary>
        /// Makes a sprite with no texture, 16 wide with the given height and a zero pivot. Tests
        /// tell such sprites apart only by the name set here, for example an icon whose sprite name
        /// must read "pad east".
        /// </summary>
        protected static Sprite Spr(string name, float height = 16f)
        {
            Sprite s = Sprite.Create(null, new Rect(0, 0, 16, height), Vector2.zero);
            s.name = name;
            return s;
        }

        /// <summary>
        /// With one channel at 1000 samples a second, a sample count of seconds * 1000 makes the
        /// clip last the given seconds: 0.5 gives 500 samples and half a second. The cast
        /// truncates, so any part below a thousandth of a second is dropped.
        /// </summary>
        protected static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

        /// <summary>An object made as a prefab is: inactive while its components are wired, then activated (Awake runs).</summary>
        protected static GameObject Make(string name, Transform parent, Action<GameObject> wire, params Type[] components)
        {
            // A RectTransform takes the place of the default Transform, so it is given to the
            // constructor and skipped by the AddComponent loop below.
            var go = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // The object is inactive from the start, so no added component runs Awake or OnEnable
            // before wire has set its fields.
            go.SetActive(false);
            // Parenting happens while the object is inactive, so each component wakes already
            // inside its final hierarchy.
            if (parent != null)
                go.transform.parent = parent;
            foreach (Type t in components)
                if (t != typeof(RectTransform))
                    go.AddComponent(t);
            // wire may be null. It often creates children by calling Make again, and those nested
            // objects stay asleep while this one is inactive.
            wire?.Invoke(go);
            // Activation runs Awake and OnEnable for every component. If the parent is itself
            // inactive in the hierarchy, as inside another Make's wire, those calls wait until the
            // nearest inactive ancestor is switched on, so a whole tree built inside one wire
            // wakes together.
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Unlike Make, the object is active from construction at the scene root, so T wakes before
        /// it is moved under parent. It suits components that need no wiring, such as images and
        /// labels.
        /// </summary>
        protected static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(T));
            go.transform.parent = parent;
            return go.GetComponent<T>();
        }

        /// <summary>
        /// A TextMeshProUGUI child named Label unless told otherwise; tests later read its text or
        /// colour through the field it fills.
        /// </summary>
        protected static TextMeshProUGUI Label(Transform parent, string name = "Label") => Child<TextMeshProUGUI>(parent, name);

        /// <summary>
        /// A sound group asset whose clip list and volume are written by field name. In the sound
        /// tests the group's volume is the one the playing AudioSource ends up with, e.g. 0.6 for
        /// the click.
        /// </summary>
        protected static SoundEffectGroup Group(float volume, params AudioClip[] clips)
        {
            var g = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // The list is a new copy of the params array.
            Set(g, "audioClips", new List<AudioClip>(clips));
            Set(g, "volume", volume);
            return g;
        }

        /// <summary>A sheet with looping clips of the given frame counts at 10 frames a second, and the layout of their sprites.</summary>
        protected static (SpriteAnimationSheet, SpriteAnimationLayout) Sheet(params (string clip, int frames)[] clips)
        {
            var sheet = ScriptableObject.CreateInstance<SpriteAnimationSheet>();
            var layout = ScriptableObject.CreateInstance<SpriteAnimationLayout>();
            foreach (var (name, count) in clips)
            {
                var clip = new SpriteAnimationClip();
                var frames = new List<SpriteAnimationFrame>();
                var sprites = new SpriteClipLayout();
                // Frame i shows sprite index i of its clip's layout, and sprite i is named after
                // the clip plus i. For example, ("walk", 3) gives frames 0 to 2 over sprites
                // walk0, walk1 and walk2, lasting 0.3 s at 10 frames a second.
                for (int i = 0; i < count; i++)
                {
                    var f = new SpriteAnimationFrame();
                    f.SetSpriteIndex(i);
                    frames.Add(f);
                    sprites.AddSprite(Spr(name + i));
                }
                Set(clip, "frames", frames);
                Set(clip, "frameRate", 10f);
                // The clip and its sprite layout are stored under the same name, which is how the
                // sheet and the layout match up.
                sheet.AnimationClips.Add(name, clip);
                layout.AddSpriteClipLayout(name, sprites);
            }
            return (sheet, layout);
        }
        /// <summary>The scene's game state: its session, a sound bank whose every effect is one short clip, and the UI and effect players.</summary>
        protected static GameState State(GameState.Type type, SessionData session)
        {
            // The static instance field is cleared by reflection so that a bank cached by an
            // earlier test is not handed out instead of the one registered below.
            typeof(SoundBank).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            var bank = ScriptableObject.CreateInstance<SoundBank>();
            // GetFields lists public fields only. Each field of type SoundEffectGroup gets its own
            // group at volume 1 holding one 0.2 s clip named after the field, so a field
            // buttonClick plays a 200-sample clip named "buttonClick" and no public effect field
            // is left without a clip.
            foreach (var f in typeof(SoundBank).GetFields())
                if (f.FieldType == typeof(SoundEffectGroup))
                    f.SetValue(bank, Group(1f, Clip(f.Name, 0.2f)));
            // Registered as the "Sound Bank" asset, so a lookup by that name returns this
            // instance.
            EngineHost.RegisterAsset("Sound Bank", bank);
            // Both players are built and awake before the game state, whose fields point at them.
            GameObject ui = Make("UI Sounds", null, null, typeof(SoundEffectPlayer));
            GameObject fx = Make("Effect Sounds", null, null, typeof(SoundEffectPlayer));
            // GameState's type, session, bank and players are all set in wire, before its Awake
            // runs.
            return Make("Game State", null, go =>
            {
                var state = go.GetComponent<GameState>();
                state.type = type;
                state.sessionData = session;
                state.soundBank = bank;
                state.soundPlayerUI = ui.GetComponent<SoundEffectPlayer>();
                state.soundPlayerEffects = fx.GetComponent<SoundEffectPlayer>();
            }, typeof(GameState)).GetComponent<GameState>();
        }

        /// <summary>The HUD's objects as the game scene holds them.</summary>
        protected class Hud
        {
            public MasterUI master;
            public InventoryWindow inventory;
            public Journal journal;
            /// <summary>
            /// Plain Window components; the health bar's HealthBarUI sits on an inactive child of
            /// its window.
            /// </summary>
            public Window minimap, healthBar;
            public DialogWindow dialog;
            public ThankYouForPlaying thankYou;
            public CursorTooltipController tooltip;
            public UIInputManager input;
            public GameObject journalButton, bagButton, mapButton, background, journalIcon;
            /// <summary>
            /// Slots are held in creation order: hotbar[0] is the slot named "new Inventory Slot 9"
            /// and bag[0] is "Inventory Slot - Item 15".
            /// </summary>
            public List<InventoryUISlotInteraction> hotbar = new List<InventoryUISlotInteraction>(), bag = new List<InventoryUISlotInteraction>();
            /// <summary>
            /// Keyed "Head", "Shoulders", "Chest", "Glove", "Accessory 1" and "Accessory 2".
            /// </summary>
            public Dictionary<string, InventoryUISlotInteraction> gear = new Dictionary<string, InventoryUISlotInteraction>();
        }

        /// <summary>The game's input actions as BelowTheStoneMainLogic.Awake and PlayerObject.Awake make them.</summary>
        protected static void Controls()
        {
            // A new instance on each call replaces whatever the static fields held before. Both
            // maps come from that one instance, so enabling, disabling and reading them all touch
            // one set of actions.
            BelowTheStoneMainLogic.BTSControlls = new BTSControlls();
            BelowTheStoneMainLogic.UIActions = BelowTheStoneMainLogic.BTSControlls.UI;
            BelowTheStoneMainLogic.PlayerActions = BelowTheStoneMainLogic.BTSControlls.Player;
            // Both maps start enabled; the UI tests check that PlayerActions goes off while a
            // dialog or bag organisation has the input, and comes back on afterwards.
            BelowTheStoneMainLogic.UIActions.Enable();
            BelowTheStoneMainLogic.PlayerActions.Enable();
        }

        protected static SessionData Session()
        {
            var session = ScriptableObject.CreateInstance<SessionData>();
            // Registered so that "SessionData" lookups return this asset, then cleared so it
            // starts empty.
            EngineHost.RegisterAsset("SessionData", session);
            session.Clear();
            // Each test starts unpaused; the journal test checks Game.Paused going true and back
            // to false.
            Game.Pause(false);
            return session;
        }

        /// <summary>
        /// Builds one inventory slot with its visuals, slot and interaction on one object. The
        /// interaction's slotInventory field receives the int flags as whatever enum type that
        /// field holds, found from its current value; callers pass 1 for the hotbar, 2 for the bag
        /// and 4 for gear.
        /// </summary>
        static InventoryUISlotInteraction Slot(Transform parent, string name, int flags)
        {
            return Make(name, parent, go =>
            {
                // The item image and the stack-size label are created inside wire, so every
                // reference exists before the slot's components wake.
                Set(go.GetComponent<ItemSlotUIVisuals>(), "itemImage", Child<UnityEngine.UI.Image>(go.transform, "Item"));
                Set(go.GetComponent<ItemSlotUIVisuals>(), "stackSizeText", Label(go.transform, "Size"));
                Set(go.GetComponent<InventoryUISlot>(), "slotVisuals", go.GetComponent<ItemSlotUIVisuals>());
                Set(go.GetComponent<InventoryUISlotInteraction>(), "slotInventory", Enum.ToObject(Get(go.GetComponent<InventoryUISlotInteraction>(), "slotInventory").GetType(), flags));
            }, typeof(ItemSlotUIVisuals), typeof(InventoryUISlot), typeof(InventoryUISlotInteraction)).GetComponent<InventoryUISlotInteraction>();
        }

        /// <summary>
        /// Any Window subtype gets a fresh CanvasGroup in its canvasGroup field before the caller's
        /// wire runs; the fades checked in the tests move that group's alpha.
        /// </summary>
        static T Win<T>(Transform parent, string name, Action<GameObject> wire = null) where T : Window
        {
            return Make(name, parent, go =>
            {
                Set(go.GetComponent<T>(), "canvasGroup", go.AddComponent<CanvasGroup>());
                wire?.Invoke(go);
            }, typeof(T)).GetComponent<T>();
        }

        /// <summary>Builds the HUD canvas (hotbar, bag, gear slots, journal, map, dialog, demo timer, tooltip) and the UI input manager.</summary>
        protected static Hud BuildHud(GameObject promptPrefab = null)
        {
            var hud = new Hud();
            // The UI input manager comes first, with a Container holding Left Side and Right Side.
            // The gamepad test finds prompts under Container/Right Side, and promptPrefab stays
            // null where no prompts are needed.
            Make("UI Input Manager", null, go =>
            {
                var container = new GameObject("Container").transform;
                container.parent = go.transform;
                new GameObject("Left Side").transform.parent = container;
                new GameObject("Right Side").transform.parent = container;
                go.GetComponent<UIInputManager>().actionPanelPrefab = promptPrefab;
            }, typeof(UIInputManager));
            // Read from the static Current once Make has activated the manager.
            hud.input = UIInputManager.Current;

            // The root holds a Canvas and MasterUI, and everything else is built inside its wire.
            // While the root is inactive no child wakes, and every reference is in place when the
            // root activates last.
            GameObject root = Make("Master UI", null, go =>
            {
                var m = go.GetComponent<MasterUI>();
                Transform t = go.transform;
                Set(m, "canvasGroup", go.AddComponent<CanvasGroup>());
                hud.background = Child<BackgroundUI>(t, "Background").gameObject;
                Set(m, "backgroundUI", hud.background.GetComponent<BackgroundUI>());

                // Hotbar: 10 slots under Hotbar/Slots/slots.
                Transform hotbarT = Make("Hotbar", t, h => Set(h.GetComponent<PlayerHotbarUI>(), "animator", h.AddComponent<Animator>()), typeof(PlayerHotbarUI)).transform;
                var slotsT = new GameObject("Slots").transform;
                slotsT.parent = hotbarT;
                // ChildObjectList is added after the ten slots, so by the time it wakes they are
                // all its children.
                GameObject slots = Make("slots", slotsT, g =>
                {
                    for (int i = 0; i < 10; i++)
                        hud.hotbar.Add(Slot(g.transform, "new Inventory Slot " + (i + 9) % 10, 1));
                    g.AddComponent<ChildObjectList>();
                });
                Set(hotbarT.GetComponent<PlayerHotbarUI>(), "childList", slots.GetComponent<ChildObjectList>());
                Set(m, "hotbar", hotbarT.GetComponent<PlayerHotbarUI>());
                // hotbar[0] becomes firstHotbarSlot; the gamepad test expects bag organisation to
                // start with it selected.
                Set(m, "firstHotbarSlot", hud.hotbar[0]);

                // The bag window with its 18 slots (3 wide) and the gear slots beside it.
                hud.inventory = Win<InventoryWindow>(t, "Player Inventory", w =>
                {
                    // buttonBack and labelGold are public fields and are set directly.
                    w.GetComponent<InventoryWindow>().buttonBack = Child<UnityEngine.UI.Button>(w.transform, "Back");
                    w.GetComponent<InventoryWindow>().labelGold = Label(w.transform, "Gold");
                });
                var bagT = new GameObject("Slots - Inventory").transform;
                bagT.parent = hud.inventory.transform;
                // Eighteen bag slots named 15 to 32 fill bag[0] to bag[17] in order; the gamepad
                // test's path moves 3 places for each row down.
                for (int i = 0; i < 18; i++)
                    hud.bag.Add(Slot(bagT, "Inventory Slot - Item " + (15 + i), 2));
                var armorT = new GameObject("Slots - Equipment - Armor").transform;
                armorT.parent = hud.inventory.transform;
                // Each armour slot is stored under its part name.
                foreach (string part in new[] { "Head", "Shoulders", "Chest", "Glove" })
                    hud.gear[part] = Slot(armorT, "Inventory Slot - Armor - " + part, 4);
                var accT = new GameObject("Slots - Equipment - Accessory").transform;
                accT.parent = hud.inventory.transform;
                foreach (string n in new[] { "1", "2" })
                    hud.gear["Accessory " + n] = Slot(accT, "Inventory Slot - Accessory " + n, 4);
                // ArmorUI is added to a window that has already been activated, but the root is
                // still inactive. Its Awake therefore still waits for the root and sees both
                // containers and the label.
                var armor = hud.inventory.gameObject.AddComponent<ArmorUI>();
                armor.bodyArmorSlotContainer = armorT;
                armor.accessorySlotsContainer = accT;
                armor.armorTotalStatLable = Label(hud.inventory.transform, "Armor");
                Set(m, "inventory", hud.inventory);

                // The journal: one mission category with its tab, its statistics labels.
                hud.journal = Win<Journal>(t, "Journal", j =>
                {
                    // The one category has Left and Right canvas groups and fills the
                    // categoryBestiary field below.
                    var cat = Make("Missions", j.transform, c =>
                    {
                        Set(c.GetComponent<JournalCategory>(), "leftCanvasGroup", Child<CanvasGroup>(c.transform, "Left"));
                        Set(c.GetComponent<JournalCategory>(), "rightCanvasGroup", Child<CanvasGroup>(c.transform, "Right"));
                    }, typeof(JournalCategory)).GetComponent<JournalCategory>();
                    Make("Tab", j.transform, tab =>
                    {
                        Set(tab.GetComponent<JournalTab>(), "image", Child<UnityEngine.UI.Image>(tab.transform, "Image"));
                        // A straight 0-to-1 curve for the tab's animation.
                        Set(tab.GetComponent<JournalTab>(), "animationCurve", AnimationCurve.Linear(0, 0, 1, 1));
                    }, typeof(JournalTab));
                    // Held as object so that, should JournalStatistics be a struct, every Set
                    // writes into the same boxed copy that is then stored in the journal.
                    object stats = new JournalStatistics();
                    // Each label is named after the statistics field it fills.
                    foreach (string f in new[] { "totalCaveEmbarks", "missionsCompletedNumber", "successfulCaveRunsNumber", "deathsCountNumber" })
                        Set(stats, f, Label(j.transform, f));
                    Set(j.GetComponent<Journal>(), "journalStatisticsVisuals", stats);
                    Set(j.GetComponent<Journal>(), "categoryBestiary", cat);
                    // The journal button is a child of the Master UI root, not of the journal, but
                    // it is made here so the journal can hold it. MasterUI gets the same button as
                    // buttonJournal.
                    hud.journalButton = Child<HudButton>(t, "Journal Button").gameObject;
                    // The notification is a separate root object named "New".
                    Set(hud.journalButton.GetComponent<HudButton>(), "notification", new GameObject("New"));
                    Set(j.GetComponent<Journal>(), "journalButton", hud.journalButton.GetComponent<HudButton>());
                });
                Set(m, "journal", hud.journal);
                Set(m, "buttonJournal", hud.journalButton.GetComponent<HudButton>());
                // The bag and map buttons are plain HudButton children; the tests check whether
                // they are active as windows open and close.
                hud.bagButton = Child<HudButton>(t, "Bag Button").gameObject;
                Set(m, "buttonInventory", hud.bagButton.GetComponent<HudButton>());
                hud.mapButton = Child<HudButton>(t, "Map Button").gameObject;
                Set(m, "buttonMinimap", hud.mapButton.GetComponent<HudButton>());
                // The health bar's window (its hearts read the player, who is not here: that part stays off).
                hud.healthBar = Win<Window>(t, "Health Bar");
                var bar = new GameObject("Hearts");
                // Switched off before HealthBarUI is added, so not even its Awake runs; MasterUI
                // still gets the component.
                bar.SetActive(false);
                bar.transform.parent = hud.healthBar.transform;
                // window points at the Health Bar window, whose Shown state the dialog test
                // checks.
                Set(bar.AddComponent<HealthBarUI>(), "window", hud.healthBar);
                Set(m, "healthBar", bar.GetComponent<HealthBarUI>());
                hud.minimap = Win<Window>(t, "Minimap");
                Set(m, "minimap", hud.minimap);
                hud.dialog = Win<DialogWindow>(t, "Dialog", d =>
                {
                    Set(d.GetComponent<DialogWindow>(), "labelSpeaker", Label(d.transform, "Speaker"));
                    Set(d.GetComponent<DialogWindow>(), "labelText", Label(d.transform, "Text"));
                    // The continue arrow is a bare RectTransform child.
                    Set(d.GetComponent<DialogWindow>(), "continueArrow", Child<RectTransform>(d.transform, "Continue"));
                });
                Set(m, "dialog", hud.dialog);
                hud.thankYou = Win<ThankYouForPlaying>(t, "Thank You", w =>
                {
                    // The Demo Timer hangs off the Master UI root rather than the window, so the
                    // countdown label stays active while the Thank You window is hidden, which is
                    // how the cave test reads it.
                    var timer = new GameObject("Demo Timer").transform;
                    timer.parent = t;
                    w.GetComponent<ThankYouForPlaying>().demoCountdown = Label(timer, "Countdown");
                });
                Set(m, "thankYouForPlaying", hud.thankYou);
                hud.tooltip = Make("Tooltip Controller", t, c =>
                {
                    // The tooltip object carries a RectTransform and FitRectToText; its two labels
                    // are made under it but stored on the controller.
                    GameObject obj = Make("Tooltip", c.transform, o =>
                    {
                        Set(c.GetComponent<CursorTooltipController>(), "labelItemName", Label(o.transform, "Name"));
                        Set(c.GetComponent<CursorTooltipController>(), "labelItemDescription", Label(o.transform, "Description"));
                        // FitRectToText reads back the controller's description label, so both
                        // fields share one label; the two Set calls above must run first.
                        Set(o.GetComponent<FitRectToText>(), "text", Get(c.GetComponent<CursorTooltipController>(), "labelItemDescription"));
                    }, typeof(RectTransform), typeof(FitRectToText));
                    // tooltipObject can only be set once the inner Make has returned the object.
                    Set(c.GetComponent<CursorTooltipController>(), "tooltipObject", obj);
                }, typeof(CursorTooltipController)).GetComponent<CursorTooltipController>();
                Set(m, "tooltipController", hud.tooltip);
                // The journal icon is kept in the HUD record; the other icons are plain root
                // objects that are not kept.
                hud.journalIcon = new GameObject("Journal Icon");
                Set(m, "journalButtonIcon", hud.journalIcon);
                Set(m, "bagButtonIcon", new GameObject("Bag Icon"));
                Set(m, "mapButtonIcon", new GameObject("Map Icon"));
                Set(m, "inventoryOrganizationButtonIcon", new GameObject("Organize Icon"));
                // Empty here; the gamepad test replaces it with its Back action.
                Set(m, "inventoryOrganizationUIInputActions", new List<UIInputAction>());
            }, typeof(Canvas), typeof(MasterUI));
            hud.master = root.GetComponent<MasterUI>();
            return hud;
        }
    }
}
