/*
 * Projectile behaviour that damages and knocks back whatever it enters, filtered by its team. It
 * removes itself with an impact effect either on a trigger hit or when its top-down height
 * constraint reports reaching the ground.
 */
using UnityEngine;
using BelowTheStone;

public class ArrowProjectile : MonoBehaviour
{
    [SerializeField]
    private Team team = Team.neutral;

    [SerializeField]
    [HookRef]
    private TopDownConstraint topDown;

    [SerializeField]
    private GameObject impactParticlePrefab;

    public enum Team
    {
        player,enemy,neutral
    }

    private void Awake()
    {
        topDown.OnGroundHit += TopDown_OnGroundHit;
    }

    private void TopDown_OnGroundHit()
    {
        Instantiate(impactParticlePrefab, transform.position, Quaternion.identity);
        Destroy(gameObject, 0.1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player arrows pass through Player-tagged colliders, enemy arrows pass through everything
        // else, and neutral arrows hit anything.
        if (team == Team.player && collision.tag == "Player")
        {
            return;
        }
        else if(team == Team.enemy && collision.tag != "Player")
        {
            return;
        }

        DamageReciever receiver = collision.gameObject.GetRootObject().GetComponent<DamageReciever>();

        if(receiver)
        {
            // Velocity is read before Destroy so the knockback impulse of 6 points along the
            // arrow's travel direction; only dynamic bodies are pushed.
            Vector2 velocity = GetComponent<Rigidbody2D>().velocity;
            receiver.DealDamage(6, transform.position);

            if(collision.attachedRigidbody && collision.attachedRigidbody.bodyType == RigidbodyType2D.Dynamic)
            {
                collision.attachedRigidbody.AddForce(velocity.normalized*6,ForceMode2D.Impulse);
            }
        }

        Instantiate(impactParticlePrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
