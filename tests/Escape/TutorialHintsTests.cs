// J27: the tutorial hints: every 60 s a 10% roll points the player at a breakable object within 3 units
// (reveal 1.5 s, hold 3 s, hide 2 s); inspecting the hint's point of interest ends the hinting.
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class TutorialHintsTests : EscapeTest
    {
        [Fact]
        public void AMinuteAndALuckyRollShowAHintAtANearbyBreakableUntilThePointOfInterestIsRead()
        {
            Boot();
            Scene(GameState.Type.cave);
            EngineHost.Step(); // the main logic's start clears the session
            SetField(null, "allowHinting", true, typeof(PlayerTutorialHints));
            Player(Vector3.zero);
            var crate = new GameObject("Crate", typeof(BreakableObject), typeof(BoxCollider2D));
            crate.layer = LayerMask.NameToLayer("Hitbox");
            crate.transform.position = new Vector3(2, 0, 0);
            var poi = Obj<PointOfInterest>("Point Of Interest", null, p =>
            {
                p.interactor = p.gameObject.AddComponent<Interactor>();
                p.interactor.enabled = false;
                Set(p.interactor, "interactCollider", p.gameObject.AddComponent<CircleCollider2D>());
                p.enabled = false;
            });
            GameObject visuals = null;
            PlayerTutorialHints hints = Obj<PlayerTutorialHints>("Tutorial Hints", null, h =>
            {
                h.gameObject.AddComponent<Canvas>();
                h.gameObject.AddComponent<CanvasGroup>();
                visuals = new GameObject("Visuals");
                visuals.transform.parent = h.transform;
                Set(h, "visualsRoot", visuals);
                Set(h, "particles", Obj<ParticleSystem>("Particles", h.transform));
                Set(h, "revealCurve", AnimationCurve.Linear(0, 0, 1, 1));
                Set(h, "pointOfInterest", poi);
            });
            var canvas = hints.GetComponent<Canvas>();
            var group = hints.GetComponent<CanvasGroup>();
            EngineHost.Step();
            Assert.False(visuals.activeSelf);

            // a minute (59 s, then 60 frames), its roll seeded: seed 1 rolls 0.25, seed 14 rolls 0.04
            void Minute(int seed)
            {
                Random.InitState(seed);
                EngineHost.FrameTime = 59f;
                EngineHost.Step();
                EngineHost.FrameTime = 1f / 60f;
                EngineHost.Step(60);
            }
            try
            {
                Minute(1);
                Assert.False(visuals.activeSelf);
                Assert.False(canvas.enabled);

                // the next minute, a roll under 0.1: the hint starts off a unit up-right of the crate's centre
                Minute(14);
                Assert.True(visuals.activeSelf);
                Assert.True(canvas.enabled);
                Assert.InRange(hints.transform.position.x, 2.95f, 3f);
                Assert.InRange(hints.transform.position.y, 0.95f, 1f);

                // revealed: at a quarter unit from the centre, alpha 0.9 faded by the player's distance (2 of 3 units)
                EngineHost.Step(100);
                Assert.Equal(new Vector3(2.25f, 0.25f, 0), hints.transform.position);
                Assert.Equal(0.9f * (0.3f + 0.7f * 2 / 3), group.alpha, 3);

                // after the hold and the fade it is gone
                EngineHost.Step(320);
                Assert.False(visuals.activeSelf);
                Assert.False(canvas.enabled);

                // reading the point of interest ends the hinting: a lucky minute by another crate shows nothing now
                var barrel = new GameObject("Barrel", typeof(BreakableObject), typeof(BoxCollider2D));
                barrel.layer = crate.layer;
                barrel.transform.position = new Vector3(0, 2, 0);
                poi.Inspect();
                Minute(14);
                Assert.False(visuals.activeSelf);
            }
            finally
            {
                EngineHost.FrameTime = 1f / 60f;
            }
        }
    }
}
