using UnityEngine;

namespace BelowTheStone
{
    /// <summary>
    /// Attatched to the button that summons the escape pod
    /// </summary>
    public class SummonEscapePodButton : MonoBehaviour
    {
        public GameObject escapePodObject;
        public EscapePodArea escapePodArea;

        public AudioClip clickSound;

        private bool pressedButton = false;

        public AnimationCurve buttonAppearCurve;
        InlineTimer buttonPopupTimer = new InlineTimer(1, false);

        public float buttonAppearTimeSpeed = 1;

        /// <summary>
        /// Is the button pressed?
        /// </summary>
        public bool Pressed { get { return pressedButton; } }

        private void OnEnable()
        {
            buttonPopupTimer.Restart(buttonAppearTimeSpeed);
        }

        /// <summary>
        /// Button is pressed
        /// </summary>
        public void PressedButton()
        {
            if(!pressedButton)
            {
                pressedButton = true;
                if (EscapeSequence.Current.TryFindPlaceToPutEscapeZone())
                {
                    // if we managed to summon the escape pod, then don't let the player do it again   
                    pressedButton = true;
                    gameObject.SetActive(false);
                    SoundPlayer.PlaySound(clickSound, SoundPlayer.ChannelType.ui, 1f, 1);
                } else
                {
                    pressedButton = false;
                    SoundPlayer.PlaySound(SoundPlayer.SoundBank.itemSlotDropError, SoundPlayer.ChannelType.ui);
                }
            }

        }

        private void Update()
        {
            buttonPopupTimer.Update();

            if(buttonPopupTimer.Running)
            {
                float n = buttonAppearCurve.Evaluate(buttonPopupTimer.NormalizedTime);
                transform.localScale = new Vector3(n,n,1);
            }

            if(!pressedButton && BelowTheStoneMainLogic.UIActions.CallEscapePod.WasPerformedThisFrame())
            {
                PressedButton();
            }
        }
    }
}
