// J18: the selected hotbar item in the player's hands (ItemEquipper, EquippedItem) and what it does.
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public partial class HeldItemTests : ItemsTest
    {
        /// <summary>A creature as its prefab holds it: body, hitbox layer, damage receiver, health.</summary>
        static CreatureObject Creature(Vector2 at, int health)
        {
            var go = new GameObject("Slime");
            // The creature is built inactive so its components wake only after the health is
            // assigned.
            go.SetActive(false);
            // The Hitbox layer and the small trigger circle match the creature prefab's hit area.
            go.layer = LayerMask.NameToLayer("Hitbox");
            go.transform.position = at;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.GetComponent<CircleCollider2D>().isTrigger = true;
            // The damage indicator is turned off, so a hit spawns nothing extra.
            Set(go.AddComponent<DamageReciever>(), "showDamageIndicator", false);
            go.AddComponent<CharacterMover>();
            go.AddComponent<BelowTheStone.EntityEffects.EffectHandler>();
            var creature = go.AddComponent<CreatureObject>();
            Set(creature, "health", new Health(health));
            go.SetActive(true);
            return creature;
        }

        static MeleItemType Sword()
        {
            var sword = Item<MeleItemType>("sword", 1);
            // A damage of 7 against the creature's 20 health leaves 13 after one swing.
            Set(sword, "damage", 7);
            GameObject prefab = Prefab("Sword", go =>
            {
                var held = go.AddComponent<EquippedItem>();
                var logic = go.AddComponent<MeleeWeaponLogic>();
                // The melee hitbox is a trigger collider on a child of the held object.
                logic.meleeHitboxCollider = new GameObject("Hitbox", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
                logic.meleeHitboxCollider.isTrigger = true;
                logic.meleeHitboxCollider.transform.parent = go.transform;
                logic.meleeSwingSounds = Sounds();
                Set(logic, "mainSpriteRenderer", go.AddComponent<SpriteRenderer>());
                var sound = new GameObject("Sound", typeof(AudioSource), typeof(SoundEffectPlayer));
                sound.transform.parent = go.transform;
            });
            // This links the item type to the prefab's EquippedItem, and the test later checks
            // that the held object's ItemTypeData is this sword.
            Set(sword, "equippedItemPrefab", prefab.GetComponent<EquippedItem>());
            return sword;
        }

        static void AimLine()
        {
            // This registers the aim line prefab, with its LineRenderer, that the player uses
            // while aiming.
            Prefab("PlayerAimLinePrefab", go => { go.AddComponent<LineRenderer>(); go.AddComponent<PlayerAimLine>(); });
        }

        [Fact]
        public void TheSelectedMeleeWeaponIsHeldAndHitsTheCreatureInFront()
        {
            MeleItemType sword = Sword();
            ItemType coal = Item("coal");
            World(GameState.Type.kingdom, sword, coal);
            AimLine();
            PlayerObject player = Player(Vector2.zero);
            var equipper = player.GetComponent<ItemEquipper>();
            // Slot 0 holds coal and is selected at start. Slot 1 holds the sword and is reached
            // with key 2.
            Inv.MainInventory.SetStack(0, Stack(coal, 3));
            Inv.MainInventory.SetStack(1, Stack(sword, 1));
            // The creature sits 1.2 to the right, on the line toward the aim point at (3, 0.3).
            CreatureObject slime = Creature(new Vector2(1.2f, 0.3f), 20);
            Aim(new Vector2(3f, 0.3f));
            EngineHost.Step();
            Assert.Null(equipper.EquippedItem); // coal has nothing to hold

            // A press and a release, each followed by a step, switch the selection to slot 1.
            HostInput.Press("<Keyboard>/2");
            EngineHost.Step();
            HostInput.Release("<Keyboard>/2");
            EngineHost.Step();
            EquippedItem held = equipper.EquippedItem;
            Assert.NotNull(held);
            Assert.Same(sword, held.ItemTypeData);
            // The held instance is parented to the player's hands, so it moves with them.
            Assert.Same(player.GetComponentInChildren<CharacterHandsController>().transform, held.transform.parent);

            EngineHost.Step(40); // the swing is ready half a second after taking the weapon
            HostInput.Press("<Mouse>/leftButton");
            EngineHost.Step();
            HostInput.Release("<Mouse>/leftButton");
            EngineHost.Step();
            Assert.Equal(13, slime.Health.value);

            // Going back to slot 0 leaves nothing held and destroys the sword instance.
            HostInput.Press("<Keyboard>/1");
            EngineHost.Step(2);
            Assert.Null(equipper.EquippedItem);
            // Unity's == reports a destroyed object as null while the C# reference stays set,
            // which is why Assert.Null is not used here.
            Assert.True(held == null);
        }
    }
}
