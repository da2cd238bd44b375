// J19 Creatures and AI: the CharacterMover walks a path from PathfindingManager around a wall; the wander task roams the cave.
using BelowTheStone.Ai;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class AiMovementTests : CreatureTest
    {
        [Fact]
        public void TheMoverWalksAroundAWallByItsPathAndTheWanderTaskRoamsTheOpenCave()
        {
            var player = Player(new Vector2(0.5f, 4.5f));
            Level level = Cave(player.transform, (x, y) => x == 0 && y < 1);
            var rat = Creature("Rat", new Vector2(-2.5f, -2.5f), 20);
            var mover = rat.GetComponent<CharacterMover>();
            var target = new Vector2(2.5f, -2.5f);
            EngineHost.Step(2);

            // straight on, the wall stops it; by the path it goes over the wall's end and arrives
            mover.MoveToLocation(target, false);
            EngineHost.Step(120);
            Assert.True(rat.transform.position.x < 0, "walked through the wall");
            mover.MoveToLocation(target, true);
            float highest = -10;
            for (int i = 0; i < 300 && !mover.ReachedTarget; i++)
            {
                EngineHost.Step();
                highest = Mathf.Max(highest, rat.transform.position.y);
            }
            Assert.True(mover.ReachedTarget);
            Assert.True(Vector2.Distance(rat.transform.position, target) < 1.1f);
            Assert.True(highest > 0.5f, "went round the wall's end");

            // wandering: it moves off, slower, and never into rock
            Run(rat, Set(new CharacterWanderRandom(), "moveSpeed", (BehaviorDesigner.Runtime.SharedFloat)2f));
            Vector2 start = rat.transform.position;
            float farthest = 0;
            for (int i = 0; i < 300; i++)
            {
                EngineHost.Step();
                Vector2 at = rat.transform.position;
                farthest = Mathf.Max(farthest, Vector2.Distance(start, at));
                Assert.True(level.IsTileWalkable(Mathf.FloorToInt(at.x), Mathf.FloorToInt(at.y)), "in rock at " + at);
            }
            Assert.Equal(2f, mover.MoveSpeed);
            Assert.True(farthest > 1f, "wandered " + farthest);
        }
    }
}
