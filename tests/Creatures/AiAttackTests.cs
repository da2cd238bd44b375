// J19 Creatures and AI: the targeting, charge, leap and mining tasks of a creature's behaviour tree in the cave.
using BehaviorDesigner.Runtime;
using BelowTheStone.Ai;
using BelowTheStone.Animation;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class AiAttackTests : CreatureTest
    {
        static void Place(Component c, float x, float y)
        {
            c.transform.position = new Vector2(x, y);
            c.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        static int StepUntilHurt(PlayerObject player, int frames)
        {
            int health = player.Health.value;
            for (int i = 0; i < frames && player.Health.value == health; i++)
                EngineHost.Step();
            return health - player.Health.value;
        }

        [Fact]
        public void ACreatureTargetsThePlayerInSightChargesAndLeapsAtHimAndMinesRock()
        {
            var player = Player(new Vector2(-2.5f, -2.5f));
            Level level = Cave(player.transform, (x, y) => x == 0 && y < 1);
            var type = Set(CreatureType("cave_rat", 20), "baseDamage", 7);
            var rat = Creature("Rat", new Vector2(2.5f, -2.5f), 20, type);
            var targeter = rat.GetComponent<AiTargeter>();
            var body = new GameObject("Character Root", typeof(CharacterSpriteAnimator));
            body.transform.parent = rat.transform;
            Set(rat.AddComponent<TopDownConstraint>(), "visualRootTransform", body.transform);

            // the player behind the wall is not seen; in the open he becomes the target
            Run(rat, new UpdateTargeter());
            EngineHost.Step(2);
            Assert.Null(targeter.CurrentTarget);
            Place(player, 2.5f, 3.5f);
            EngineHost.Step(2);
            Assert.Same(player.gameObject, targeter.CurrentTarget);

            // the charge runs at him and hits once it is close
            Run(rat, new ChargeInDirection());
            Assert.Equal(7, StepUntilHurt(player, 60));
            Assert.True(Vector2.Distance(rat.transform.position, player.transform.position) < 1.5f);

            // a leap across open ground lands on him and hurts; a leap at a wall falls short and stays put
            var leap = new LeapToTarget
            {
                layerMaskWall = LayerMask.GetMask("Level"),
                leapCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
                targetObject = player.gameObject
            };
            Place(rat.transform, -2.5f, 3.5f);
            Place(player, 2.5f, 3.5f);
            Run(rat, leap);
            Assert.Equal(7, StepUntilHurt(player, 40));
            Assert.True(Vector2.Distance(rat.transform.position, player.transform.position) < 0.8f);
            Place(rat.transform, 2.5f, -2.5f);
            Place(player, -2.5f, -2.5f);
            Run(rat, leap);
            Assert.Equal(0, StepUntilHurt(player, 40));
            Assert.Equal(new Vector3(2.5f, -2.5f), rat.transform.position);
            var height = rat.GetComponent<TopDownConstraint>();
            height.topDownHeight = 1;
            EngineHost.Step(60);
            Assert.True(height.IsTouchingGround); // the failed leap lets it fall again

            // mining the wall beside it cracks the block until it breaks
            var block = new BlockPosition(0, -3);
            Run(rat, Set(new MineBlock(), "minePosition", (SharedVector2)new Vector2(0.5f, -2.5f)));
            EngineHost.Step();
            Assert.NotNull(level.FindCrack(block));
            EngineHost.Step(30);
            Assert.True(level.GetTile(block).BlockState.IsAir);
            Assert.True(level.IsTileWalkable(0, -3));
        }
    }
}
