/*
 * Keeps the live state of one creature: whether it is alive, stunned or invulnerable, its health,
 * its movement speed and its attack flags. Awake wires it to the EntityObject, DamageReciever and
 * movers on the same GameObject, so they all share that state. Damage arrives through
 * DamageReciever's OnAfterDamageHit, which stuns the creature, and through its OnDeath event,
 * which disables hitboxes and drops loot. Update finds zero health once, raises the death events,
 * and recomputes each frame whether movement is paused. Health is bound to the entity's saved
 * properties when the entity loads.
 */
using System;
using BehaviorDesigner.Runtime;
using BelowTheStone.EntityEffects;
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public class CreatureObject : MonoBehaviour
    {
        [SerializeField] private bool alive = true;
        [SerializeField] private CreatureEntityType creatureEntity;
        [SerializeField] private bool canMoveWhenStunned = true;
        [SerializeField] bool stunned;
        public bool invulnerable;
        /// <summary>
        /// A positive value makes Awake start the creature invulnerable for that many seconds, and
        /// Update counts the time down; zero or less disables this.
        /// </summary>
        [SerializeField] float startInvulnerableForDuration = -1;

        /// <summary>
        /// Set only from outside through FacingDirection; nothing in this class reads it.
        /// </summary>
        Vector2 facingDirection;

        [SerializeField, SerializeReference] private Health health;

        [SerializeField] private float moveSpeed = 3;
        [SerializeField] private float chaseSpeed = 2;
        /// <summary>
        /// Multiplier shared by MoveSpeed and ChaseSpeed; ApplyMovementFactor compounds it and
        /// ResetMovementFactor restores 1.
        /// </summary>
        float moveFactor = 1;

        [SerializeField] private float stunDuration = 0.5f;
        [SerializeField] private float stunForce = 2.5f;
        /// <summary>
        /// Read by OnCreatureDeath; it stays true unless DisableLoot is called before death.
        /// </summary>
        private bool dropLoot = true;

        [SerializeField] private SoundEffectPlayer creatureSounds;

        [SerializeField] Collider2D bodyCollider;
        [SerializeField] Transform visualRoot;
        [SerializeField] Transform shadow;


        [SerializeField] SoundEffectGroup hitSound;
        [SerializeField] SoundEffectGroup dieSound;
        [SerializeField] SoundEffectGroup attackSound;
        [SerializeField] SoundEffectGroup awareSound;
        public Transform projectileSpawnLocator;


        EntityObject entityObj;
        DamageReciever dmgRec;
        CharacterMover mover;
        VelocityMover velMover;

        EffectHandler NEW_effectHandler;

        TopDownConstraint topdown;
        InlineTimer stunTimer;
        float invulnerableTimer;

        /// <summary>
        /// One flag per attack slot, so valid attack indices are 0 to 4.
        /// </summary>
        bool[] isAttacking = new bool[5];

        [SerializeField] private bool brave;
        
        [SerializeField] private bool hidden;
        [SerializeField] private bool isActivated;


        public bool Stunned
        {
            get => stunned;
        }

        public bool IsAlive
        {
            get => alive;
        }

        public Health Health
        {
            get => health;
        }

        public bool Invulnerable
        {
            get
            {
                // The local player in the tutorial can't be damaged once health is 20 or less, so
                // the tutorial can't kill them; the comparison goes through Health's implicit int
                // conversion.
                if (PlayerObject.Client.gameObject == gameObject &&
                    BelowTheStoneMainLogic.CurrentGameState == GameState.Type.tutorial &&
                    health <= 20)
                    return true;
                return invulnerable;
            }
        }

        public Vector2 FacingDirection
        {
            get => facingDirection;
            set => facingDirection = value;
        }

        public Vector2 ProjectileSpawnLocator => projectileSpawnLocator.position;

        public float MoveSpeed => moveSpeed * moveFactor;
        public float ChaseSpeed => chaseSpeed * moveFactor;

        /// <summary>
        /// Each base stat falls back to a fixed default when no CreatureEntityType is assigned: 10
        /// damage, 10 ranged damage, 4 knockback.
        /// </summary>
        public int BaseDamage
        {
            get
            {
                if (!creatureEntity)
                    return 10;
                return creatureEntity.BaseDamage;
            }
        }

        public int BaseRangedDamage
        {
            get
            {
                if (!creatureEntity)
                    return 10;
                return creatureEntity.BaseRangedDamage;
            }
        }

        public float BaseKnockback
        {
            get
            {
                if (!creatureEntity)
                    return 4;
                return creatureEntity.BaseKnockback;
            }
        }

        public GameObject BodyCollider => bodyCollider != null ? bodyCollider.gameObject : null;

        public GameObject Shadow => shadow != null ? shadow.gameObject : null;

        public CreatureEntityType EntityType => creatureEntity;

        public event Action OnDeath;
        public static event Action<CreatureObject> OnDeathGlobal;

        public DamageReciever DamageReciever => dmgRec;
        public EffectHandler EffectHandler => NEW_effectHandler;

        private void Awake()
        {
            entityObj = GetComponent<EntityObject>();
            if (entityObj)
            {
                // Loading the entity binds health to the saved properties, and entering a
                // simulated chunk toggles the behavior tree.
                entityObj.OnEntityLoaded += OnEntityLoaded;
                entityObj.OnEntityChunkActivated += OnEntityInSimulatableChunk;
            }

            stunTimer = new InlineTimer();
            dmgRec = GetComponent<DamageReciever>();
            dmgRec.OnAfterDamageHit += OnHit;
            velMover = GetComponent<VelocityMover>();
            // PauseTracking and Halt are only available when the VelocityMover is also a
            // CharacterMover; otherwise mover stays null and those calls are skipped.
            if (velMover is CharacterMover)
                mover = (CharacterMover)velMover;

            topdown = GetComponent<TopDownConstraint>();
            dmgRec.OnDeath += OnCreatureDeath;

            NEW_effectHandler = GetComponent<EffectHandler>();

            if (startInvulnerableForDuration > 0)
            {
                invulnerable = true;
                invulnerableTimer = startInvulnerableForDuration;
            }

            // Rolled once per Awake, and the roll overwrites the serialized values; a chance of
            // 0.3 makes the creature brave in about 30% of spawns.
            brave = creatureEntity ? UnityEngine.Random.value < creatureEntity.BraveryChance : false;
            hidden = creatureEntity ? UnityEngine.Random.value < creatureEntity.StartHiddenChance : false;
        }

        void OnEntityLoaded()
        {
            var props = entityObj.EntityData.NewEntityProperties;
            // Reusing the stored Health object means damage done through this reference changes
            // the entity's saved property. A new full-health object is created and stored only
            // when none exists yet.
            var healthProp = props.Get<Health>("health_data");
            if (healthProp == null)
            {
                healthProp = new Health(creatureEntity.BaseHealth);
                props.Add("health_data", healthProp);
            }

            health = healthProp;
        }

        void OnEntityInSimulatableChunk()
        {
            var beh = GetComponent<BehaviorTree>();
            // A dead creature entering a simulated chunk keeps its behavior tree off, so a corpse
            // doesn't act again.
            if (!alive)
            {
                beh.DisableBehavior();
            }
            else
            {
                beh.EnableBehavior();
            }
        }

        void OnDisable()
        {
            // Clears any pending stun so a creature that is disabled and enabled again doesn't
            // come back frozen.
            stunTimer.Reset();
            stunned = false;
        }

        void Update()
        {
            // The stun ends when the timer's Update reports true; the timer is restarted by Stun.
            if (stunTimer.Update())
            {
                stunned = false;
            }

            if (invulnerableTimer > 0)
            {
                invulnerableTimer -= Time.deltaTime;
                // The flag clears on the first frame the timer drops below zero; for example 0.5 s
                // ticks down to a small negative value, and invulnerable becomes false on that
                // frame.
                if (invulnerableTimer < 0)
                    invulnerable = false;
            }

            // The alive flag lets this run only once, so the instance, global and GameEvents death
            // notifications each fire a single time.
            if (health.NoHealth && alive)
            {
                alive = false;
                OnDeath?.Invoke();
                OnDeathGlobal?.Invoke(this);
                GameEvents.OnCreatureDeath.Invoke(this);
                var jumper = GetComponentInChildren<IntervalJumper>();
                if (jumper)
                    jumper.enabled = false;
            }

            // Recomputed every frame, so movement resumes by itself once stunned clears; a
            // creature allowed to move while stunned is never paused.
            velMover.PauseMoveForce = !canMoveWhenStunned && stunned;
            if (mover != null)
                mover.PauseTracking = velMover.PauseMoveForce;
        }

        public void Stun(float factor = 1)
        {
            // A push factor of zero or less does nothing. This is how DamageReciever's plain float
            // damage, which fires a hit with factor 0, hurts without stunning.
            if (factor <= 0)
                return;
            // The knockback scales with the hit; for example factor 2 with stunForce 2.5 applies
            // force 5 for stunDuration seconds.
            Stun(stunForce * factor, stunDuration);
            isActivated = true;
        }
        public void Stun(float force, float duration)
        {
            stunned = true;
            // The pause is applied at once rather than waiting for the next Update, and the target
            // velocity is zeroed, so the creature stops on the frame it is hit.
            velMover.PauseMoveForce = !canMoveWhenStunned && stunned;
            if (!canMoveWhenStunned && mover != null)
                mover.Halt();
            velMover.TargetVelocity = Vector2.zero;

            stunTimer.Restart(duration);
            // The knockback force goes through the TopDownConstraint only when one is present.
            topdown?.ApplyForce(force);
        }

        void OnHit(float pushForceFactor)
        {
            Stun(pushForceFactor);
            creatureSounds?.PlaySoundEffect(hitSound);
        }

        public void DisableLoot()
        {
            dropLoot = false;
        }

        private void OnCreatureDeath()
        {
            // disable hitboxes
            foreach (var c in GetComponentsInChildren<Collider2D>())
            {
                // Colliders on the Hitbox layer stop taking hits, and Character-layer colliders
                // become SemiSolid, so the body can still be collided with without acting as a
                // character.
                if (c.gameObject.layer == LayerMask.NameToLayer("Hitbox"))
                {
                    c.enabled = false;
                }
                else if (c.gameObject.layer == LayerMask.NameToLayer("Character"))
                {
                    c.gameObject.layer = LayerMask.NameToLayer("SemiSolid");
                }
            }

            // Turning the receiver off makes its later enabled-checked DealDamage calls return at
            // once.
            dmgRec.enabled = false;

            if (creatureEntity)
            {
                if (dropLoot)
                    GameUtil.DropLoot(creatureEntity.Loot, transform.position, 2);

                // The kill is recorded only for creatures with an entity type, whether or not loot
                // drops.
                Game.SessionData.OnEnemyKilled(creatureEntity);
            }

            if (creatureSounds && dieSound)
            {
                // Other sounds are stopped first so the death sound isn't drowned out.
                creatureSounds.StopAllSounds();
                creatureSounds.PlaySoundEffect(dieSound);
            }
        }

        public bool IsAttacking(int attackIndex)
        {
            return IsUsingAttack(attackIndex);
        }

        public bool IsUsingAttack(int attackIndex)
        {
            // Indices outside 0 to 4 return false instead of throwing.
            if (attackIndex < 0 || attackIndex > isAttacking.Length - 1) return false;
            return isAttacking[attackIndex];
        }

        public void SetAttacking(int attackIndex, bool attacking)
        {
            isAttacking[attackIndex] = attacking;
        }

        public void OnAttack()
        {
            if (attackSound)
                creatureSounds.PlaySoundEffect(attackSound);
        }

        public void OnAware()
        {
        }

        public bool Brave
        {
            get => brave;
            set => brave = value;
        }
        
        public bool Hidden {
            get => hidden;
            set => hidden = value;
        }
        
        public bool IsActivated {
            get => isActivated;
            set => isActivated = value;
        }

        public void PlaySound(SoundEffectGroup group)
        {
            creatureSounds?.PlaySoundEffect(group);
        }

        public void ApplyMovementFactor(float factor)
        {
            // Factors compound: applying 0.5 twice gives 0.25, so MoveSpeed becomes 3 × 0.25 =
            // 0.75 until ResetMovementFactor.
            moveFactor *= factor;
        }

        public void ResetMovementFactor() => moveFactor = 1;
    }
}
