// J20 Damage and health: a creature's melee hit through the player's armour, the cooldown, knockback and the health bar.
using BelowTheStone.InventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class DamageTests : CreatureTest
    {
        [Fact]
        public void CreatureMeleeHitsThePlayerThroughArmourOnceInItsCooldownAndTheHealthBarShowsIt()
        {
            var player = Player(new Vector2(0, 0));
            var receiver = player.GetComponent<DamageReciever>();
            // This 0.5 s damage duration is the cooldown that holds the rat's repeated attacks to
            // one hit in the first stage.
            receiver.damageDuration = 0.5f;
            var armour = Game.SessionData.PlayerInventory.ArmorInventory;
            // Two armour pieces of 4 each give the defence of 8 used in the damage sum below.
            var helmet = Set(Asset<ClothingItem>("helmet", "Item"), "damageResistence", 4);
            var chest = Set(Asset<ClothingItem>("chest", "Item"), "damageResistence", 4);
            armour.SetStack(0, new ItemStack(helmet, 1));
            armour.SetStack(2, new ItemStack(chest, 1));
            armour.GetAccessorySlot(0).SetStack(new ItemStack(Asset<ItemType>("lucky_charm", "Item"), 1));

            var bar = HealthBar();

            // 0.8 to the player's right; the knockback check below expects the player pushed to
            // negative x, away from it.
            var rat = Creature("Rat", new Vector2(0.8f, 0), 20);
            // Targeting is updated by hand so the rat has the player as its target before the
            // attack task first runs.
            rat.GetComponent<AiTargeter>().UpdateTargeting();
            Run(rat, Set(new MeleeAttack(), "damage", (BehaviorDesigner.Runtime.SharedInt)20));

            EngineHost.Step(10);

            // defence 8 takes ceil(8/2 + 0.1) = 5 off each hit; the 0.5 s cooldown lets one hit in
            Assert.Equal(85, player.Health.value);
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0, "knocked back away from the rat");
            // The label is a child of the bar, so GetComponentInChildren finds it; it reads
            // current over maximum health.
            Assert.Equal("85/100", bar.GetComponentInChildren<TextMeshProUGUI>().text);
            // Fill is health over maximum, 85/100 = 0.85, checked to 3 decimals; a barImage that
            // is not an Image gives -1 and fails.
            Assert.Equal(0.85f, Get(bar.GetComponent<HealthBarUI>(), "barImage") is Image img ? img.fillAmount : -1, 3);

            // knocked out of reach; once back in reach after the cooldown, the next hit lands
            EngineHost.Step(30);
            Assert.Equal(85, player.Health.value);
            // Velocity is zeroed first so the knockback does not carry the player away again after
            // the move.
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            player.transform.position = rat.transform.position - new Vector3(0.8f, 0, 0);
            EngineHost.Step(1);
            // The second hit takes another 20 − 5 = 15, from 85 to 70.
            Assert.Equal(70, player.Health.value);
        }

        /// <summary>
        /// A heart icon prefab with a Fill image child, registered under Heart while inactive, and
        /// a bar whose private references are wired before it wakes; only the label is parented to
        /// the bar.
        /// </summary>
        private static GameObject HealthBar()
        {
            var heart = new GameObject("Heart", typeof(RectTransform));
            heart.SetActive(false);
            new GameObject("Fill", typeof(RectTransform), typeof(Image)).transform.parent = heart.transform;
            EngineHost.RegisterAsset("Heart", heart);
            heart.SetActive(true);

            var go = new GameObject("Health Bar", typeof(RectTransform));
            go.SetActive(false);
            var window = go.AddComponent<Window>();
            var bar = go.AddComponent<HealthBarUI>();
            Set(bar, "window", window);
            Set(bar, "barImage", new GameObject("Bar", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            var label = new GameObject("Label", typeof(RectTransform), typeof(TextMeshProUGUI));
            label.transform.parent = go.transform;
            Set(bar, "healthNumberLabel", label.GetComponent<TextMeshProUGUI>());
            Set(bar, "heartsContainer", (RectTransform)new GameObject("Hearts", typeof(RectTransform)).transform);
            Set(bar, "decorLeft", (RectTransform)new GameObject("L", typeof(RectTransform)).transform);
            Set(bar, "decorRight", (RectTransform)new GameObject("R", typeof(RectTransform)).transform);
            Set(bar, "heartIconPrefab", heart);
            go.SetActive(true);
            return go;
        }
    }
}
