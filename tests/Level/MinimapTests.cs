using BelowTheStone.LevelSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class MinimapTests : LevelTest
    {
        [Fact]
        public void Minimap_FogOfWar_StartsAroundTheSpawn_AndTheRockRadarAndThePlayerReveal()
        {
            Generate(Layer(), 8, 12345);
            var player = new GameObject("Player").transform;
            player.position = new Vector3(0.5f, 0.5f, 0);
            var map = new GameObject("Minimap");
            map.SetActive(false);
            var minimap = map.AddComponent<LevelMinimap>();
            Set(minimap, "mapImage", Child(map, "Map", typeof(RawImage)).GetComponent<RawImage>());
            Set(minimap, "playerTransform", player);
            Set(minimap, "positionLabelX", Child(map, "X", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(minimap, "positionLabelY", Child(map, "Y", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            map.SetActive(true);
            EngineHost.Step(2);

            // what the minimap draws as known ground rather than fog: the block in the fog of war's circles
            var fog = (SpatialCircleCollection)Get(minimap, "fogOfWar");
            bool Revealed(int x, int y) => fog.IsPointInsideCircle(new BlockPosition(x, y));

            // the start: the spawn area (radius 24) is known, the rest is fog
            Assert.True(Revealed(20, 0));
            Assert.True(Revealed(-5, 12));
            Assert.False(Revealed(-22, -22));

            // a rock radar finds a cavern: a circle of radius 8 around it is revealed; the same spot again adds nothing
            Assert.True(LevelMinimap.Current.TryAddFogOfWarCircle(new Vector2(-20f, -20f), 8));
            Assert.True(Revealed(-22, -22));
            Assert.True(Revealed(-14, -20));
            Assert.False(Revealed(-24, -12));
            Assert.False(LevelMinimap.Current.TryAddFogOfWarCircle(new Vector2(-20f, -20f), 8));

            // found just past the level's edge (the radar looks one step beyond the air it found): no throw, the edge shows
            Assert.True(LevelMinimap.Current.TryAddFogOfWarCircle(new Vector2(33f, 28f), 8));
            Assert.True(Revealed(31, 31));

            // the player walks into the fog: its surroundings (radius 7) are revealed, once
            Assert.False(Revealed(23, 17));
            player.position = new Vector3(20.5f, 20.5f, 0);
            EngineHost.Step();
            Assert.True(Revealed(23, 17));
            Assert.False(Revealed(10, 30));
            int circles = fog.AllCircles.Count;
            EngineHost.Step();
            Assert.Equal(circles, fog.AllCircles.Count);
            Assert.Equal("20", ((TextMeshProUGUI)Get(minimap, "positionLabelX")).text);
        }
    }
}
