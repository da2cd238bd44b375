/*
 * Shows an occasional tutorial hint over a breakable object near the player. Update ticks an
 * activation timer while hinting is allowed and, on a 10% roll each time it fires, TryToShowHint
 * picks a target within 3 units; ShowHint then starts a reveal, hold and hide sequence that
 * UpdateHintAnimation steps through on a second timer. Hinting stops for every instance once the
 * player has embarked on more than 3 caves or closes the linked point of interest.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class PlayerTutorialHints : MonoBehaviour
    {
        [SerializeField] private AnimationCurve revealCurve;
        [SerializeField] private float hintAlpha = 0.9f;

        private InlineTimer hintActivateTimer = new(60, true);
        private InlineTimer hintAnimTimer = new InlineTimer();

        [SerializeField] private ParticleSystem particles;
        [SerializeField] private GameObject visualsRoot;

        /// <summary>
        /// In the off state the canvas and visuals are hidden and no animation runs.
        /// </summary>
        private AnimationState hintAnimState = AnimationState.off;
        private GameObject objectToHint;
        private Vector2 focusPosition;

        /// <summary>
        /// It will no longer allow any more hints
        /// </summary>
        static private bool allowHinting = true;

        [SerializeField] private PointOfInterest pointOfInterest;

        private Canvas canvas;
        private CanvasGroup canvasGroup;

        private void Awake()
        {
            canvas = GetComponent<Canvas>();
            canvasGroup = GetComponent<CanvasGroup>();

            canvas.worldCamera = Camera.main;

            visualsRoot.SetActive(false);
            particles.Play(true);
            canvas.enabled = false;

            // Checked on each Awake; past 3 embarks no further hints appear.
            if (Game.SessionData.TotalCaveEmbarks > 3) allowHinting = false;

            pointOfInterest.OnClosed += HintInteracted;
        }

        private void Update()
        {
            Vector2 playerpos = PlayerObject.Client.transform.position;
            // Pauses the activation timer whenever hinting is disallowed.
            hintActivateTimer.Running = allowHinting;
            if (hintActivateTimer.Update())
            {
                // Only about a tenth of timer firings lead to a search.
                if (Random.Range(0f, 1f) < 0.1f)
                    TryToShowHint();
            }

            hintAnimTimer.Update();

            if (hintAnimState != AnimationState.off)
            {
                UpdateHintAnimation();
                float d = Vector2.Distance(playerpos, focusPosition);
                // Runs after UpdateHintAnimation has written a fresh alpha, so the scale does not
                // compound across frames; at distance 0 the hint shows at 30% of its alpha, and at
                // distance 3 at full strength.
                canvasGroup.alpha *= MathUtil.Remap(d, 0, 3, 0.3f, 1f);
            }
        }

        void TryToShowHint()
        {
            // Restarted first so even a failed search waits a full period before the next try.
            hintActivateTimer.Restart();

            Vector2 playerpos = PlayerObject.Client.transform.position;
            // No hints are shown more than 48 units from the world origin.
            if (playerpos.magnitude > 48)
                return;

            Physics2D.OverlapCircle(playerpos, 3, PhysUtil.hitboxFilter, PhysUtil.overlapResults);

            foreach (var c in PhysUtil.overlapResults)
            {
                GameObject obj = c.GetRootObject();
                // Skips the object hinted last time so the same target is not chosen twice in a
                // row.
                if (obj == objectToHint) continue;

                if (obj.FindMainComponentInObject<BreakableObject>())
                {
                    objectToHint = obj;
                    // The hint anchors to the collider's bounds center, not the object's pivot.
                    focusPosition = c.bounds.center;
                    ShowHint();
                    return;
                }
            }
        }

        void ShowHint()
        {
            hintAnimTimer.Restart(1.5f);
            hintAnimState = AnimationState.revealing;
            canvasGroup.alpha = 0;

            visualsRoot.SetActive(true);
            particles.Play(true);
            canvas.enabled = true;
        }

        /// <summary>
        /// Steps the state machine: revealing (1.5 s) slides from offset (1,1) to (0.25,0.25) from
        /// the focus along revealCurve while fading in, holding (3 s) keeps hintAlpha, hiding (2 s)
        /// stops emission and fades out, then off hides everything. Each state restarts the timer
        /// for the next one when TimesUp.
        /// </summary>
        void UpdateHintAnimation()
        {
            float alpha = 0;
            if (hintAnimState == AnimationState.revealing)
            {
                Vector2 from = new Vector2(1,1);
                Vector2 to = new Vector2(0.25f, 0.25f);
                float t = revealCurve.Evaluate(hintAnimTimer.NormalizedTime);
                // LerpUnclamped lets a curve that overshoots 1 push the hint past its resting
                // offset, while alpha uses clamped Lerp and stays within 0 to hintAlpha.
                Vector2 pos = Vector2.LerpUnclamped(from, to, t);
                transform.position = focusPosition + pos;
                alpha = Mathf.Lerp(0, hintAlpha, t);

                if (hintAnimTimer.TimesUp)
                {
                    hintAnimState = AnimationState.holding;
                    hintAnimTimer.Restart(3);
                }
                
            } else if (hintAnimState == AnimationState.holding)
            {
                alpha = hintAlpha;
                if (hintAnimTimer.TimesUp)
                {
                    hintAnimState = AnimationState.hiding;
                    // StopEmitting lets existing particles finish while the hint fades.
                    particles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    hintAnimTimer.Restart(2);
                }

            } else if (hintAnimState == AnimationState.hiding)
            {
                alpha = Mathf.Lerp(hintAlpha, 0, hintAnimTimer.NormalizedTime );
                if (hintAnimTimer.TimesUp)
                {
                    hintAnimState = AnimationState.off;
                    visualsRoot.SetActive(false);
                    canvas.enabled = false;
                }
            }
            canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Disables hinting for every instance, since the flag is static.
        /// </summary>
        private void HintInteracted() => allowHinting = false;

        private enum AnimationState
        {
            off,
            revealing,
            holding,
            hiding
        }
    }
}
