/*
 * Drives the water system end to end. A creature standing on a water tile must sink its body,
 * leave ripples that advance through their frames and fade, and rise again on dry ground, where no
 * ripples are left. The scene needs a main camera, a WaterManager whose materials are set while it
 * is inactive, and a WaterAnimSets object with two ripple textures. The ripple pools are read from
 * private static fields by reflection. The game state is set to cave for the test and set back to
 * empty in finally, even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class WaterTests : LevelTest
    {
        // a creature as its prefab is built: root, body kept at its height by TopDownConstraint, the water-look renderer
        private static TopDownConstraint Creature(Vector2 at)
        {
            // The root carries the position; the test later moves this root, not the body.
            var root = new GameObject("Creature");
            root.transform.position = at;
            var body = Child(root, "Body", typeof(TopDownConstraint));
            // Starts at height 0, so any change is caused by the water logic.
            body.GetComponent<TopDownConstraint>().topDownHeight = 0;
            Child(body, "Look", typeof(SpriteRenderer), typeof(WaterObject));
            return body.GetComponent<TopDownConstraint>();
        }

        [Fact]
        public void CreatureInWater_Sinks_AndLeavesRipplesThatPlayTheirFramesAndFade_NoneOnDryGround()
        {
            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.cave);
            try
            {
                Level level = Generate(Layer(), 8, 12345);
                // Every tile of the 64 × 64 square from -32 to 31; First throws if the seeded
                // level has no water tile or no dry tile in it.
                var tiles = Enumerable.Range(-32, 64).SelectMany(x => Enumerable.Range(-32, 64).Select(y => new BlockPosition(x, y))).ToList();
                BlockPosition wet = tiles.First(p => level.GetTile(p).WaterTile != null);
                BlockPosition dry = tiles.First(p => level.GetTile(p).WaterTile == null);
                // Tagged MainCamera so that Camera.main, which looks objects up by that tag, finds
                // it.
                new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
                var managerObject = new GameObject("Water");
                managerObject.SetActive(false);
                var manager = managerObject.AddComponent<WaterManager>();
                manager.m_material = new Material(Shader.Find("Water"));
                manager.m_materialBlit = new Material(Shader.Find("Blit"));
                managerObject.SetActive(true);
                var sets = new GameObject("Ripples", typeof(WaterAnimSets)).GetComponent<WaterAnimSets>();
                sets.m_textureRipple1 = new Texture2D(64, 64, TextureFormat.ARGB32, false);
                sets.m_textureRipple2 = new Texture2D(64, 64, TextureFormat.ARGB32, false);
                TopDownConstraint swimmer = Creature(wet.BlockCenterPosition);
                TopDownConstraint walker = Creature(dry.BlockCenterPosition);

                // 120 steps, so several ripples have been spawned and aged.
                EngineHost.Step(120);

                Assert.Equal(-0.2f, swimmer.topDownHeight);
                // The body ends 0.2 below the root's block centre, checked to four decimals.
                Assert.Equal(wet.BlockCenterPosition.y - 0.2f, swimmer.transform.position.y, 4);
                Assert.Equal(0f, walker.topDownHeight);
                var all = (Dictionary<int, WaterAnimSet>)Get(null, "s_setsAnim", typeof(WaterManager));
                // Both ripple sets are looked up in the manager's static dictionary by the IDs
                // that WaterAnimSets keeps in static fields.
                var ripples = new[] { all[(int)Get(null, "s_ripple1_ID", typeof(WaterAnimSets))], all[(int)Get(null, "s_ripple2_ID", typeof(WaterAnimSets))] };
                // Ripples are expected 0.3 below the creature's block centre.
                Vector3 at = (Vector3)wet.BlockCenterPosition + new Vector3(0, -0.3f, 0);
                foreach (WaterAnimSet set in ripples)
                {
                    // standing still: a ripple each 0.2 s, alternating the two sets; each lives its 10 frames
                    Assert.InRange(set.m_count, 2, 4);
                    for (int j = 0; j < set.m_count; j++)
                    {
                        Assert.True(Vector3.Distance(at, set.m_objs[j].m_position) < 0.001f);
                        Assert.InRange(set.m_objs[j].m_frame, 0, 9);
                        Assert.InRange(set.m_instData[j].w, set.m_alphaEnd, set.m_alphaStart);
                        // m13 is the y translation of the instance matrix, so the rendered ripple
                        // sits at the same height as its logical position.
                        Assert.Equal(at.y, set.m_instMatrix[j].m13, 3);
                    }
                    // older ripples are further on and fainter
                    var byAge = Enumerable.Range(0, set.m_count).OrderByDescending(j => set.m_objs[j].m_timeTotal).ToList();
                    // The oldest ripple, with the largest m_timeTotal, must be on a later frame
                    // and more transparent than the youngest.
                    Assert.True(set.m_objs[byAge[0]].m_frame > set.m_objs[byAge.Last()].m_frame);
                    Assert.True(set.m_instData[byAge[0]].w < set.m_instData[byAge.Last()].w);
                }
                // the shore wave values reach the water shader under their own names
                Assert.Equal(manager.m_shoreStart, Shader.GetGlobalFloat("_ShoreStart"));
                Assert.Equal(manager.m_shoreEnd, Shader.GetGlobalFloat("_ShoreEnd"));
                Assert.Equal(manager.m_shoreEdge, Shader.GetGlobalFloat("_ShoreEdge"));

                // out of the water: it rises, and the ripples play out and go
                swimmer.transform.parent.position = dry.BlockCenterPosition;
                // 90 steps are enough for every live ripple to finish its frames and leave the
                // pool.
                EngineHost.Step(90);
                Assert.Equal(0f, swimmer.topDownHeight);
                Assert.All(ripples, set => Assert.Equal(0, set.m_count));
            }
            finally
            {
                BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.empty);
            }
        }
    }
}
