using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class PathfindingTests : LevelTest
    {
        [Fact]
        public void FindPath_GoesAroundWalls_AndSaysWhenThereIsNoPath()
        {
            Level level = Generate(Layer(), 8, 12345);
            // a room x,y in -6..6 around (-16,-16) with a wall at x = 0 open from y = 1, and a one-tile pocket at (-5,-5);
            // open ground 32 tiles up and right of it (where grid coordinates taken for world ones would look)
            BlockType dirt = LevelContent.Get<BlockType>("dead_dirt");
            for (int x = -8; x <= 8; x++)
            {
                for (int y = -8; y <= 8; y++)
                {
                    bool solid = System.Math.Abs(x) > 6 || System.Math.Abs(y) > 6 || (x == 0 && y < 1)
                        || (x >= -6 && x <= -4 && y >= -6 && y <= -4 && !(x == -5 && y == -5));
                    var p = new BlockPosition(x - 16, y - 16);
                    level.SetBlock(p, level.GetTile(p), solid ? dirt : BelowTheStone.Databases.Blocks.AIR);
                    p = new BlockPosition(x + 16, y + 16);
                    level.SetBlock(p, level.GetTile(p), BelowTheStone.Databases.Blocks.AIR);
                }
            }
            CaveScene(new GameObject("Player") { transform = { position = new Vector3(-16, -16) } }.transform, 3);
            EngineHost.Step(20);
            var path = new AiPath();
            Vector3 c = new Vector3(-16, -16);

            Assert.Equal(PathfindingManager.Result.success, PathfindingManager.FindPath(c + new Vector3(-2.5f, -2.5f), c + new Vector3(2.5f, -2.5f), ref path));
            Assert.True(path.NodesCount > 2);
            Vector2 previous = Vector2.zero, node = Vector2.zero;
            bool overTheWall = false;
            for (int i = 0; i < path.NodesCount; i++)
            {
                path.GetNodePosition(i, ref node);
                Assert.True(level.IsTileWalkable(Mathf.FloorToInt(node.x), Mathf.FloorToInt(node.y)));
                if (i > 0 && Mathf.Abs(node.x - previous.x) == 1 && Mathf.Abs(node.y - previous.y) == 1)
                {
                    // a diagonal step only where both sides are open
                    Assert.True(level.IsTileWalkable(Mathf.FloorToInt(node.x), Mathf.FloorToInt(previous.y)));
                    Assert.True(level.IsTileWalkable(Mathf.FloorToInt(previous.x), Mathf.FloorToInt(node.y)));
                }
                overTheWall |= node.y >= c.y + 1;
                previous = node;
            }
            Assert.True(overTheWall);
            Assert.Equal((Vector2)(c + new Vector3(2.5f, -2.5f)), node);

            // in plain sight: one node, the target
            Assert.Equal(PathfindingManager.Result.success, PathfindingManager.FindPath(c + new Vector3(-2.5f, -2.5f), c + new Vector3(-2.5f, 3.5f), ref path));
            Assert.Equal(1, path.NodesCount);
            // a wall as target
            Assert.Equal(PathfindingManager.Result.noPath, PathfindingManager.FindPath(c + new Vector3(-2.5f, -2.5f), c + new Vector3(0.5f, -2.5f), ref path));
            // out of the pocket: nothing to walk on
            Assert.Equal(PathfindingManager.Result.noPath, PathfindingManager.FindPath(c + new Vector3(-4.5f, -4.5f), c + new Vector3(2.5f, -2.5f), ref path));
            // into the pocket: the search gives up first
            Assert.Equal(PathfindingManager.Result.targetNotInRange, PathfindingManager.FindPath(c + new Vector3(2.5f, -2.5f), c + new Vector3(-4.5f, -4.5f), ref path));
        }
    }
}
