// Builders for the escape and tutorial tests: a small cave level, the player with a body the physics
// moves, and the escape pod's scene objects (summon button, area, sequence, pod, descent end screen),
// wired as the cave scene holds them. The game's start, HUD and sound bank come from the Social rig.
using System.Collections.Generic;
using BelowTheStone.Animation;
using BelowTheStone.Databases;
using BelowTheStone.LevelSystem;
using BelowTheStone.Missions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// The helpers are shared by the escape and tutorial tests; each builds its objects and wires
    /// their fields by name.
    /// </summary>
    public abstract class EscapeTest : SocialTest
    {
        /// <summary>The level content's blocks (the block lookups keep the first database they see), then the game's start.</summary>
        protected void BootWithBlocks(params BelowTheStone.NewDatabase.DatabaseElement[] content)
        {
            // The discards only run these static getters, in this order, before Boot loads the
            // test content.
            _ = LevelContent.Database;
            _ = Blocks.AIR;
            _ = FloorTiles.AIR;
            Boot(content);
        }

        /// <summary>An empty (air) level of chunks x chunks centred on the origin, as the cave scene has it.</summary>
        protected static Level AirLevel(int chunks)
        {
            // A PathfindingManager object is created before the level is set.
            new GameObject("Pathfinding", typeof(PathfindingManager));
            // The level's first chunk is -chunks / 2 on both axes. For example, 8 chunks start at
            // chunk (-4, -4) and span -4 to 3.
            LevelManager.CurrentLevel = new Level(chunks, new ChunkPosition(-chunks / 2, -chunks / 2));
            return LevelManager.CurrentLevel;
        }

        /// <summary>The player as its prefab holds it: a body the physics moves, its collider, the "Player" tag, mover, creature, empty hands.</summary>
        protected PlayerObject Walker(Vector3 position)
        {
            var go = new GameObject("Player");
            // The player stays inactive until every component and field is in place, so its
            // startup sees the finished object.
            go.SetActive(false);
            go.tag = "Player";
            go.transform.position = position;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            go.AddComponent<DamageReciever>();
            go.AddComponent<CharacterMover>();
            Set(go.AddComponent<CreatureObject>(), "health", new Health(100));
            // The ItemEquipper is added but disabled, leaving the player with empty hands.
            go.AddComponent<ItemEquipper>().enabled = false;
            var anim = go.AddComponent<SpriteAnimationController>();
            anim.spriteLogic = new List<SpriteAnimationLogicBase> { new DeathAnimationLogic(), new StunAnimationLogic(), new WalkingAnimationLogic() };
            anim.enabled = false; // no animation sheet here: the logics only take the player's state
            PlayerObject p = go.AddComponent<PlayerObject>();
            p.materialVegetation = new Material((Shader)null);
            // The arrow is a child of the player, so it moves with it.
            p.escapeDirectionArrow = new GameObject("Arrow").transform;
            p.escapeDirectionArrow.parent = go.transform;
            go.SetActive(true);
            return p;
        }

        /// <summary>
        /// The clip has 4410 mono samples at 44100 Hz, a 0.1 s clip.
        /// </summary>
        protected static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        /// <summary>
        /// Escape holds the built escape objects so the tests can reach each one.
        /// </summary>
        protected class Escape
        {
            public SummonEscapePodButton Button;
            public EscapePodArea Area;
            public EscapeSequence Sequence;
            public EscapePod Pod;
            public DescentEndScreen EndScreen;
            public MusicController Music;
            public QuestTracker Tracker;
        }

        /// <summary>The cave scene's escape objects, as the scene holds them (area hidden until the pod is summoned).</summary>
        protected Escape EscapeScene(Hud hud)
        {
            var e = new Escape();
            // The CameraController is added to the main camera; the escape test asserts it is
            // disabled once the pod leaves.
            Camera.main.gameObject.AddComponent<CameraController>();
            Obj<UI_ShortTextPresenter>("Short Text", hud.Root.transform, s =>
            {
                s.gameObject.AddComponent<TextMeshProUGUI>();
                Set(s, "animationCurve", AnimationCurve.Linear(0, 0, 1, 1));
            });
            // The music has one cave song and one battle song; the escape test checks that the
            // battle song becomes the current clip.
            e.Music = Obj<MusicController>("Music", null, m =>
            {
                m.gameObject.AddComponent<AudioSource>();
                m.songList = new List<AudioClip> { Clip("cave song") };
                m.battleSongList = new List<AudioClip> { Clip("battle song") };
            });
            // A maxEntitiesAtOnce of 0 is set on the creature spawner the escape sequence is
            // given.
            var spawner = Obj<CreatureEntitySpawner>("Escape Spawner", null, s => Set(s, "maxEntitiesAtOnce", 0));
            DrillTimerUI drill = Obj<DrillTimerUI>("Drill Timer", hud.Root.transform, d =>
            {
                Set(d, "rectTransform", d.gameObject.AddComponent<RectTransform>());
                Set(d, "drill", Obj<RectTransform>("Drill", d.transform));
                Set(d, "labelTimer", Text("Time", d.transform));
            });

            // the pod: its body sits in the scene; the pod sprite and its collider appear when it lands
            e.Pod = Obj<EscapePod>("Escape Pod", null, p =>
            {
                // The pod's body is static, so physics never moves it.
                p.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                p.pod = new GameObject("Pod").transform;
                p.pod.parent = p.transform;
                p.podCollider = new GameObject("Pod Collider", typeof(BoxCollider2D)).transform;
                p.podCollider.parent = p.pod;
                // The pod's collider starts hidden; the test expects the player to be able to jump
                // in only after OnPodLanded.
                p.podCollider.gameObject.SetActive(false);
                p.playerPodAnchor = new GameObject("Anchor").transform;
                p.playerPodAnchor.parent = p.pod;
                p.animator = p.gameObject.AddComponent<Animator>();
                p.drillSpriteRendererTop = Obj<SpriteRenderer>("Drill Top", p.pod);
                p.escapeEarthquakeSource = p.gameObject.AddComponent<AudioSource>();
                p.escapeText = Obj<TextMeshPro>("Escape Text", p.transform);
                // The linear curve from 0 to 0 is flat at zero everywhere.
                p.jumpCurve = AnimationCurve.Linear(0, 0, 1, 0);
                p.baseTexture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                // The pod has two levels, each with its own 8 by 8 texture.
                p.podLevels = new[] { new EscapePod.PodLevel { texture = new Texture2D(8, 8, TextureFormat.ARGB32, false) }, new EscapePod.PodLevel { texture = new Texture2D(8, 8, TextureFormat.ARGB32, false) } };
                // All four pod sounds share one clip.
                p.soundArrive = p.soundLeave = p.soundPodLands = p.soundEngineBooster = Clip("pod");
                // The end screen is built here and also stored in e.EndScreen for the tests.
                p.endScreen = e.EndScreen = EndScreen(hud.Root.transform);
            });

            // The area object stays inactive, so the area is hidden until the pod is summoned. Its
            // components are added while it is inactive.
            var areaObject = new GameObject("Escape Pod Area");
            areaObject.SetActive(false);
            // The sequence and the area refer to each other, so the sequence's link to the area is
            // set only after both exist.
            e.Sequence = Obj<EscapeSequence>("Escape Sequence", null, s =>
            {
                Set(s, "escapePodObject", e.Pod.gameObject);
                Set(s, "musicController", e.Music);
                Set(s, "creatureSpawner", spawner);
            });
            var tiles = new GameObject("Tiles").transform;
            tiles.parent = areaObject.transform;
            Obj<SpriteRenderer>("Tile", tiles);
            areaObject.AddComponent<BoxCollider2D>().isTrigger = true;
            // The area is a 3 by 3 trigger box; the player counts as inside once placed at its
            // centre.
            areaObject.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
            e.Area = areaObject.AddComponent<EscapePodArea>();
            Set(e.Area, "textTransform", new GameObject("Text").transform);
            Set(e.Area, "labelProgress", Obj<TextMeshPro>("Progress", areaObject.transform));
            Set(e.Area, "labelText", Obj<TextMeshPro>("Label", areaObject.transform));
            Set(e.Area, "spriteSquare", new[] { Obj<SpriteRenderer>("Square", areaObject.transform) });
            Set(e.Area, "audioSource", areaObject.AddComponent<AudioSource>());
            Set(e.Area, "soundTick", Clip("tick"));
            Set(e.Area, "escapePod", e.Pod);
            Set(e.Area, "drillTimer", drill);
            Set(e.Area, "escapeSequence", e.Sequence);
            Set(e.Sequence, "escapePodArea", e.Area);

            e.Tracker = Tracker(hud.Root.transform);
            e.Button = Obj<SummonEscapePodButton>("Summon Escape Pod", hud.Root.transform, b =>
            {
                b.escapePodObject = e.Pod.gameObject;
                b.escapePodArea = e.Area;
                b.clickSound = Clip("click");
                b.buttonAppearCurve = AnimationCurve.Linear(0, 0, 1, 1);
            });
            // The button starts hidden; the escape test expects it to appear only once a mission
            // quota is reached.
            e.Button.gameObject.SetActive(false);
            // The quest tracker is given the summon button.
            Set(e.Tracker, "escapePodSummonButton", e.Button);
            return e;
        }

        /// <summary>The descent end screen: three mission lines, three challenge rewards, the gold counter and the return button.</summary>
        protected static DescentEndScreen EndScreen(Transform hud)
        {
            DescentEndScreen screen = Obj<DescentEndScreen>("Descent End Screen", hud, d =>
            {
                var missions = new MissionCompletedItem[3];
                for (int i = 0; i < 3; i++)
                {
                    missions[i] = Obj<MissionCompletedItem>("Mission " + i, d.transform, m =>
                    {
                        Set(m, "labelMissionName", Text("Name", m.transform));
                        Set(m, "imageCrossout", Img("Crossout", m.transform));
                        Set(m, "labelGold", Text("Gold", m.transform));
                        Set(m, "goldRewardPanel", Obj<RectTransform>("Gold Panel", m.transform));
                        Set(m, "canvasGroup", m.gameObject.AddComponent<CanvasGroup>());
                    });
                }
                var rewards = new DescentRewardItem[3];
                for (int i = 0; i < 3; i++)
                {
                    rewards[i] = Obj<DescentRewardItem>("Reward " + i, d.transform, r =>
                    {
                        Set(r, "background", Img("Background", r.transform));
                        Set(r, "icon", Img("Icon", r.transform));
                        Set(r, "crossoutImage", Img("Crossout", r.transform));
                        Set(r, "canvasGroup", r.gameObject.AddComponent<CanvasGroup>());
                        Set(r, "animator", r.gameObject.AddComponent<Animator>());
                    });
                }
                Set(d, "missionItems", missions);
                Set(d, "rewardItems", rewards);
                Set(d, "goldVisualizerLable", Text("Gold", d.transform));
                Set(d, "animator", d.gameObject.AddComponent<Animator>());
                Set(d, "buttonReturn", Obj<RectTransform>("Return", d.transform));
                Set(d, "challengeRewardsLabel", Obj<RectTransform>("Challenge Rewards", d.transform));
                Set(d, "rewardsPanel", Obj<RectTransform>("Rewards", d.transform));
                ((Component)Get(d, "buttonReturn")).gameObject.SetActive(false);
                ((Component)Get(d, "challengeRewardsLabel")).gameObject.SetActive(false);
            });
            // The whole end screen starts hidden; the escape test expects OnEscapePodLeft to show
            // it.
            screen.gameObject.SetActive(false);
            return screen;
        }
    }
}
