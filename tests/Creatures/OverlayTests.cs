// J20 Damage and health: the HUD's hurt overlay flashes when the player is hit, the low-health overlay fades in once health
// falls to 30 % and out when it rises above.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class OverlayTests : CreatureTest
    {
        [Fact]
        public void HurtFlashesTheHurtOverlayAndLowHealthFadesInTheLowHealthOverlay()
        {
            var player = Player(new Vector2(0, 0), 100);
            var hits = player.GetComponent<DamageReciever>();
            hits.OnHitEvent.AddListener(player.OnHurt); // the player prefab's hit event

            var hud = new GameObject("Master UI");
            hud.SetActive(false);
            hud.AddComponent<MasterUI>().enabled = false;
            var hurt = new GameObject("Hurt Overlay", typeof(CanvasGroup));
            var part = new GameObject("Part", typeof(Image)).GetComponent<Image>();
            var overlay = hurt.AddComponent<HurtOverlay>();
            Set(overlay, "parts", new[] { part });
            Set(overlay, "curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 1), new Keyframe(1, 0)));
            Set(overlay, "canvasGroup", hurt.GetComponent<CanvasGroup>());
            Set(hud.GetComponent<MasterUI>(), "hurtOverlay", overlay);
            hud.SetActive(true);
            var low = new GameObject("Low Health Overlay", typeof(CanvasGroup));
            low.SetActive(false);
            low.GetComponent<CanvasGroup>().alpha = 0; // hidden in the HUD prefab
            Set(low.AddComponent<LowHealthOverlay>(), "canvasGroup", low.GetComponent<CanvasGroup>());
            low.SetActive(true);
            EngineHost.Step(2);
            Assert.False(part.enabled);

            // a hit shows the overlay, its alpha follows the curve, then it hides after 1/5 s
            hits.DealDamage(20f);
            EngineHost.Step(3);
            Assert.True(part.enabled);
            Assert.InRange(hurt.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
            EngineHost.Step(12);
            Assert.False(part.enabled);
            Assert.Equal(0, hurt.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0, low.GetComponent<CanvasGroup>().alpha); // 80 % is not low

            // a later hit flashes again from the curve's start
            hits.DealDamage(50f);
            EngineHost.Step(1);
            Assert.True(part.enabled);
            Assert.InRange(hurt.GetComponent<CanvasGroup>().alpha, 0f, 0.3f);

            // 30 % health fades the low-health overlay in to 0.25 within half a second, healing fades it out
            EngineHost.Step(60);
            Assert.Equal(0.25f, low.GetComponent<CanvasGroup>().alpha, 3);
            player.Health.AddHealth(10);
            EngineHost.Step(60);
            Assert.Equal(0f, low.GetComponent<CanvasGroup>().alpha, 3);
        }
    }
}
