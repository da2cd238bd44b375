/*
 * Moves a projectile from a start point toward a target, either in a straight line or along an arc
 * that raises the sprite through a top-down height. ProjectileLauncher calls Setup right after
 * Instantiate, so Awake has already run and Start later rotates toward the direction Setup
 * computed. FixedUpdate moves the projectile and enables its collider late in an arc. Update
 * tracks path progress, height, lifetime and rotation. Trigger contacts go through
 * ApplyProjectileDamage and then OnProjectileHit, which records each receiver hit and destroys the
 * projectile once penetration is reached. Reaching the target, running out of lifetime or
 * finishing the top-down animation also end it through OnProjectileHit(null).
 */
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace BelowTheStone
{
    using EntityEffects;
    using LevelSystem;

    public class Projectile : MonoBehaviour
    {
        public enum ProjectileType
        {
            straight,
            arch
        }

        public enum Team
        {
            player,
            enemy,
            neutral,
        }


        float DistanceToTarget => Vector2.Distance(targetPosition, transform.position);

        [SerializeField]
        private bool rotateSpriteInDirection;

        [SerializeField]
        private ProjectileType type;

        [SerializeField]
        private AnimationCurve archAnimationCurve;

        /// <summary>
        /// Only used by arch projectiles, where the target is pushed this far past the aimed point.
        /// </summary>
        [SerializeField]
        private float extraDistance;

        [Header("Settings")]
        [SerializeField]
        private float baseSpeed = 2f;

        [SerializeField]
        private float maxHeight = 2f;

        /// <summary>
        /// The fraction of the arc after which the collider turns on, so an arch projectile passes
        /// over things until it nears its landing point.
        /// </summary>
        [SerializeField]
        private float activateColliderAfterPathPercent = 0.9f;

        /// <summary>
        /// A value of zero or less turns off the lifetime countdown.
        /// </summary>
        [SerializeField]
        private float lifetime = -1;


        [Header("Visuals")]
        [SerializeField]
        private bool topDownAnimation;

        [SerializeField]
        private float topDownAnimationOffset = 0.25f;

        [SerializeField]
        private float topDownAnimationSpeed = 5f;

        [SerializeField]
        private AnimationCurve topDownAnimationCurve;

        [Header("Stats")]
        [SerializeField]
        protected Team team = Team.neutral;

        [SerializeField]
        protected int damage = 1;

        [SerializeField]
        protected float hitForce = 1f;

        /// <summary>
        /// The number of distinct damage receivers that must be hit before the projectile is
        /// destroyed.
        /// </summary>
        [SerializeField]
        int penetration = 1;


        [Header("Required References")]
        [SerializeField]
        [HookRef()]
        protected TopDownConstraint topDown;

        [SerializeField]
        protected GameObject spriteRenderer;

        [SerializeField]
        private CircleCollider2D hitCollider;

        [SerializeField]
        private SoundEffectGroup hitSound;

        [SerializeField]
        protected GameObject impactParticlePrefab;

        [Header("References")]
        [SerializeField]
        private SoundEffectPlayer soundPlayer;

        [SerializeField]
        protected Transform impactTranform;

        [SerializeField]
        protected GameObject impactGroundPrefab;


        // state
        Vector2 startPosition;
        Vector2 targetPosition;

        /// <summary>
        /// From 0 to 1, the start is 0 and the target is 1
        /// </summary>
        float pathDone;

        float topDownAnimationTimer;
        float defaultTopDownHeight;
        Vector2 direction = Vector2.zero;
        float speedFactor = 1;
        float heightFactor = 1;

        /// <summary>
        /// Holds reference to the object that launched the projectile
        /// </summary>
        GameObject owner;

        /// <summary>
        /// Set from lifetime in Setup; while it stays at -1, a positive lifetime ends the
        /// projectile on the first Update.
        /// </summary>
        float lifetimeLeft = -1;


        // OLD
        [SerializeField]
        protected CreatureEffectData effectToApply;
        /// <summary>
        /// Once damage has been dealt, the ground impact prefab is no longer spawned.
        /// </summary>
        bool appliedDamage;


        [SerializeField]
        EffectType applyEffectOnHit;

        public int Penetration { get => penetration; set => penetration = value; }
        int totalObjectsHit;

        /// <summary>
        /// Holds the receivers already hit, so that each is damaged once; it starts with room for
        /// 10 and doubles when full.
        /// </summary>
        DamageReciever[] damageRecieversHit = new DamageReciever[10];


        /// <summary>
        /// Looks for the sound player among the children if none was assigned, because
        /// OnProjectileHit uses it unconditionally.
        /// </summary>
        void Awake()
        {
            if(soundPlayer == null)
            {
                soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
            }
            topDown.OnGroundHit += TopDown_OnGroundHit;
            TransformAnimator.PlayScaleAnimation(spriteRenderer.transform, 4, 0.5f, 1);
        }

        void Start()
        {
            SpriteToDirection();
        }

        void FixedUpdate()
        {
            var distanceToTarget = DistanceToTarget;

            // The step is direction × baseSpeed × speedFactor × fixedDeltaTime. For example, 2 × 1
            // × 0.02 moves 0.04 units per physics tick.
            var offset = direction * baseSpeed * speedFactor * Time.fixedDeltaTime;
            var nextPosition = (Vector2)transform.position + offset;
            var hit = false;

            // This branch is taken when the step would leave the projectile farther from the
            // target than it is now. For example, at 0.03 from the target a 0.1 step would land
            // 0.07 beyond it, so the projectile snaps to the target and counts as a hit.
            if(distanceToTarget < Vector3.Distance(nextPosition, targetPosition))
            {
                transform.position = targetPosition;
                hit = true;
            }
            else
            {
                transform.position = nextPosition;
            }
            

            if (hit)
            {
                OnProjectileHit(null);
            }
            else if (type == ProjectileType.arch && enabled)
            {
                hitCollider.enabled = pathDone >= activateColliderAfterPathPercent;
            }
        }

        void Update()
        {
            // pathDone is the distance travelled divided by the full start-to-target distance. For
            // straight projectiles the target lies 100 units out, so the value stays small.
            pathDone = Vector3.Distance(transform.position, startPosition) / Vector3.Distance(startPosition, targetPosition);

            if (topDown)
            {
                if (type == ProjectileType.arch)
                {
                    // The arc height is set first, so the animation below scales the height for
                    // this frame.
                    topDown.SetHeight(GetHeight(pathDone));
                    UpdateTopDownAnimation(topDown.topDownHeight);
                }
                else if (type == ProjectileType.straight)
                {
                    UpdateTopDownAnimation(defaultTopDownHeight);
                }
            }

            if(lifetime > 0)
            {
                if(lifetimeLeft > 0)
                {
                    lifetimeLeft -= Time.deltaTime;
                }

                if(lifetimeLeft <= 0)
                {
                    OnProjectileHit(null);
                }
            }

            if(rotateSpriteInDirection)
            {
                SpriteToDirection();
            }
        }

        /// <summary>
        /// Setup the projectile to do a certain path, 
        /// along with assigning modifiers to its behavior
        /// </summary>
        public void Setup(GameObject projectileOwner, int damage, float speedFactor, Vector2 startPosition, Vector2 targetPosition, float hitForce)
        {
            if (topDown)
            {
                defaultTopDownHeight = topDown.topDownHeight;
            }

            this.damage = damage;
            this.hitForce = hitForce;
            this.startPosition = startPosition;
            this.targetPosition = targetPosition;
            transform.position = startPosition;

            direction = targetPosition - startPosition;
            direction.Normalize();
            this.speedFactor = speedFactor;

            owner = projectileOwner;

            if (type == ProjectileType.straight)
            {
                // A straight projectile aims 100 units along its direction, so only a wall, a hit,
                // its lifetime or the top-down animation stops it.
                this.targetPosition = startPosition + (direction * 100);
                lifetimeLeft = lifetime;
            }

            if (type == ProjectileType.arch)
            {
                lifetimeLeft = lifetime;
                if (extraDistance != 0)
                {
                    this.targetPosition += (direction * extraDistance);
                }


                // This uses the targetPosition parameter, which shadows the field, so
                // extraDistance isn't included. Arcs shorter than 1 unit are flattened in
                // proportion: 0.5 units gives half the height.
                var distance = Vector2.Distance(targetPosition, startPosition);
                if (distance < 1)
                {
                    heightFactor = distance;
                }

                if (topDown)
                {
                    topDown.SetHeight(GetHeight(pathDone));
                }
            }

            // Casts against the level colliders along the whole path; if a wall is in the way, the
            // target is cut short to the wall's surface.
            RaycastHit2D hit = Physics2D.Raycast(startPosition, direction, (this.targetPosition - startPosition).magnitude, PhysUtil.levelColliderFilter.layerMask);

            if (hit.collider)
            {
                this.targetPosition = hit.point;
            }

        }

        /// <summary>
        /// The timer advances topDownAnimationSpeed per second, so a speed of 5 ends the projectile
        /// after 0.2 s. Until then the height is baseHeight × offset × curve(timer).
        /// </summary>
        void UpdateTopDownAnimation(float baseHeight)
        {
            if (!topDownAnimation)
            {
                return;
            }

            topDownAnimationTimer += Time.deltaTime * topDownAnimationSpeed;

            if(topDownAnimationTimer >= 1)
            {
                topDownAnimationTimer = 0;
                OnProjectileHit(null);
                return;
            }

            var animationMultiplier = topDownAnimationOffset * topDownAnimationCurve.Evaluate(topDownAnimationTimer);
            topDown.SetHeight(baseHeight * animationMultiplier);

        }

        private void TopDown_OnGroundHit()
        {

        }

        protected void OnProjectileHit(DamageReciever dr)
        {
            // The sound player is detached so that its sound keeps playing after the projectile is
            // destroyed. It is destroyed itself after clip length ÷ pitch, so a 1.2 s clip at
            // pitch 2 lasts 0.6 s.
            soundPlayer.transform.parent = null;
            AudioSource source = soundPlayer.PlaySoundEffect(hitSound);

            var impactPosition = transform.position;
            
            if(impactTranform != null)
            {
                impactPosition = impactTranform.position;
            }

            // Without a receiver (target reached, lifetime over or animation done), the block 0.3
            // units ahead along the facing direction is cracked.
            if(dr == null)
            {
                Vector2 offset = (Vector2)transform.position + ((Vector2)transform.right * .3f);
                LevelManager.CurrentLevel.CrackBlock(new BlockPosition(offset), 1f);
            }

            // The ground impact appears only near the end of the path and only if no damage was
            // dealt.
            if (pathDone >= 0.9f)
            {
                if(!appliedDamage)
                {
                    if (impactGroundPrefab != null) { Instantiate(impactGroundPrefab, impactPosition, Quaternion.identity); }
                }
            }

            Instantiate(impactParticlePrefab, impactPosition, Quaternion.identity);


            if(dr != null)
            {
                // Receivers on a StaticCaveEntity, and repeat hits, are neither recorded nor
                // counted toward penetration. With a penetration of 3, the third distinct receiver
                // destroys the projectile.
                if((!damageRecieversHit.Contains(dr)) && dr.GetComponent<StaticCaveEntity>() == null)
                {
                    if (totalObjectsHit >= damageRecieversHit.Length)
                    {
                        System.Array.Resize(ref damageRecieversHit, damageRecieversHit.Length * 2);
                    }
                    damageRecieversHit[totalObjectsHit] = dr;
                    totalObjectsHit++;

                    if (totalObjectsHit >= penetration)
                    {
                        Destroy(gameObject);
                        Destroy(soundPlayer.gameObject, source.clip.length / source.pitch);
                    }
                }
            }
            else
            {
                Destroy(gameObject);
                Destroy(soundPlayer.gameObject, source.clip.length / source.pitch);
            }
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            //Avoid hitting owner, but allow to hit hitbox
            if (collider.gameObject == owner)
            {
                return;
            }



            var dr = collider.GetComponent<DamageReciever>();
            if (dr == null)
            {
                // Falls back to the damage receiver linked to a Hitbox, and still ignores it when
                // that receiver belongs to the owner.
                var hitbox = collider.GetComponent<Hitbox>();
                if(hitbox)
                {
                    dr = hitbox.damageReceiver;

                    if(hitbox.damageReceiver.gameObject == owner)
                    {
                        return;
                    }
                }
            }
            if(dr != null)
            {
                // Projectiles don't hurt their own side, based on the receiver's tag.
                if (team == Team.player && dr.tag == "Player") { return; }
                if (team == Team.enemy && dr.tag == "Enemy") { return; }
            }

            if (dr)
            {
                // Damage must come before OnProjectileHit records the receiver, because
                // ApplyProjectileDamage skips any receiver already in the list.
                ApplyProjectileDamage(dr, collider);
                OnProjectileHit(dr);
            }
            else
            {
                // Colliders without a receiver only get a push, and the projectile keeps flying.
                collider.attachedRigidbody?.AddForce(direction * 3, ForceMode2D.Impulse);
            }
        }

        void ApplyProjectileDamage(DamageReciever dmg, Collider2D collider)
        {
            if (damageRecieversHit.Contains(dmg))
                return;

            var direction = this.direction;

            if (effectToApply != null)
            {
                // This deprecated effect path is still applied after the error is logged.
                Debug.LogError("This projectile seems to be using a deprecated object, you can/should set 'effectToApply' to null for it");
                dmg.ApplyCreatureEffect(effectToApply);
            }

            if (applyEffectOnHit != null && dmg.CreatureObject != null)
            {
                dmg.CreatureObject.EffectHandler.AddEffect(applyEffectOnHit);
            }

            dmg.DealDamage(damage, transform.position, false, hitForce);
            // The knockback impulse is only added to dynamic bodies.
            if (collider.attachedRigidbody && collider.attachedRigidbody.bodyType == RigidbodyType2D.Dynamic)
            {
                collider.attachedRigidbody.AddForce(direction.normalized * 3, ForceMode2D.Impulse);
            }
            appliedDamage = true;
        }

        float GetHeight(float path)
        {
            // This multiplies curve × maxHeight × heightFactor. For example, a curve value of 1 at
            // the midpoint, a maxHeight of 2 and a heightFactor of 0.5 give a height of 1.
            return archAnimationCurve.Evaluate(path) * maxHeight * heightFactor;
        }

        /// <summary>
        /// Points the sprite at the target. On an arc it is then tilted up or down by twice the
        /// height change over the next 0.1 of the path.
        /// </summary>
        void SpriteToTargetDirection()
        {
            Vector3 spriteDirection = ((Vector3)targetPosition - transform.position).normalized;
            float angle = Mathf.Atan2(spriteDirection.y, spriteDirection.x) * 180/ Mathf.PI;
            spriteRenderer.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            if(type == ProjectileType.arch)
            {
                Vector2 dir = spriteRenderer.transform.right;
                float currentHeight = GetHeight(pathDone);
                float nextHeight = GetHeight(pathDone + .1f);

                var up = Vector2.up * (nextHeight - currentHeight) * 2;


                spriteRenderer.transform.right = dir + up;
            }
        }
        /// <summary>
        /// Rotates the whole object to face the travel direction. On an arc, the sprite then points
        /// at the arc position just ahead, which is the lerped ground point plus its height.
        /// </summary>
        void SpriteToDirection()
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            if (type == ProjectileType.arch)
            {
                Vector2 dir = spriteRenderer.transform.position;
                Vector2 nextPosition = Vector2.Lerp(startPosition, targetPosition, pathDone + .0001f);
                nextPosition.y += GetHeight(pathDone + .0001f);
                var project = (nextPosition - dir).normalized;

                spriteRenderer.transform.right = project;
            }
        }

    }
}
