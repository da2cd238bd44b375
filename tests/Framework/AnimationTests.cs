// J30: sprite animation controller and its logics, the frame animators, camera follow and shake.
using System.Collections.Generic;
using BelowTheStone.Animation;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Builds objects with their components, wires them, steps the engine frame by frame, and
    /// checks what the renderers, transforms and camera show afterwards.
    /// </summary>
    public class AnimationTests : FrameworkTest
    {
        [Fact]
        public void CharacterPicksClipByLogicAndOrientationAndAdvancesFrames()
        {
            // Clips are idle with 3 sprites, walk with 4, walk_up with 4 and death with 3; the
            // assertions rely on each sprite being named by its clip plus its index, such as
            // idle0.
            var (sheet, layout) = Sheet(("idle", 3), ("walk", 4), ("walk_up", 4), ("death", 3));
            var walking = new WalkingAnimationLogic { RelevantAnimations = new List<string> { "walk", "walk_up" } };
            var death = new DeathAnimationLogic { RelevantAnimations = new List<string> { "death" } };
            var idle = new DefaultAnimationLogic { RelevantAnimations = new List<string> { "idle" } };
            SpriteRenderer renderer = null;
            GameObject character = Make("Character", null, go =>
            {
                renderer = go.AddComponent<SpriteRenderer>();
                Set(go.GetComponent<CharacterSpriteAnimator>(), "animationSheet", sheet);
                Set(go.GetComponent<BasicCharacterVisuals>(), "characterSpriteLayout", layout);
                Set(go.GetComponent<BasicCharacterVisuals>(), "spriteRenderer", renderer);
                // The logics are listed in priority order: death comes first, so once it is set it
                // wins over walking and idle.
                go.GetComponent<SpriteAnimationController>().spriteLogic = new List<SpriteAnimationLogicBase> { death, walking, idle };
            }, typeof(BasicCharacterVisuals), typeof(CharacterSpriteAnimator), typeof(SpriteAnimationController));
            var controller = character.GetComponent<SpriteAnimationController>();

            // Idle: the three idle sprites follow each other at 10 frames a second, looping.
            var seen = new List<string>();
            // seen records a sprite only when it changes, so a sprite held over several frames
            // counts once; 42 steps give room for two full idle loops.
            for (int i = 0; i < 42; i++)
            {
                EngineHost.Step();
                if (seen.Count == 0 || seen[seen.Count - 1] != renderer.sprite.name)
                    seen.Add(renderer.sprite.name);
            }
            Assert.Equal("idle", controller.chosenAnimation);
            Assert.Equal(new[] { "idle0", "idle1", "idle2", "idle0", "idle1", "idle2" }, seen.GetRange(0, 6));

            // Walking while facing left: the walk clip, the character turned about Y.
            walking.movementDirection = Vector2.left;
            controller.orientationLogic.facingDirection = Vector2.left;
            EngineHost.Step(3);
            Assert.Equal("walk", controller.chosenAnimation);
            Assert.StartsWith("walk", renderer.sprite.name);
            // Facing left turns the character 180 degrees about Y, which maps local right onto
            // world -x.
            Assert.True((character.transform.rotation * Vector3.right).x < -0.99f);

            // Facing up picks the second orientation's clip; facing right turns back.
            controller.orientationLogic.facingDirection = new Vector2(1f, 1f).normalized;
            walking.movementDirection = new Vector2(1f, 1f).normalized;
            EngineHost.Step(3);
            Assert.Equal("walk_up", controller.chosenAnimation);
            Assert.True((character.transform.rotation * Vector3.right).x > 0.99f);

            // Death comes first in the list and does not loop: it stops on its last sprite.
            death.death = true;
            // 60 steps are far more than death's 3 sprites need; because the clip does not loop,
            // it stays on death2.
            EngineHost.Step(60);
            Assert.Equal("death", controller.chosenAnimation);
            Assert.Equal("death2", renderer.sprite.name);
        }

        [Fact]
        public void FrameAnimatorsAdvanceOverTime()
        {
            // SimpleSpriteAnimation: 4 sprites at 10 fps; with destroyOnAnimationEnd the root goes after one pass.
            var loop = new List<Sprite> { Spr("a0"), Spr("a1"), Spr("a2"), Spr("a3") };
            GameObject fx = Make("Fx", null, go =>
            {
                Set(go.GetComponent<SimpleSpriteAnimation>(), "spriteAnimation", loop);
                go.GetComponent<SimpleSpriteAnimation>().destroyOnAnimationEnd = true;
            }, typeof(SpriteRenderer), typeof(SimpleSpriteAnimation));
            var fxRenderer = fx.GetComponent<SpriteRenderer>();

            // ImageAnimation: "open" (3 frames, speed 10, an event when frame 1 ends) chains to looping "idle".
            int frameEvents = 0;
            // When open ends, it hands over to idle through nextAnimation; the event fires as
            // frame 1 ends.
            var open = new SpriteAnimationData { name = "open", speed = 10f, nextAnimation = "idle", frames = { Spr("o0"), Spr("o1"), Spr("o2") } };
            var evt = new SpriteAnimationEvent { frameIdx = 1, onFrameEnd = new UnityEngine.Events.UnityEvent() };
            evt.onFrameEnd.AddListener(() => frameEvents++);
            open.events.Add(evt);
            var idle = new SpriteAnimationData { name = "idle", speed = 10f, loop = true, frames = { Spr("i0"), Spr("i1") } };
            GameObject chest = Make("Chest Image", null, go =>
            {
                var anim = go.GetComponent<ImageAnimation>();
                anim.animations = new List<SpriteAnimationData> { open, idle };
                anim.startAnimation = "open";
            }, typeof(UnityEngine.UI.Image), typeof(ImageAnimation));
            var image = chest.GetComponent<UnityEngine.UI.Image>();

            // TransformAnimator: a scale animation from 1 to 2 over 1/speed s (unscaled time).
            GameObject animator = Make("Transform Animator", null, go =>
            {
                var ta = go.GetComponent<TransformAnimator>();
                ta.curveScale = AnimationCurve.Linear(0, 0, 1, 1);
            }, typeof(TransformAnimator));
            var icon = new GameObject("Icon");

            EngineHost.Step();
            Assert.Equal("a0", fxRenderer.sprite.name);
            Assert.Equal("o0", image.sprite.name);
            // With the linear curve, the scale rises evenly from 1 to 2.
            TransformAnimator.PlayScaleAnimation(icon.transform, 2f, 1f, 2f);

            // After 16 frames in all, the fx shows a2 and the chest shows o2; the frame event has
            // fired exactly once, after o1.
            EngineHost.Step(15);
            Assert.Equal("a2", fxRenderer.sprite.name);
            // 1.5 is the halfway point of the 1-to-2 scale.
            Assert.Equal(1.5f, icon.transform.localScale.x, 1);
            Assert.Equal("o2", image.sprite.name);
            Assert.Equal(1, frameEvents);

            EngineHost.Step(30);
            // Unity's equality treats a destroyed object as null, so this confirms the fx root was
            // removed after one pass.
            Assert.True(fx == null);
            Assert.StartsWith("i", image.sprite.name);
            Assert.Equal(2f, icon.transform.localScale.x, 3);
            // A finished scale animation no longer counts as active.
            Assert.Equal(0, animator.GetComponent<TransformAnimator>().activeAnimations);
        }

        [Fact]
        public void CameraFollowsItsTargetAndShakes()
        {
            // Unpauses so the follow and shake advance with time.
            Game.Pause(false);
            var target = new GameObject("Player");
            target.transform.position = new Vector3(10f, 4f, 0f);
            GameObject cam = Make("Main Camera", null, go =>
            {
                go.tag = "MainCamera";
                go.GetComponent<CameraController>().followTransform = target.transform;
                Set(go.GetComponent<CameraShake>(), "shakeNoise", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, -1), new Keyframe(1, 1)));
            }, typeof(Camera), typeof(CameraShake), typeof(CameraController));
            cam.transform.position = new Vector3(0f, 0f, -10f);
            var controller = cam.GetComponent<CameraController>();
            controller.FollowMouse(false, true);

            // Lerps toward the target at 6/s and keeps its own depth.
            EngineHost.Step();
            // At 1/60 s a frame, a 6/s lerp covers about a tenth of the 10 units, near 1.
            Assert.InRange(cam.transform.position.x, 0.5f, 3f);
            EngineHost.Step(180);
            Assert.Equal(10f, cam.transform.position.x, 2);
            Assert.Equal(4f, cam.transform.position.y, 2);
            // Following moves only x and y; the camera keeps its depth of -10.
            Assert.Equal(-10f, cam.transform.position.z);

            // A shake offsets the camera for its duration, then it settles back on the target.
            CameraShake.ShakeData shake = CameraShake.Shake(1f, 5f, 0.5f);
            // Five frames into the shake, the camera is offset from the target.
            EngineHost.Step(5);
            Assert.True(shake.ShakeActive);
            Assert.NotEqual(Vector2.zero, cam.GetComponent<CameraShake>().ShakeValue);
            Assert.True(Vector2.Distance(cam.transform.position, target.transform.position) > 0.01f);
            // 120 frames outlast the shake, so its offset returns to zero and the camera sits on
            // the target again.
            EngineHost.Step(120);
            Assert.False(shake.ShakeActive);
            Assert.Equal(Vector2.zero, cam.GetComponent<CameraShake>().ShakeValue);
            Assert.Equal(10f, cam.transform.position.x, 2);
        }
    }
}
