// J34: the first commit's TestAttacker script: Space puts a crossbow from the item database into the player's bag.
using BelowTheStone.Databases;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// The test runs the TestAttacker component against a minimal player in the cave scene.
    /// </summary>
    public class TestAttackerTests : EscapeTest
    {
        [Fact]
        public void SpaceAddsOneCrossbowToThePlayersMainInventory()
        {
            Boot(Item("crossbow", "Crossbow"));
            Scene(GameState.Type.cave);
            EngineHost.Step(); // the main logic's start clears the session
            // The player is built with its inventory script, creature and player object disabled,
            // plus the direction arrow it is given.
            var go = new GameObject("Player");
            go.SetActive(false);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<PlayerInventoryScript>().enabled = false;
            go.AddComponent<DamageReciever>();
            go.AddComponent<CreatureObject>().enabled = false;
            PlayerObject player = go.AddComponent<PlayerObject>();
            player.enabled = false;
            player.escapeDirectionArrow = new GameObject("Arrow").transform;
            go.SetActive(true);
            // The TestAttacker is created on its own object and listens for input from the next
            // step on.
            new GameObject("Test Attacker", typeof(TestAttacker));
            EngineHost.Step();

            HostInput.Press("<Keyboard>/space");
            // Space is held for five steps, yet only one crossbow may arrive.
            EngineHost.Step(5);
            HostInput.Release("<Keyboard>/space");
            EngineHost.Step();
            ItemType crossbow = ItemDB.GetItem("crossbow");
            Assert.True(player.PlayerInventory.MainInventory.HasItem(crossbow));
            // Slot 0 holds a stack of exactly 1 and slot 1 is empty, so holding the key over
            // several steps adds a single crossbow.
            Assert.Equal(1, player.PlayerInventory.MainInventory.GetStack(0).StackSize);
            Assert.True(player.PlayerInventory.MainInventory.GetSlot(1).IsEmpty);
        }
    }
}
