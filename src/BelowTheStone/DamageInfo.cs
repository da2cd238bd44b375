// One hit handed to DamageReciever: its damage, the knockback impulse, and whether it ignores the damage cooldown.
using UnityEngine;

namespace BelowTheStone
{
    public struct DamageInfo
    {
        public float damage;
        public Vector2 knockbackForce;
        public bool silent;
    }
}
