// Builders for the Creatures tests: the scene's game state, the player and creatures with their real components,
// as the cave scene and the creature prefabs would hold them.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BelowTheStone.Animation;
using BelowTheStone.Databases;
using BelowTheStone.EntityEffects;
using BelowTheStone.LevelSystem;
using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.Tests
{
    public abstract class CreatureTest : EngineTest
    {
        protected GameState State;
        /// <summary>
        /// Each test's own database; Register fills it, and Cave lists it after the level content's
        /// database.
        /// </summary>
        protected SODatabase Db;

        /// <summary>
        /// Resets static game state that another test may have left, then builds the cave game
        /// state and input actions the tests here rely on.
        /// </summary>
        protected CreatureTest()
        {
            Db = ScriptableObject.CreateInstance<SODatabase>();
            SODatabase.AllDatabases = new[] { Db };
            Entities.db = Db;
            // Cleared so that a level from an earlier test is not picked up; Cave makes a new one.
            LevelManager.CurrentLevel = null;
            Time.timeScale = 1;
            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.cave);

            // The object stays inactive until its type, defines and session data are set, so its
            // components see them when they wake.
            var stateObj = new GameObject("Game State");
            stateObj.SetActive(false);
            State = stateObj.AddComponent<GameState>();
            State.type = GameState.Type.cave;
            State.gameDefines = ScriptableObject.CreateInstance<GameDefines>();
            State.sessionData = ScriptableObject.CreateInstance<SessionData>();
            stateObj.SetActive(true);
            State.sessionData.Clear();

            BelowTheStoneMainLogic.BTSControlls = new BTSControlls();
            BelowTheStoneMainLogic.UIActions = BelowTheStoneMainLogic.BTSControlls.UI;
            BelowTheStoneMainLogic.PlayerActions = BelowTheStoneMainLogic.BTSControlls.Player;
            new GameObject("Item Pickup Indicator");
        }

        /// <summary>
        /// Makes a bare database element whose name and nameID are both nameId; the category field
        /// is set only when one is given.
        /// </summary>
        protected static T Asset<T>(string nameId, string category = null) where T : DatabaseElement
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = nameId;
            Set(asset, "nameID", nameId);
            if (category != null)
                Set(asset, "category", category);
            return asset;
        }

        /// <summary>A database holding the given elements (entities, items, effects), as the game's SODatabase asset.</summary>
        protected void Register(params DatabaseElement[] elements)
        {
            // Elements accumulate across calls, and Init runs after each batch so the database
            // covers all of them so far.
            foreach (var e in elements)
                Db.MasterList.Add(e);
            Db.Init();
        }

        /// <summary>The "item_drop" entity the loot drops become: an entity object with a body.</summary>
        protected void ItemDropEntity()
        {
            // The prefab is registered under Item Drop and kept inactive while its body and entity
            // component are added.
            var prefab = new GameObject("Item Drop");
            prefab.SetActive(false);
            prefab.AddComponent<Rigidbody2D>();
            prefab.AddComponent<EntityObject>();
            EngineHost.RegisterAsset("Item Drop", prefab);
            prefab.SetActive(true);
            var type = Asset<EntityType>("item_drop", "Entity");
            // Gives the entity type this prefab as its only variant.
            Set(type, "entityPrefabVariants", new System.Collections.Generic.List<GameObject> { prefab });
            Register(type);
        }

        /// <summary>A creature as its prefab holds it: body, damage receiver, creature, mover, effects, senses and a behaviour tree.</summary>
        protected static GameObject Creature(string name, Vector2 position, int health, CreatureEntityType type = null, bool asPrefab = false, bool activate = true)
        {
            // Kept inactive while its components and the creature's health and type are set;
            // activate false leaves it so, letting the caller add more first, as Player does.
            var go = new GameObject(name);
            go.SetActive(false);
            go.tag = "Enemy";
            // On the Hitbox layer with the Enemy tag; Player changes the tag afterwards.
            go.layer = LayerMask.NameToLayer("Hitbox");
            go.transform.position = position;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.AddComponent<DamageReciever>();
            var creature = go.AddComponent<CreatureObject>();
            Set(creature, "health", new Health(health));
            Set(creature, "creatureEntity", type);
            go.AddComponent<CharacterMover>();
            go.AddComponent<EffectHandler>();
            go.AddComponent<AiTargeter>();
            go.AddComponent<BehaviorTree>();
            // Only a prefab gets an EntityObject, and it is registered as an asset under the
            // creature's name.
            if (asPrefab)
            {
                go.AddComponent<EntityObject>();
                EngineHost.RegisterAsset(name, go);
            }
            go.SetActive(activate);
            return go;
        }

        /// <summary>The player as the cave scene holds it (PlayerObject sets PlayerObject.Client).</summary>
        protected static PlayerObject Player(Vector2 position, int health = 100)
        {
            // Built inactive so the AiTargeter can be removed and the player's components added
            // before any of them wake.
            var go = Creature("Player", position, health, activate: false);
            go.tag = "Player";
            Object.Destroy(go.GetComponent<AiTargeter>());
            go.AddComponent<PlayerInventoryScript>();
            go.AddComponent<ItemEquipper>();
            var anim = go.AddComponent<SpriteAnimationController>();
            anim.spriteLogic = new System.Collections.Generic.List<SpriteAnimationLogicBase>
            {
                new DeathAnimationLogic(), new StunAnimationLogic(), new WalkingAnimationLogic()
            };
            // The animation controller gets its three logic steps but is left disabled.
            anim.enabled = false;
            var player = go.AddComponent<PlayerObject>();
            player.materialVegetation = new Material((Shader)null);
            player.escapeDirectionArrow = new GameObject("Arrow").transform;
            player.escapeDirectionArrow.parent = go.transform;
            go.SetActive(true);
            return player;
        }

        /// <summary>
        /// The loot is one group holding every given item, with chance 1 and amount equal to the
        /// item count: one fang gives a group of {fang}, amount 1. With no items the loot has no
        /// groups at all.
        /// </summary>
        protected static CreatureEntityType CreatureType(string nameId, int baseHealth, params ItemType[] loot)
        {
            var type = Asset<CreatureEntityType>(nameId, "Entity");
            Set(type, "baseHealth", baseHealth);
            var group = new WeightedLoot.LootGroup { items = loot, chance = 1, amount = loot.Length };
            var weighted = new WeightedLoot();
            Set(weighted, "groups", loot.Length == 0 ? new WeightedLoot.LootGroup[0] : new[] { group });
            Set(type, "loot", weighted);
            return type;
        }

        protected static void Run(GameObject creature, BehaviorDesigner.Runtime.Tasks.Task task)
        {
            // Replaces the tree's root task with the given one, so each call swaps in a new
            // behaviour.
            creature.GetComponent<BehaviorTree>().RootTask = task;
        }

        /// <summary>The cave scene's level, generated as the game does, with a room of air x,y in -6..6 walled with dirt
        /// (plus the walls asked for), its chunks loaded around the player.</summary>
        protected Level Cave(Transform player, System.Func<int, int, bool> wall)
        {
            // The chunk size file is written into a StreamingAssets folder under DataPath, and the
            // host is pointed there.
            string streaming = System.IO.Path.Combine(DataPath, "StreamingAssets");
            System.IO.Directory.CreateDirectory(streaming);
            System.IO.File.WriteAllText(System.IO.Path.Combine(streaming, "LevelChunkSize.txt"), "8");
            EngineHost.StreamingAssetsPath = streaming;
            SODatabase.AllDatabases = new[] { LevelContent.Database, Db };
            BelowTheStone.Host.Content.Register();
            new GameObject("Pathfinding", typeof(PathfindingManager));
            new GameObject("Debug", typeof(DebugScreen));
            // A fixed seed makes each generated level the same.
            Rand.SetSeed(12345);
            Entities.db = LevelContent.Database; // the level content's entities, for generation
            LevelManager.CreateAndGenerateFreshLevel(LevelTest.Layer(), 8);
            // Restored after generation so entities the test creates come from the test's
            // database.
            Entities.db = Db;
            Level level = LevelManager.CurrentLevel;
            for (int x = -8; x <= 8; x++)
            {
                for (int y = -8; y <= 8; y++)
                {
                    var p = new BlockPosition(x, y);
                    // Anything beyond 6 on either axis is rock, as is each cell the wall predicate
                    // accepts: with x == 0 && y < 1, (0,0) and (0,-6) are dirt while (0,1) stays
                    // air; (7,3) is the outer wall.
                    bool solid = System.Math.Abs(x) > 6 || System.Math.Abs(y) > 6 || wall(x, y);
                    level.SetBlock(p, level.GetTile(p), solid ? LevelContent.Get<BlockType>("dead_dirt") : Blocks.AIR);
                }
            }
            LevelTest.CaveScene(player, 3);
            // Runs 15 frames before handing the level back, so the scene's components have run
            // their first updates.
            EngineHost.Step(15);
            return level;
        }

        /// <summary>An object made inactive, so that its components are wired before their Awake.</summary>
        protected static GameObject Inactive(string name, float x, float y)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A prefab asset registered under its name.</summary>
        protected static GameObject Prefab(string name)
        {
            var go = Inactive(name, 0, 0);
            EngineHost.RegisterAsset(name, go);
            go.SetActive(true);
            return go;
        }

        /// <summary>The live objects of that name.</summary>
        protected static List<GameObject> Live(string name) =>
            Resources.FindObjectsOfTypeAll<Transform>().Where(t => t != null && t.name == name && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToList();
    }
}
