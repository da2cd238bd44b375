/*
 * Takes hits for a creature, the player or a breakable object, and turns them into health loss,
 * knockback, effects and death handling. Each DealDamage overload reduces the raw damage by the
 * player's armor where there is any, spawns effects, and subtracts health through the owning
 * CreatureObject or BreakableObject. It then pushes the body, raises the hit events that
 * CreatureObject uses to stun, and runs AfterDamageDealt. AfterDamageDealt decides between hit
 * reactions and death. A death is handled only once per hit sequence, using alreadyDead, which
 * SubtractHealth captures before applying damage. A player death starts a coroutine that scatters
 * inventory items and shows the death screen.
 */
using System.Collections;
using BelowTheStone;
using BelowTheStone.Animation;
using BelowTheStone.InventorySystem;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone
{
    public class DamageReciever : MonoBehaviour
    {

        public delegate float DamageProcessor(in DamageInfo dinfo);

        [SerializeField] SoundEffectPlayer soundEffectPlayer;
        [SerializeField] bool showDamageIndicator = true;

        public GameObject deathParticles;
        public GameObject hitSplatterDecal;
        public GameObject hitGib;
        public GameObject hitFx;
        public Transform shadowTransform;
        public bool hideShadowOnDeath = true;

        public bool stopMovementOnDeath;
        [SerializeField] bool pickaxeOnly;

        private GameObject deathPrtInstance;
        CreatureObject creatureObject;
        BreakableObject breakableObject;
        PlayerInventoryScript plyInvScr;

        [Header("Sprite")]
        public CharacterSpriteAnimator spriteAnimator;
        public SpriteBlinker blinker;

        public event System.Action OnDeath;

        public DamageProcessor OnProcessIncomingDamage;

        public GameObject[] disableOnDeath;
        public GameObject[] dropOnDeath;

        public UnityEvent OnHitEvent = new UnityEvent();
        public UnityEvent OnDeathEvent = new UnityEvent();

        BehaviorTree behaviorTree;
        CharacterMover mover;
        Rigidbody2D rigidBody;

        public event System.Action<float> OnAfterDamageHit;

        public CreatureObject CreatureObject => creatureObject;

        public BreakableObject BreakableObject => breakableObject;

        public bool OnlyAffectedByPickaxes => pickaxeOnly;

        /// <summary>
        /// Seconds after a hit during which further hits are ignored; Update counts damageTimer
        /// down, and the default of 0 means no cooldown.
        /// </summary>
        public float damageDuration = 0f;
        float damageTimer = 0f;
        bool targetDestroyed = false;
        /// <summary>
        /// Set by SubtractHealth before damage is applied. It stops AfterDamageDealt from repeating
        /// death handling when an already dead creature is hit again.
        /// </summary>
        bool alreadyDead = false;

        public bool DamageCooldownActive => damageTimer > 0;

        public bool TargetDestroyed => targetDestroyed;

        void Awake()
        {
            creatureObject = GetComponent<CreatureObject>();
            breakableObject = GetComponent<BreakableObject>();
            plyInvScr = GetComponent<PlayerInventoryScript>();

            rigidBody = GetComponent<Rigidbody2D>();
            behaviorTree = GetComponent<BehaviorTree>();
        }

        void Update()
        {
            if (DamageCooldownActive)
                damageTimer -= Time.deltaTime;
        }

        public void ApplyCreatureEffect(CreatureEffectData effect)
        {
            throw new DeprecatedLogicException(
                "This function no longer works due to refactoring. " +
                "And should also be refactored in the future as well.");
        }

        public void DealDamage(DamageInfo damageInfo)
        {
            // Silent hits ignore the cooldown, but they still restart it.
            if (DamageCooldownActive && !damageInfo.silent)
                return;

            damageTimer = damageDuration;

            var dmg = CalculateNetDamage((int)damageInfo.damage);
            EmitDamageParticle(dmg);
            // The hit effect is placed on the side opposite the knockback direction, which is the
            // side the hit came from.
            EmitHitEffectParticles_WithKnockbackVector(damageInfo.knockbackForce);
            SubtractHealth(dmg);

            if (rigidBody)
            {
                // The knockback vector is applied unscaled as an impulse.
                rigidBody.AddForce(damageInfo.knockbackForce, ForceMode2D.Impulse);
            }

            FireHitEvents(damageInfo.knockbackForce.magnitude);
            AfterDamageDealt();
        }

        /// <summary>
        /// This overload skips armor, cooldown, the pickaxe rule and knockback. It reports a push
        /// factor of 0, so a CreatureObject takes the damage without being stunned.
        /// </summary>
        public void DealDamage(float damage)
        {
            if (!enabled) return;
            var dmg = (int)damage;
            SubtractHealth(dmg);
            EmitDamageParticle(dmg);
            FireHitEvents(0);
            AfterDamageDealt();
        }

        public void DealDamage(int damage, Vector2 damageOrigin, bool pickaxe = false, float pushForceFactor = 1)
        {
            if (!enabled) return;

            if (DamageCooldownActive)
                return;

            // Objects marked pickaxe-only ignore every other kind of hit through this overload.
            if (pickaxeOnly && !pickaxe)
                return;

            damageTimer = damageDuration;

            var dmg = CalculateNetDamage(damage);
            EmitDamageParticle(dmg);
            EmitHitEffectParticles(damageOrigin);

            SubtractHealth(dmg);

            if (rigidBody)
            {
                // The push points from the damage origin through this object, with a length equal
                // to pushForceFactor.
                var knockbackVector = ((Vector2)transform.position - damageOrigin).normalized * pushForceFactor * 1;
                rigidBody.AddForce(knockbackVector, ForceMode2D.Impulse);
            }

            FireHitEvents(pushForceFactor);
            AfterDamageDealt();
        }

        /// <summary>
        /// Armor applies only to objects with a PlayerInventoryScript; every other receiver takes
        /// the full damage. Defense is the sum of DamageResistence over the valid clothing stacks
        /// in the armor slots.
        /// </summary>
        int CalculateNetDamage(int damage)
        {
            int damageReduction = 0;
            int defenseAmount = 0;

            if (plyInvScr != null)
            {
                ArmorInventory armor = plyInvScr.PlayerInventory.ArmorInventory;

                for (int i = 0; i < armor.Size; i++)
                {
                    ItemStack stack = armor.GetStack(i);
                    if (stack.IsValid && stack.ItemType is ClothingItem clothing)
                    {
                        var reduction = clothing.DamageResistence;
                        defenseAmount += reduction;
                    }
                }
            }

            if (defenseAmount >= 20)
            {
                // At 20 or more defense the reduction is ceil(defense/4 + 0.1) + 5; for example
                // defense 20 gives ceil(5.1) + 5 = 11. From 1 to 19 it is ceil(defense/2 + 0.1);
                // for example defense 10 gives ceil(5.1) = 6.
                damageReduction = Mathf.CeilToInt(defenseAmount / 4f + 0.1f) + 5;
            }
            else if (defenseAmount >= 1)
            {
                damageReduction = Mathf.CeilToInt(defenseAmount / 2f + 0.1f);
            }

            // Every hit still does at least 1 damage; for example 3 damage against a reduction of
            // 6 gives 1.
            return Mathf.Max(damage - damageReduction, 1);
        }

        void EmitHitEffectParticles(Vector2 damageOrigin)
        {
            // The effect spawns 0.3 units from the center, toward the damage origin.
            if (hitFx) Instantiate(hitFx, (Vector3)((Vector2)transform.position + (damageOrigin - (Vector2)transform.position).normalized * 0.3f), Quaternion.identity);
        }

        void EmitHitEffectParticles_WithKnockbackVector(Vector2 knockbackVector)
        {
            if (hitFx) Instantiate(hitFx, (Vector3)((Vector2)transform.position + -knockbackVector.normalized * 0.3f), Quaternion.identity);
        }

        void FireHitEvents(float pushForceFactor)
        {
            // The C# event goes first; CreatureObject subscribes to it to stun and play its hit
            // sound. The UnityEvent is for inspector-wired listeners.
            OnAfterDamageHit?.Invoke(pushForceFactor);
            OnHitEvent.Invoke();
        }

        void SubtractHealth(int netDamage)
        {
            // The value is read before damage, so a creature already at zero counts as already
            // dead.
            alreadyDead = creatureObject && creatureObject.Health.value == 0;
            // An invulnerable creature takes no damage here; it falls through to the breakable
            // branch, which only acts when a BreakableObject is present.
            if (creatureObject && !creatureObject.Invulnerable)
            {
                creatureObject.Health.DealDamage(netDamage);
            }
            else if (breakableObject)
            {
                breakableObject.Health.DealDamage(netDamage);
            }
        }

        void EmitDamageParticle(int netDamage)
        {
            if (showDamageIndicator && GameState.current.gameDefines.damageIndicator)
            {
                var particle = Instantiate(GameState.current.gameDefines.damageIndicator).GetComponent<DamageParticle>();
                particle.transform.position = transform.position;
                particle.InitParticle(netDamage.ToString());
            }
        }

        void AfterDamageDealt()
        {
            if (breakableObject)
            {
                // A breakable at zero or less health is broken and marked destroyed, which also
                // triggers the cleanup block below; otherwise it gets its damaged reaction.
                if ((int)breakableObject.Health <= 0)
                {
                    breakableObject.OnBroken();
                    SetTargetDestroyed();
                }
                else
                {
                    breakableObject.OnDamaged();
                }
            }

            if (creatureObject && !alreadyDead)
            {
                if (creatureObject.Health.value == 0)
                {
                    if (CompareTag("Player"))
                    {
                        // The player's death is deferred to a coroutine and is not marked
                        // destroyed, so the cleanup block below does not run for the player.
                        StartCoroutine(PlayerDied());
                    }
                    else
                    {
                        SetTargetDestroyed();

                        var beh = GetComponent<BehaviorTree>();
                        var mover = GetComponent<CharacterMover>();
                        var rb = GetComponent<Rigidbody2D>();

                        if (beh != null)
                        {
                            beh.DisableBehavior();
                            beh.enabled = false;
                            mover.Halt();
                            // Disabling this component makes later enabled-checked DealDamage
                            // calls do nothing on the corpse.
                            enabled = false;
                        }
                    }
                    OnDeath?.Invoke();
                    OnDeathEvent.Invoke();

                    var tdc = GetComponentInChildren<TopDownConstraint>();
                    // Releasing the hold on position lets the body fall or settle once dead.
                    if (tdc != null)
                        tdc.HoldPosition = false;

                    if (spriteAnimator)
                    {
                        spriteAnimator.SetAnimation("death", false);
                        spriteAnimator.SetLooping(false);
                    }
                }
                else
                {
                    if (hitSplatterDecal)
                    {
                        Instantiate(hitSplatterDecal,
                            GameUtil.RandomPositionInRange(transform.position, 0.5f, 0.5f),
                            Quaternion.identity);
                    }

                    if (hitGib)
                    {
                        Instantiate(hitGib,
                            GameUtil.RandomPositionInRange(transform.position, 0.1f, 0.1f),
                            Quaternion.identity)
                            .GetComponent<GibObject>().Spawn();
                    }

                    if (spriteAnimator)
                    {
                        spriteAnimator.SetAnimation("stun", false);
                    }

                    if (blinker)
                    {
                        blinker.Blink();
                    }
                }
            }

            // Runs once, for a broken object or a dead non-player creature. It stops behavior,
            // spawns drops 0.15 units above the body, hides objects and the shadow, and optionally
            // freezes the rigidbody's position.
            if (TargetDestroyed && !alreadyDead)
            {
                // remove behaviour
                if (behaviorTree)
                {
                    behaviorTree.DisableBehavior();
                }

                if (dropOnDeath != null)
                {
                    foreach (var drop in dropOnDeath)
                    {
                        Instantiate(drop,
                            transform.position + Vector3.up * 0.15f,
                            Quaternion.identity);
                    }
                }

                foreach (var obj in disableOnDeath)
                {
                    obj.gameObject.SetActive(false);
                }

                if (shadowTransform && hideShadowOnDeath)
                {
                    shadowTransform.gameObject.SetActive(false);
                }

                if (stopMovementOnDeath)
                {
                    rigidBody.constraints = RigidbodyConstraints2D.FreezePosition;
                }
            }
        }

        void SetTargetDestroyed()
        {
            targetDestroyed = true;
        }

        IEnumerator PlayerDied()
        {
            // The short delay lets the death animation start before items scatter and the death
            // screen appears.
            yield return new WaitForSeconds(0.2f);

            var plrinv = PlayerObject.Client.PlayerInventory;
            var maxDrops = 5;
            var spawnedItems = 0;
            // Scans main inventory slots 0 to 27, skipping the selected hotbar slot and empty
            // slots. At most 5 stacks are spawned, each flung in a random direction at 2.5 to 4.5
            // units per second.
            for (var i = 0; i < 28 && spawnedItems < maxDrops; i++)
            {
                if (i == plrinv.HotbarSelection) continue;
                var item = plrinv.MainInventory.GetSlot(i).ItemStack;
                if (!item.IsValid) continue;
                var type = item.ItemType;
                var obj = GameUtil.SpawnItem(PlayerObject.Client.transform.position, type, item.StackSize);
                obj.GetComponent<Rigidbody2D>().velocity = Rand.OnUnitCircle() * Random.Range(2.5f, 4.5f);
                spawnedItems++;
            }

            Game.SessionData.HandlePlayerDeath();
            DeathScreen.Show();
        }
    }
}
