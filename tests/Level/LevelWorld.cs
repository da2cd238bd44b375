// Builders for the level tests: the level content (blocks, floors, biome, ores, entities) as the editor
// would make it, and the scene objects cave generation leans on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BelowTheStone.LevelSystem;
using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Builds the shared level content once and makes editor-style assets for tests: fields are set
    /// by reflection, empty serialized collections are filled, and then Awake and OnEnable are
    /// called by hand.
    /// </summary>
    public static class LevelContent
    {
        // The game's database lookups (Blocks, FloorTiles, Ores, ...) keep what they find in static
        // constructors, once per run, so the content database is made once and outlives each test's engine.
        private static SODatabase db;
        /// <summary>
        /// Holds every element Build creates, in creation order, and is what Get searches; nothing
        /// ever removes an element, so content looked up once stays valid across tests.
        /// </summary>
        private static readonly List<DatabaseElement> all = new List<DatabaseElement>();

        /// <summary>
        /// Returns the first element of type T with that NameID; when none matches, Find yields
        /// null and the cast passes it through.
        /// </summary>
        public static T Get<T>(string nameID) where T : DatabaseElement => (T)all.Find(e => e is T && e.NameID == nameID);

        /// <summary>
        /// Build runs only on the first access, but AllDatabases is reassigned on every access, so
        /// each new test puts this one database back in place.
        /// </summary>
        public static SODatabase Database
        {
            get
            {
                if (db == null)
                {
                    Build();
                }
                SODatabase.AllDatabases = new[] { db };
                return db;
            }
        }

        private static void Build()
        {
            var list = new List<DatabaseElement>();
            // Asset has already run Awake and OnEnable before name, category and nameID are
            // assigned here, so those hooks see the element without its id.
            T Add<T>(string category, string nameID, params (string field, object value)[] fields) where T : DatabaseElement, new()
            {
                T e = Asset<T>(fields);
                e.name = nameID;
                Field(e, "category", category);
                Field(e, "nameID", nameID);
                list.Add(e);
                all.Add(e);
                return e;
            }

            Sprite floorSprite = Sprite.Create(new Texture2D(16, 16, TextureFormat.ARGB32, false), new Rect(0, 0, 16, 16), Vector2.zero);
            var oreTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
            // Fills all 16 pixels of the 4 × 4 texture, with i % 4 as the column and i / 4 as the
            // row; i = 6 sets pixel (2, 1).
            for (int i = 0; i < 16; i++)
            {
                oreTexture.SetPixel(i % 4, i / 4, new Color(1f, 0.5f, 0f));
            }
            Sprite oreSprite = Sprite.Create(oreTexture, new Rect(0, 0, 4, 4), Vector2.zero);
            // Every floor type shares one sprite, and the three walled blocks share one wall
            // array; air gets no wall sprites.
            var floor = new (string, object)[] { ("mainFloorSprite", floorSprite) };
            var dirtFloor = Add<FloorTileType>("FloorTile", "dirt", floor);
            Add<FloorTileType>("FloorTile", "air", floor);
            Add<FloorTileType>("FloorTile", "kingdom_brick", floor);
            Add<FloorTileType>("FloorTile", "stone", floor);
            var wall = Sprites(47);
            var deadDirt = Add<BlockType>("Block", "dead_dirt", ("floorTile", dirtFloor), ("hardness", 20), ("wallSprites", wall));
            Add<BlockType>("Block", "air", ("floorTile", dirtFloor));
            Add<BlockType>("Block", "dungeon_brick", ("floorTile", dirtFloor), ("wallSprites", wall));
            Add<BlockType>("Block", "bedrock", ("floorTile", dirtFloor), ("canMine", false), ("wallSprites", wall));
            Add<BiomeType>("Biome", "dead_dirt", ("mainBlock", deadDirt), ("DebugColor", new Color(0f, 0f, 1f)));
            // Every ore, weak_wall_modifier included, gets the same orange sprite; the entity
            // types below get no fields beyond category and nameID.
            foreach (string ore in new[] { "coal_ore", "tin_ore", "copper_ore", "iron_ore", "fossil_ore", "amethyst_ore", "lead_ore", "weak_wall_modifier" })
            {
                Add<OreType>("Ore", ore, ("wallSprite", oreSprite));
            }
            foreach (string ent in new[] { "dungeon_torch", "loot_chest", "loot_chest_dungeon_epic", "wooden_crate", "cave_troll", "item_drop" })
            {
                Add<EntityType>("Entity", ent);
            }
            // The database is made through Asset but kept out of list and all, then initialised
            // with the elements built above.
            db = Asset<SODatabase>();
            db.Init(list.ToArray());
        }

        /// <summary>
        /// Makes n blank 16 × 16 sprites named by their index ("0", "1", ...), so a sprite taken
        /// from the array can be identified by its name.
        /// </summary>
        public static Sprite[] Sprites(int n)
        {
            var sprites = new Sprite[n];
            for (int i = 0; i < n; i++)
            {
                sprites[i] = Sprite.Create(new Texture2D(16, 16, TextureFormat.ARGB32, false), new Rect(0, 0, 16, 16), Vector2.zero);
                sprites[i].name = i.ToString();
            }
            return sprites;
        }

        /// <summary>An asset as the engine loads it: made, serialized fields filled (empty lists where the editor
        /// left none), then Awake and OnEnable. Made with new, so it outlives the engine resets between tests.</summary>
        public static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject, new()
        {
            var a = new T();
            foreach (var (f, v) in fields)
            {
                Field(a, f, v);
            }
            // Runs after the given fields are set, so only the fields the caller left null get
            // filled.
            FillEmpty(a);
            Call(a, "Awake");
            Call(a, "OnEnable");
            return a;
        }

        /// <summary>Runs OnEnable again after a test set serialized fields, as loading the filled asset would.</summary>
        public static T Loaded<T>(T asset) where T : ScriptableObject
        {
            FillEmpty(asset);
            Call(asset, "OnEnable");
            return asset;
        }

        /// <summary>
        /// Walks declared fields from the concrete type up to, but not including, ScriptableObject,
        /// so each field appears once; for a type that is not a ScriptableObject the walk goes on
        /// up to object.
        /// </summary>
        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        /// <summary>
        /// Sets the first field with that name, searching from the most derived type, so a derived
        /// field hides a base field of the same name; an unknown name throws MissingFieldException.
        /// </summary>
        public static void Field(object o, string name, object value)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.Name == name)
                {
                    f.SetValue(o, value);
                    return;
                }
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        private static void FillEmpty(object o)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                // Skips fields that already hold a value, as well as fields that are neither
                // public nor marked SerializeField; value-type fields are never null, so they are
                // always left alone.
                if (f.GetValue(o) != null || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                {
                    continue;
                }
                // Strings become "", arrays become zero-length arrays of their element type, and
                // concrete lists become new empty instances, so a null List<OreSpawnData> becomes
                // an empty list; any other null reference stays null.
                if (f.FieldType == typeof(string))
                {
                    f.SetValue(o, "");
                }
                else if (f.FieldType.IsArray)
                {
                    f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    f.SetValue(o, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        /// <summary>
        /// Invokes the first parameterless method of that name found from the most derived type
        /// upward, so only one override runs; if no type declares it, nothing happens.
        /// </summary>
        private static void Call(object o, string method)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(o, null);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Base class for level tests: each instance points StreamingAssets at a folder under DataPath,
    /// registers the shared content database, and adds the Pathfinding and Debug objects.
    /// </summary>
    public abstract class LevelTest : EngineTest
    {
        protected readonly string StreamingAssets;

        protected LevelTest()
        {
            StreamingAssets = Path.Combine(DataPath, "StreamingAssets");
            Directory.CreateDirectory(StreamingAssets);
            EngineHost.StreamingAssetsPath = StreamingAssets;
            // The property is read only for its side effects: the first read builds the database,
            // and every read registers it in AllDatabases before Content.Register runs.
            _ = LevelContent.Database;
            BelowTheStone.Host.Content.Register();
            new GameObject("Pathfinding", typeof(PathfindingManager));
            new GameObject("Debug", typeof(DebugScreen));
        }

        /// <summary>A cave layer asset with the one biome and the given main ores.</summary>
        protected internal static CaveLayer Layer(params OreType[] ores)
        {
            var layer = ScriptableObject.CreateInstance<CaveLayer>();
            Set(layer, "biomes", new List<BiomeGenerationInfo> { new BiomeGenerationInfo { biome = LevelContent.Get<BiomeType>("dead_dirt"), offset = 0, width = 1, scale = 1 } });
            var spawns = new List<OreSpawnData>();
            foreach (OreType ore in ores)
            {
                spawns.Add(new OreSpawnData(ore, 0f, 2f, 1f));
            }
            Set(layer, "mainOreSpawnData", spawns);
            // Goes through Loaded because CreateInstance ran OnEnable before biomes and
            // mainOreSpawnData were set.
            return LevelContent.Loaded(layer);
        }

        /// <summary>Generates a level as the built game does: its size in chunks read from StreamingAssets.</summary>
        protected Level Generate(CaveLayer layer, int chunks, uint seed)
        {
            // Rewritten before every generation, so each call's chunk count replaces the last one;
            // 8 gives a 64-block-wide level and 16 gives 128.
            File.WriteAllText(Path.Combine(StreamingAssets, "LevelChunkSize.txt"), chunks.ToString());
            // Seeding just before generation makes the level depend only on the layer, size and
            // seed, which the generation tests' snapshot comparison needs.
            Rand.SetSeed(seed);
            LevelManager.CreateAndGenerateFreshLevel(layer, 16);
            return LevelManager.CurrentLevel;
        }

        /// <summary>A prefab as the editor saves it: built inactive so no Awake runs before its fields are set.</summary>
        protected static GameObject Prefab(string name, Action<GameObject> build, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            build?.Invoke(go);
            // Registers the prefab by name; the chunk test fetches "DefaultWaterTile" through
            // Resources.Load by the name handed to RegisterAsset.
            EngineHost.RegisterAsset(name, go);
            go.SetActive(true);
            return go;
        }

        protected static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            // Parented before its components are added, so inside Prefab's build step the child is
            // created under an inactive parent and its Awake waits too.
            go.transform.parent = parent.transform;
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>The cave scene's level objects: LevelManager, the chunk and block prefabs, the floor-edge and
        /// water sprite lists, a ChunkManager following the player.</summary>
        protected internal static ChunkManager CaveScene(Transform player, int loadDistance)
        {
            new GameObject("LevelManager", typeof(LevelManager));
            // Both lists hold 47 named sprites; the chunk test indexes the water list with the id
            // from TileRuler, or with 9 when a tile has no water.
            EngineHost.RegisterAsset("DefaultFloorEdgeTile", LevelContent.Loaded(Set(ScriptableObject.CreateInstance<SpriteList>(), "sprites", LevelContent.Sprites(47))));
            EngineHost.RegisterAsset("DefaultWaterTile", LevelContent.Loaded(Set(ScriptableObject.CreateInstance<SpriteList>(), "sprites", LevelContent.Sprites(47))));
            GameObject sparkle = Prefab("Sparkle", null);
            GameObject block = Prefab("Block", go =>
            {
                var wall = Child(go, "Wall", typeof(SpriteRenderer));
                var floor = Child(go, "Floor", typeof(SpriteRenderer), typeof(FloorTileVisuals));
                var water = Child(floor, "Water", typeof(SpriteRenderer));
                var collider = Child(go, "Collider", typeof(BoxCollider2D), typeof(BlockObjectCollider));
                // A half-block offset makes the default unit box cover the cell whose corner is
                // the block's position, which is where the chunk test expects block objects to
                // sit.
                collider.GetComponent<BoxCollider2D>().offset = new Vector2(0.5f, 0.5f);
                collider.layer = LayerMask.NameToLayer("Level");
                Set(floor.GetComponent<FloorTileVisuals>(), "waterSpriteRenderer", water.GetComponent<SpriteRenderer>());
                var b = go.AddComponent<BlockObject>();
                Set(b, "sprRendWall", wall.GetComponent<SpriteRenderer>());
                Set(b, "sprRendFloor", floor.GetComponent<SpriteRenderer>());
                Set(b, "floorTileVisuals", floor.GetComponent<FloorTileVisuals>());
                Set(b, "oreSparklePrefab", sparkle);
                Set(b, "breakParticlesPrefab", sparkle);
                Set(b, "physicsParticlePrefab", sparkle);
            });
            GameObject chunk = Prefab("Chunk", go => Set(go.GetComponent<ChunkObject>(), "blockPrefab", block), typeof(CompositeCollider2D), typeof(ChunkObject));
            var managerObject = new GameObject("Chunks");
            // Kept inactive until the prefab, preallocation size, load distance and player are
            // set, so ChunkManager's Awake and OnEnable already see them.
            managerObject.SetActive(false);
            var manager = managerObject.AddComponent<ChunkManager>();
            Set(manager, "chunkPrefab", chunk);
            Set(manager, "chunkPreallocationSize", 4);
            Set(manager, "chunkLoadDistance", loadDistance);
            Set(manager, "playerTransform", player);
            managerObject.SetActive(true);
            return manager;
        }
    }
}
