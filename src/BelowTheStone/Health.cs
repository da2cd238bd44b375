/*
 * Holds current and maximum hit points as a serializable entity property that can be saved, cloned
 * and compared as an int. SetHealth and AddHealth clamp between 0 and the maximum, while
 * DealDamage only floors at 0. Clone and Copy make memberwise copies; since both fields are ints,
 * each copy is independent of the original.
 */
using System;
using UnityEngine;

namespace BelowTheStone
{
    [System.Serializable]
    public class Health : IHealth, IEntityProperty, ICopyable<Health>
    {
        [SerializeField] int health;
        [SerializeField] int maxHealth;

        public Health()
        {
            health = 0;
            maxHealth = -1;
        }

        public Health(int maxHealth)
        {
            var h = maxHealth;
            var mh = maxHealth;

            this.health = h;
            this.maxHealth = mh;
        }

        public int value => health;

        /// <summary>
        /// Fraction of full health; for example 15 of 20 gives 0.75.
        /// </summary>
        public float normalized => (float)health / maxHealth;

        public bool NoHealth => health <= 0;

        public int MaxHealth => maxHealth;

        public void SetHealth(int health)
        {
            this.health = Mathf.Clamp(health, 0, this.maxHealth);
        }

        public void AddHealth(int addAmount)
        {
            SetHealth(health + addAmount);
        }

        public void SetMaxHealth()
        {
            SetHealth(maxHealth);
        }

        public void DealDamage(int damage)
        {
            // The result never goes below zero; for example 5 health taking 8 damage leaves 0,
            // which makes NoHealth true.
            health = Mathf.Max(health - damage, 0);
        }

        public IEntityProperty Clone()
        {
            return (IEntityProperty)this.MemberwiseClone();
        }

        public ICopyable Copy()
        {
            return (ICopyable)this.MemberwiseClone();
        }

        public static implicit operator int(Health hp) => hp.health;
    }
}
