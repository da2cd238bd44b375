// Builders for the Items tests: the scene's game state, a content database with items and the
// "item_drop" entity, and the player's object with its real components, as the editor holds them.
using System.Collections.Generic;
using BelowTheStone.Animation;
using BelowTheStone.Databases;
using BelowTheStone.InventorySystem;
using BelowTheStone.NewDatabase;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// A base class for item tests. World builds the game state and the content database, the
    /// builders make items, prefabs and the player, and the input helpers click UI slots and aim
    /// the mouse.
    /// </summary>
    public abstract class ItemsTest : EngineTest
    {
        protected SessionData Session;
        protected GameState State;
        /// <summary>
        /// xUnit makes a new instance for each test, so this list starts empty in each one. Every
        /// World call adds the drop entity and the given content to it.
        /// </summary>
        protected readonly List<DatabaseElement> Content = new List<DatabaseElement>();

        /// <summary>
        /// Reads through Session, so it can only be used after World.
        /// </summary>
        protected PlayerInventory Inv => Session.PlayerInventory;

        /// <summary>The scene's game state (session, sound bank, defines), the controls and the database.</summary>
        protected void World(GameState.Type type = GameState.Type.kingdom, params DatabaseElement[] content)
        {
            // Clears the current state, level and pause that an earlier test may have left behind.
            GameState.current = null;
            LevelSystem.LevelManager.CurrentLevel = null;
            Game.Pause(false);
            // The mixer asset is registered before LoadAndInit runs.
            EngineHost.RegisterAsset("Mixer", ScriptableObject.CreateInstance<UnityEngine.Audio.AudioMixer>());
            Game.LoadAndInit();
            GameConfig.InitTomlTableWithDefaults();
            new GameObject("Below The Stone Main Logic", typeof(BelowTheStoneMainLogic));
            Session = ScriptableObject.CreateInstance<SessionData>();
            // The GameState object stays inactive until its type, session, sound bank and defines
            // are set.
            var go = new GameObject("Game State");
            go.SetActive(false);
            State = go.AddComponent<GameState>();
            State.type = type;
            State.sessionData = Session;
            State.soundBank = ScriptableObject.CreateInstance<SoundBank>();
            State.gameDefines = ScriptableObject.CreateInstance<GameDefines>();
            go.SetActive(true);
            // The MainCamera tag is what Camera.main finds; Aim converts through it.
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographicSize = 5f;
            new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
            EngineHost.Step(); // the main logic's Start clears the session

            // The database is built after that frame, from the item_drop entity first and then the
            // caller's content. It becomes the only database and the entity database.
            Content.Add(DropEntity());
            Content.AddRange(content);
            var db = ScriptableObject.CreateInstance<SODatabase>();
            db.Init(Content.ToArray());
            SODatabase.AllDatabases = new[] { db };
            Entities.db = db;
        }

        protected static T Element<T>(string nameID, string category) where T : DatabaseElement
        {
            // The asset name and nameID are the same string.
            var e = ScriptableObject.CreateInstance<T>();
            e.name = nameID;
            Set(e, "nameID", nameID);
            Set(e, "category", category);
            return e;
        }

        protected static T Item<T>(string nameID, int stackLimit = 99, string stats = null) where T : ItemType
        {
            var item = Element<T>(nameID, "Item");
            // The first letter is upper-cased and underscores become spaces, so nameID needs at
            // least one character: "short_sword" becomes "Short sword".
            Set(item, "displayName", char.ToUpper(nameID[0]) + nameID.Substring(1).Replace('_', ' '));
            Set(item, "description", "About " + nameID);
            Set(item, "stackLimit", stackLimit);
            // A blank 16 × 16 texture with its pivot in the middle.
            Set(item, "inventorySprite", Sprite.Create(new Texture2D(16, 16, TextureFormat.ARGB32, false), new Rect(0, 0, 16, 16), Vector2.one / 2));
            return item;
        }

        protected static ItemType Item(string nameID, int stackLimit = 99) => Item<ItemType>(nameID, stackLimit);

        protected static ClothingItem Armour(string nameID, ClothingBodyPart part, int resistance)
        {
            // Clothing always stacks to 1 and carries its body part and resistance.
            var item = Item<ClothingItem>(nameID, 1);
            Set(item, "bodyPart", part);
            Set(item, "damageResistence", resistance);
            return item;
        }

        /// <summary>Builds a prefab as the editor holds it: inactive while its parts are added, then registered.</summary>
        protected static GameObject Prefab(string name, System.Action<GameObject> build)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            build(go);
            // The prefab is registered under its name while still inactive, then activated.
            EngineHost.RegisterAsset(name, go);
            go.SetActive(true);
            return go;
        }

        protected static SoundEffectGroup Sounds()
        {
            var sounds = ScriptableObject.CreateInstance<SoundEffectGroup>();
            // One silent mono clip of 4410 samples at 44100 Hz, 0.1 s long.
            Set(sounds, "audioClips", new List<AudioClip> { AudioClip.Create("sound", 4410, 1, 44100, false) });
            return sounds;
        }

        static EntityType DropEntity()
        {
            SoundEffectGroup sounds = Sounds();
            GameObject prefab = Prefab("Item Drop", go =>
            {
                // A rigidbody and a 0.25-radius trigger circle, so the drop moves and overlaps the
                // player.
                var rb = go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>().isTrigger = true;
                go.GetComponent<CircleCollider2D>().radius = 0.25f;
                var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
                var shadow = new GameObject("Shadow").AddComponent<SpriteRenderer>();
                sprite.transform.parent = go.transform;
                shadow.transform.parent = go.transform;
                var render = go.AddComponent<ItemDropRenderScript>();
                Set(render, "mainSprite", sprite);
                Set(render, "shadowSprite", shadow);
                var drop = go.AddComponent<ItemDropEntity>();
                Set(drop, "sprRend", render);
                Set(drop, "dropSounds", sounds);
                Set(drop, "audioSource", go.AddComponent<AudioSource>());
                Set(drop, "mainSprite", sprite);
            });
            // The item_drop entity has this prefab as its single variant.
            var type = Element<EntityType>("item_drop", "Entity");
            Set(type, "entityPrefabVariants", new List<GameObject> { prefab });
            return type;
        }

        /// <summary>The player as its prefab holds it: body, inventory, creature, mover, hands and visuals.</summary>
        protected PlayerObject Player(Vector2 position)
        {
            // Each call builds a new indicator prefab and a controller named "Item Pickup
            // Indicator", the object the pickup test looks up.
            var indicatorPrefab = Prefab("Pickup Indicator", go =>
            {
                go.AddComponent<ItemPickupIndicator>();
                new GameObject("Icon", typeof(UnityEngine.UI.Image)).transform.parent = go.transform;
                new GameObject("Count", typeof(TMPro.TextMeshProUGUI)).transform.parent = go.transform;
            });
            var indicator = new GameObject("Item Pickup Indicator").AddComponent<ItemPickupIndicatorController>();
            Set(indicator, "prefab", indicatorPrefab.transform);

            var player = new GameObject("Player");
            // The player stays inactive while its components and children are added. Its health
            // starts at 100.
            player.SetActive(false);
            player.transform.position = position;
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            player.AddComponent<PlayerInventoryScript>();
            Set(player.AddComponent<DamageReciever>(), "showDamageIndicator", false);
            player.AddComponent<CharacterMover>();
            Set(player.AddComponent<CreatureObject>(), "health", new Health(100));
            player.AddComponent<ItemEquipper>();

            var visuals = new GameObject("Visuals", typeof(CharacterSpriteAnimator));
            visuals.transform.parent = player.transform;
            var anim = visuals.AddComponent<SpriteAnimationController>();
            anim.spriteLogic = new List<SpriteAnimationLogicBase> { new DeathAnimationLogic(), new StunAnimationLogic(), new WalkingAnimationLogic() };
            anim.enabled = false; // no animation sheet here: the logics only take the player's state

            var hands = new GameObject("Hands");
            hands.transform.parent = player.transform;
            var handsController = hands.AddComponent<CharacterHandsController>();
            Set(handsController, "handAnim", hands.AddComponent<Animator>());
            Set(handsController, "leftHandRenderer", hands.AddComponent<SpriteRenderer>());
            // The right-hand renderer is on an object of its own, not under the player.
            Set(handsController, "rightHandRenderer", new GameObject("Right Hand").AddComponent<SpriteRenderer>());

            var arrow = new GameObject("Escape Arrow");
            arrow.transform.parent = player.transform;
            var playerObject = player.AddComponent<PlayerObject>();
            playerObject.escapeDirectionArrow = arrow.transform;
            playerObject.materialVegetation = new Material((Shader)null);
            // Activating the player last lets its components start with every field and child in
            // place.
            player.SetActive(true);
            return playerObject;
        }

        /// <summary>Drops a stack into the world the way the game does.</summary>
        protected static ItemDropEntity Drop(Vector2 at, ItemType item, int count)
        {
            GameObject go = GameUtil.SpawnItem(at, item, count);
            // Zeroing the velocity keeps the drop where it was spawned.
            go.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            return go.GetComponent<ItemDropEntity>();
        }

        /// <summary>The master canvas with its tooltip. Its windows (journal, map, dialog, demo countdown) are not
        /// built here, so its own component stays disabled: only the tooltip controller it hands out is used.</summary>
        protected CursorTooltipController MasterCanvas()
        {
            // The canvas is built inactive. MasterUI is disabled, and the dialog child stays
            // inactive.
            var canvas = new GameObject("[ Canvas - Master ]");
            canvas.SetActive(false);
            var master = canvas.AddComponent<MasterUI>();
            master.enabled = false;
            var dialog = new GameObject("Dialog");
            dialog.SetActive(false);
            dialog.transform.parent = canvas.transform;
            Set(master, "dialog", dialog.AddComponent<DialogWindow>());
            var tip = new GameObject("Tooltip");
            tip.transform.parent = canvas.transform;
            var tooltip = tip.AddComponent<CursorTooltipController>();
            var box = new GameObject("Box", typeof(RectTransform));
            box.transform.parent = tooltip.transform;
            var title = new GameObject("Name", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            var text = new GameObject("Description", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            title.transform.parent = box.transform;
            text.transform.parent = box.transform;
            // The tooltip box is fitted to the description text. The controller shows and hides
            // the box and fills both labels.
            Set(box.AddComponent<FitRectToText>(), "text", text);
            Set(tooltip, "tooltipObject", box);
            Set(tooltip, "labelItemName", title);
            Set(tooltip, "labelItemDescription", text);
            Set(master, "tooltipController", tooltip);
            canvas.SetActive(true);
            return tooltip;
        }

        /// <summary>
        /// Distinct powers of two. UISlot converts them into the slotInventory field's enum.
        /// </summary>
        protected const int Hotbar = 1, Bag = 2, ArmourSlots = 4, Bank = 8;

        /// <summary>An inventory slot of the UI (InventoryUISlot + InventoryUISlotInteraction), bound to a slot.</summary>
        protected static InventoryUISlotInteraction UISlot(string name, int kind, InventorySlot bound = null, Transform parent = null, ClothingBodyPart? armour = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.parent = parent;
            var visuals = go.AddComponent<ItemSlotUIVisuals>();
            Set(visuals, "itemImage", go.AddComponent<UnityEngine.UI.Image>());
            Set(visuals, "stackSizeText", new GameObject("Count", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            var ui = go.AddComponent<InventoryUISlot>();
            Set(ui, "slotVisuals", visuals);
            Set(ui, "itemTransform", go.transform);
            var interaction = go.AddComponent<InventoryUISlotInteraction>();
            // Enum.ToObject turns the int kind into the field's own enum type, so callers pass
            // only the constants above.
            System.Reflection.FieldInfo f = typeof(InventoryUISlotInteraction).GetField("slotInventory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            f.SetValue(interaction, System.Enum.ToObject(f.FieldType, kind));
            // Only armour slots get the modifier that holds their body part.
            if (armour.HasValue)
                Set(go.AddComponent<ArmorUISlotModifier>(), "armorType", armour.Value);
            go.SetActive(true);
            // The bound slot is assigned after activation. An unbound slot is left for a window to
            // bind.
            if (bound != null)
                ui.CurrentSlot = bound;
            return interaction;
        }

        /// <summary>A window of the HUD: while the pointer is over it, clicks don't reach the world.</summary>
        protected static Transform Panel() => new GameObject("Window", typeof(HudInteractionArea)).transform;

        /// <summary>Hovers a UI slot and clicks it with a mouse button, as the EventSystem and Input System deliver it.</summary>
        protected static void Click(Component slot, string button = "leftButton")
        {
            // The pointer enters a frame before the press, and the press gets a frame of its own.
            // The release and exit share the last frame.
            HostInput.PointerEnter(slot.gameObject);
            EngineHost.Step();
            HostInput.Press("<Mouse>/" + button);
            EngineHost.Step();
            HostInput.Release("<Mouse>/" + button);
            HostInput.PointerExit(slot.gameObject);
            EngineHost.Step();
        }

        /// <summary>Points the mouse at a world position (the main camera sits at the origin).</summary>
        protected static void Aim(Vector2 world)
        {
            Camera cam = Camera.main;
            // Converts the world point to screen pixels through the main camera and sets it as the
            // mouse position.
            HostInput.SetValue("<Mouse>/position", (Vector2)cam.WorldToScreenPoint(world));
        }

        protected static ItemStack Stack(ItemType item, int count) => new ItemStack(item, count);
    }
}
