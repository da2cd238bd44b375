/*
 * Animates a UI window in and out with a four-state machine. Show and Hide start a transition,
 * play the animator state and sound, and fire the start events. Update then moves animationPath
 * toward 1 or 0 using unscaled time, so transitions still run when the time scale is 0, and drives
 * canvas alpha, background dimming and optional scale from it. Reaching 0 deactivates the object
 * and fires the hidden callbacks; reaching 1 fires the shown callbacks. Subclasses hook in through
 * the protected virtual methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class Window: MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] protected Image dimmedBackground;
        [SerializeField] private Animator animator; //triggers animations for opening and closing
        [SerializeField] private string animationShow;
        [SerializeField] private string animationHide;
        [SerializeField] private bool scaleAnimation; //whether to scale the window during the animation (tween)

        [SerializeField] private SoundEffectGroup soundShow;
        [SerializeField] private SoundEffectGroup soundHide;
        [SerializeField] private UnityEvent OnCloseEvent; //event before the window is guaranteed to be hided
        [SerializeField] private UnityEvent OnShowEvent; //event when the window is shown

        [Header("Window Settings")]
        [SerializeField] private float showSpeed = 5;
        [SerializeField] private float hideSpeed = 5;
        [SerializeField] private AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private float dimmedBcgTargetAlpha = 0.6f;
        private enum State { Hidden, GoingIn, Shown, GoingOut }
        /// <summary>
        /// Progress from 0 (hidden) to 1 (shown). Show and Hide continue from the current value, so
        /// reversing mid-transition starts from where the fade stood.
        /// </summary>
        private float animationPath = 0;
        private State state = State.Hidden;
        public bool Visible
        {
            get { return state != State.Hidden; }
            private set { }
        } // whether the window is shown or in transition

        public bool Shown
        {
            get { return state == State.GoingIn || state == State.Shown; }
            private set { }
        } // whether the window is shown, is in transition or is guaranteed to be shown

        public bool ShownFull
        {
            get { return state == State.Shown; }
            private set { }
        } // whether the window is shown and NO transition is currently happening

       

        private UnityEvent OnShownEvent = new UnityEvent();
        private UnityEvent OnHiddenEvent = new UnityEvent();
        private UnityEvent OnHideEventOnce = new UnityEvent();

        protected virtual void OnStartShowing() { }
        protected virtual void OnStartHiding() { }
        protected virtual void OnShown() { }
        protected virtual void OnHidden() { }


        /// <summary>
        /// Jumps straight to the shown state with no animation, sound or events.
        /// </summary>
        public void SetShown()
        {
            gameObject.SetActive(true);
            state = State.Shown;
            animationPath = 1;
        }

        public void Show(bool darkenBackground = true)
        {
            if (darkenBackground) MasterUI.Instance?.BackgroundUI.gameObject.SetActive(true);
            
            gameObject.SetActive(true);
            if (dimmedBackground) dimmedBackground.gameObject.SetActive(true);
            state = State.GoingIn;

            if (animator && !string.IsNullOrEmpty(animationShow))
                animator.Play(animationShow);

            if (soundShow)
                SoundPlayer.PlaySound(soundShow, SoundPlayer.ChannelType.ui);
            // Runs one step at once, so the first fade step lands on the same frame Show is
            // called.
            Update();

            OnShowEvent.Invoke();
            OnStartShowing();
        }

        public void Hide(bool unDarkenBackground = true)
        {
            if (unDarkenBackground) MasterUI.Instance?.BackgroundUI.gameObject.SetActive(false);
            
            if (animator && !string.IsNullOrEmpty(animationHide))
                animator.Play(animationHide);

            if (soundHide)
                SoundPlayer.PlaySound(soundHide, SoundPlayer.ChannelType.ui);
            state = State.GoingOut;
            // OnCloseEvent fires on every Hide. Once-listeners are invoked and then cleared, so
            // each runs for a single Hide.
            OnCloseEvent.Invoke();
            OnHideEventOnce.Invoke();
            OnHideEventOnce.RemoveAllListeners();

            OnStartHiding();
        }

        protected virtual void OnUpdate() { }

        private void Update()
        {
            if (state == State.GoingIn || state == State.GoingOut)
            {
                UpdateAnimation();
            }

            OnUpdate();
        }

        private void UpdateAnimation()
        {
            if (state == State.GoingIn)
            {
                // At speed 5, a full fade takes 1/5 = 0.2 s.
                animationPath += (Time.unscaledDeltaTime * showSpeed);
            }

            if (state == State.GoingOut)
            {
                animationPath -= (Time.unscaledDeltaTime * hideSpeed);
            }

            //end animation - closed
            if (animationPath < 0)
            {
                animationPath = 0;
                if (dimmedBackground) dimmedBackground.gameObject.SetActive(false);
                gameObject.SetActive(false);
                state = State.Hidden;
                OnHidden();
                OnHiddenEvent.Invoke();
            }

            //end animation - opened
            if (animationPath > 1)
            {
                // Example: a path of 0.95 plus 0.016 s × 5 reaches 1.03, which is clamped to 1 and
                // settled as Shown on that step.
                animationPath = 1;
                state = State.Shown;
                OnShown();
                OnShownEvent.Invoke();
            }

            // The visuals below still run on the step that ends a transition, so the final value
            // of 0 or 1 is written. Alpha follows the path linearly, and only scale goes through
            // the curve.
            float animationScale = animationCurve.Evaluate(animationPath);
            if (dimmedBackground)
            {
                Color backgorundColor = Color.black;
                // Dimming reaches dimmedBcgTargetAlpha when fully shown, e.g. 0.6 × 0.5 = 0.3
                // halfway.
                backgorundColor.a = dimmedBcgTargetAlpha * animationPath;
                dimmedBackground.color = backgorundColor;
            }

            if (canvasGroup != null)
            {
                canvasGroup.alpha = animationPath;
            }

            if (scaleAnimation)
            {
                transform.localScale = Vector3.one * animationScale;
            }
        }

        /// <summary>
        /// Shown also counts GoingIn, so toggling mid fade-in hides the window and toggling mid
        /// fade-out shows it again.
        /// </summary>
        public void Toggle()
        {
            if (Shown) Hide();
            else Show();
        }

        /// <summary>
        /// Runs each time a show transition completes.
        /// </summary>
        public void AddOnShownAction(UnityAction action)
        {
            OnShownEvent.AddListener(action);
        }

        /// <summary>
        /// Runs each time a hide transition completes, after the object has been deactivated.
        /// </summary>
        public void AddOnHiddenAction(UnityAction action)
        {
            OnHiddenEvent.AddListener(action);
        }

        /// <summary>
        /// Runs at the start of every Show, together with the serialized listeners.
        /// </summary>
        public void AddOnShowAction(UnityAction action)
        {
            OnShowEvent.AddListener(action);
        }

        /// <summary>
        /// Runs at the start of every Hide, through OnCloseEvent.
        /// </summary>
        public void AddOnHideAction(UnityAction action)
        {
            OnCloseEvent.AddListener(action);
        }

        /// <summary>
        /// Runs at the next Hide only, then is removed.
        /// </summary>
        public void AddOnHideOnceAction(UnityAction action)
        {
            OnHideEventOnce.AddListener(action);
        }
    }
}
