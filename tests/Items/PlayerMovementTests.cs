// The player walks with the held Move key (PlayerObject -> CharacterMover -> Rigidbody2D) and a wall stops it.
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class PlayerMovementTests : ItemsTest
    {
        [Fact]
        public void HeldMoveKeyWalksThePlayerUntilAWallStopsIt()
        {
            World();
            PlayerObject player = Player(Vector2.zero);
            var wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
            wall.size = new Vector2(1f, 4f);
            wall.transform.position = new Vector3(3f, 0f, 0f); // its left face at x = 2.5

            HostInput.Press("<Keyboard>/d");
            EngineHost.Step(30);
            float early = player.transform.position.x;
            Assert.True(early > 0.5f, "walking right: " + early);
            Assert.Equal(0f, player.transform.position.y, 3);

            EngineHost.Step(90);
            float x = player.transform.position.x;
            Assert.InRange(x, 2.2f, 2.26f); // the body (half width 0.25) rests against the wall
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0.01f);

            HostInput.Release("<Keyboard>/d");
            HostInput.Press("<Keyboard>/a");
            EngineHost.Step(20);
            Assert.True(player.transform.position.x < x - 0.3f, "walks back away from the wall");
        }
    }
}
