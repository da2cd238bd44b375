/*
 * Spawns projectileCount projectiles per call, each from the holder's root nudged along the aim,
 * with its own random angle and speed, and sets each up with the configured damage, hit force and
 * penetration.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class ItemFireProjectile : MonoBehaviour
    {
        [SerializeField] private GameObject firedProjectilePrefab;
        [SerializeField] private int projectileCount = 1;
        [SerializeField] private float projectileVelocity = 16;
        [SerializeField] private float projectileHitForce = 1;
        [SerializeField] private int projectileDamage;
        [SerializeField] private float projectileSpread;
        [Range(0f, 0.5f)][SerializeField] private float projectileVelocitySpread;
        [SerializeField] private int projectilePenetration;

        public void FireProjectile(Vector2 aimDirection)
        {
            for (int i = 0; i < projectileCount; i++)
            {
                EquippedItem itemBaseScript = GetComponent<EquippedItem>();

                // The offset is 0.75 times aimDirection, so its length scales with the aim vector.
                Vector2 position = (Vector2)itemBaseScript.GetHolderRoot().transform.position + aimDirection * 0.75f;
                Projectile projectile = Instantiate(firedProjectilePrefab, position, Quaternion.identity).GetComponent<Projectile>();

                // A fresh angle offset in [-projectileSpread, projectileSpread] is drawn per
                // projectile and applied through MathUtil.Rotate.
                float actualProjectileSpread = UnityEngine.Random.Range(-projectileSpread, projectileSpread);

                Vector2 projectileDirection = MathUtil.Rotate(aimDirection, actualProjectileSpread);
                Vector2 projectileEndPos = position + projectileDirection * 5;

                // Example: velocity 16 with velocity spread 0.25 gives a speed between 12 and 20.
                float projectileSpeed = projectileVelocity * (1f + UnityEngine.Random.Range(-projectileVelocitySpread, projectileVelocitySpread));

                projectile.Setup(itemBaseScript.GetHolderRoot(), projectileDamage, projectileSpeed, position, projectileEndPos, projectileHitForce);
                projectile.Penetration = projectilePenetration;
            }
        }
    }
}
