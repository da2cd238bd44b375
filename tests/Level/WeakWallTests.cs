/*
 * Puts a weak-wall ore on the first solid tile right of the spawn, with a logic prefab holding a
 * quake sound and a falling-rock prefab, and hits that tile twice. It then checks the order of
 * events: the camera shake starts, no rocks have fallen yet, then after a wait the rock around the
 * tile has opened up and rocks lie on air tiles, and finally the shake stops and the wall's logic
 * object is gone. The level, the ore and the camera shake are set up before CaveScene, so the
 * logic object exists once the scene has run.
 */
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class WeakWallTests : LevelTest
    {
        [Fact]
        public void HittingAWeakWall_ShakesTheCave_CracksTheRockAround_DropsRocks_ThenTheWallLogicGoes()
        {
            Level level = Generate(Layer(), 8, 12345);
            int x = 0;
            while (level.GetTile(new BlockPosition(x, 0)).BlockState.IsAir)
            {
                x++;
            }
            var target = new BlockPosition(x, 0);
            // the weak-wall ore as the editor makes it: its logic prefab with the quake sound and the falling rock
            GameObject rock = Prefab("FallingRock", null);
            GameObject logic = Prefab("WeakWall", go =>
            {
                var quake = ScriptableObject.CreateInstance<SoundEffectGroup>();
                // An 8-second mono clip at 44100 Hz for the quake sound.
                Set(quake, "audioClips", new List<AudioClip> { AudioClip.Create("quake", 44100 * 8, 1, 44100, false) });
                Set(go.GetComponent<WeakWall>(), "earthQuakeSound", quake);
                Set(go.GetComponent<WeakWall>(), "fallingRockPrefab", rock);
                Child(go, "Sounds", typeof(SoundEffectPlayer));
            }, typeof(SpecialOreLogic), typeof(WeakWall));
            var weak = ScriptableObject.CreateInstance<OreType>();
            Set(weak, "specialLogicPrefab", logic);
            Set(weak, "wallSprite", LevelContent.Sprites(1)[0]);
            level.GetTile(target).BlockState.SetOre(weak);
            var shakeObject = new GameObject("Camera");
            shakeObject.SetActive(false);
            // The camera object is inactive while its shake curve, a straight line from -1 to 1,
            // is set, so the component starts with it.
            Set(shakeObject.AddComponent<CameraShake>(), "shakeNoise", AnimationCurve.Linear(0, -1, 1, 1));
            shakeObject.SetActive(true);
            var shake = shakeObject.GetComponent<CameraShake>();
            EngineHost.RegisterAsset("Sound Bank", ScriptableObject.CreateInstance<SoundBank>());
            CaveScene(new GameObject("Player").transform, 2);
            EngineHost.Step(10);
            // FindObjectsOfTypeAll also returns inactive objects and prefab assets, so only
            // objects active in the scene are counted.
            List<WeakWall> Walls() => Resources.FindObjectsOfTypeAll<WeakWall>().Where(w => w.gameObject.activeInHierarchy).ToList();
            WeakWall wall = Walls().Single();
            Assert.Equal(target.Position, wall.GetComponent<SpecialOreLogic>().BlockPosition.Position);
            // Counts air tiles in the 11 × 11 square with offsets -5..5 around (x, 0).
            int Air() => Enumerable.Range(-5, 11).SelectMany(dx => Enumerable.Range(-5, 11).Select(dy => new BlockPosition(x + dx, dy))).Count(p => level.GetBlockState(p).IsAir);
            int airBefore = Air();
            // Spawned rocks are found by name prefix, because instantiated copies get a suffix
            // added to the prefab name.
            List<GameObject> Rocks() => Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.name.StartsWith("FallingRock")).ToList();

            // the pickaxe's hit
            level.CrackBlock(target, 1f);
            // The second hit must not start a second collapse; the check below confirms only one
            // wall exists.
            level.CrackBlock(target, 1f);
            // Shortly after the hits the shake is on but no rock has fallen yet.
            EngineHost.Step(15);
            Assert.True(shake.enabled);
            Assert.Empty(Rocks());
            // 360 more steps, in which the collapse opens tiles and drops rocks.
            EngineHost.Step(60 * 6);

            Assert.True(Air() > airBefore + 10);
            List<GameObject> rocks = Rocks();
            Assert.True(rocks.Count > 10);
            // Every rock lies within 5 units of the block centre (x + 0.5, 0.5), the same area
            // that Air counts.
            Assert.All(rocks, r => Assert.True(Mathf.Abs(r.transform.position.x - x - 0.5f) <= 5 && Mathf.Abs(r.transform.position.y - 0.5f) <= 5));
            Assert.All(rocks, r => Assert.True(level.GetBlockState(new BlockPosition((Vector2)r.transform.position)).IsAir));
            // one collapse only: the second hit found the logic detached
            Assert.Single(Walls());
            // 180 further steps, after which the shake has ended and the logic object is no longer
            // active.
            EngineHost.Step(60 * 3);
            Assert.False(shake.enabled);
            Assert.Empty(Walls());
        }
    }
}
