/*
 * Drives a floor spike that raises and lowers either when called or on its own timer, and hurts
 * anything that enters its trigger. One countdown, waitTime, serves both phases: SpringTrap loads
 * it with rearmDelay when auto-rearm is on, ArmTrap loads it with springDelay when auto-spring is
 * on, and Update fires whichever phase is due once the countdown reaches zero. With both flags set
 * and both delays at 1, the spikes go up, drop about a second later, and rise again a second after
 * that.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class FloorSpikeTrap : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private int damage = 8;
        [SerializeField] private bool autoSpring;
        [SerializeField] private bool autoRearm;
        [SerializeField] private float springDelay = 1f;
        [SerializeField] private float rearmDelay = 1f;
        [SerializeField] private bool staggerTiming;

        [Header("References")]
        [SerializeField] private SpriteAnimation spriteAnimation;
        [SerializeField] private SoundEffectPlayer soundEffectPlayer;
        [SerializeField] private SoundEffectGroup soundEffect;

        private float waitTime;
        private bool sprung;

        private void Awake()
        {
            waitTime = 0;
            sprung = false;
            spriteAnimation.Play("idle");
            // Staggering only delays the first spring; without it an auto-spring trap goes up on
            // its very first Update.
            if (autoSpring && staggerTiming)
            {
                waitTime = springDelay;
            }
        }

        private void Update()
        {
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
            }

            // At most one transition fires per frame, and the sprung flag decides which one is
            // checked.
            if (sprung && autoRearm && waitTime <= 0)
            {
                ArmTrap();
            }
            else if (!sprung && autoSpring && waitTime <= 0)
            {
                SpringTrap();
            }
        }

        public void SpringTrap()
        {
            sprung = true;
            spriteAnimation.Play("up");
            if (soundEffectPlayer != null && soundEffect != null)
            {
                soundEffectPlayer.PlaySoundEffect(soundEffect);
            }
            // Without auto-rearm the countdown is left alone, so the spikes stay up until ArmTrap
            // is called from outside.
            if (autoRearm)
            {
                waitTime = rearmDelay;
            }
        }

        public void ArmTrap()
        {
            sprung = false;
            spriteAnimation.Play("down");
            if (autoSpring)
            {
                waitTime = springDelay;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Damage goes to a receiver on the collider itself or, failing that, to the one a
            // Hitbox points at; the sprung flag is not read here.
            DamageReciever damageReciever = collision.GetComponent<DamageReciever>();
            if (damageReciever == null)
            {
                Hitbox hitbox = collision.GetComponent<Hitbox>();
                if (hitbox)
                {
                    damageReciever = hitbox.damageReceiver;
                }
            }
            if (damageReciever == null)
                return;
            // The trap's own position is passed along as the source of the hit.
            damageReciever.DealDamage(damage, transform.position);
        }
    }
}
