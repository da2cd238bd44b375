/*
 * Damages, pushes and breaks blocks within the circle given by blastArea. With timedExplosion on,
 * Start waits explosionDelay and then runs the sequence: Explode applies its effects once, then
 * sound, camera shake and three outward waves of particles follow before the object is destroyed.
 * Explode2 runs the same sequence at once. Damage falls off linearly with distance. Colliders
 * without a damage receiver but with a rigidbody get a fixed impulse instead. Blocks inside the
 * circle's bounding square are broken, cracked or randomly cracked according to distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelowTheStone;
using BelowTheStone.LevelSystem;

public class Explosion : MonoBehaviour
{
    [SerializeField] bool timedExplosion = true;
    [SerializeField] float explosionDelay = 2.0f;
    [SerializeField] float maxDamage;
    [SerializeField] SoundEffectGroup explosionSound;
    [SerializeField] GameObject explosionParticleSystem;
    [SerializeField] SoundEffectPlayer soundPlayer;
    [SerializeField] float screenShake = 0.2f;

    [SerializeField] bool breakBlocks = true;

    [SerializeField] CircleCollider2D blastArea;

    // Start is called before the first frame update
    void Start()
    {
        if (timedExplosion)
        {
            StartCoroutine(StartTimedExplosion(explosionDelay));
        }
    }

    IEnumerator StartTimedExplosion(float delay)
    {
        yield return new WaitForSeconds(delay);
        Explode();

        soundPlayer.PlaySoundEffect(explosionSound);
        // The sound player is handled here, before the Destroy at the end of the sequence.
        soundPlayer.DetachAndDestroyAfterSoundEnd();

        Instantiate(explosionParticleSystem, transform.position, Quaternion.identity);

        CameraShake.Shake(screenShake, 25, 2.5f, CameraShake.ShakeInfo.Easing.easeOut);
        yield return new WaitForSeconds(0.2f);
        // The waves are 1 burst at the centre, then 4 on a circle of radius 1.0 after 0.2 s, then
        // 8 on radius 1.75 after another 0.2 s.
        for (int i = 0; i < 4; i++)
        {
            Vector2 particlePos = (Vector2)transform.position + Rand.OnUnitCircle() * 1.0f;
            Instantiate(explosionParticleSystem, particlePos, Quaternion.identity);
        }
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < 8; i++)
        {
            Vector2 particlePos = (Vector2)transform.position + Rand.OnUnitCircle() * 1.75f;
            Instantiate(explosionParticleSystem, particlePos, Quaternion.identity);
        }

        Destroy(gameObject, 0.1f);
    }

    public void Explode()
    {
        // Results go into the shared PhysUtil.overlapResults buffer, which the loop below reads.
        Physics2D.OverlapCollider(blastArea, PhysUtil.hitboxFilter, PhysUtil.overlapResults);

        foreach (var col in PhysUtil.overlapResults)
        {
            GameObject hitRootObject = col.GetRootObject();
            DamageReciever damageReciever = hitRootObject.FindMainComponentInObject<DamageReciever>();
            if (damageReciever)
            {
                float dist = Vector2.Distance(hitRootObject.transform.position, transform.position);
                // InverseLerp(radius, 0, dist) is 1 at the centre, 0 at the edge, and clamps to 0
                // beyond it. For example, with maxDamage 100, radius 4 and dist 1, damage is 75.
                // The distance is measured to the hit root object, not to the collider.
                int damage = (int)(maxDamage * Mathf.InverseLerp(blastArea.radius, 0f, dist));
                damageReciever.DealDamage(damage, transform.position, false, 10);
            }
            else if (col.attachedRigidbody)
            {
                // A fixed impulse of magnitude 10 pushes directly away from the explosion centre,
                // whatever the distance.
                Vector2 pushDir = (col.attachedRigidbody.position - (Vector2)transform.position).normalized;

                pushDir *= 10;

                col.attachedRigidbody.AddForce(pushDir, ForceMode2D.Impulse);
            }
        }

        // Destroy blocks
        if (breakBlocks)
        {
            // min.y plus size.y is the top edge, so this corner is (min.x, max.y), and flooring
            // then adding 0.5 snaps it to a tile centre. For example, radius 2 at (10.3, 5.7)
            // gives (8.5, 7.5) and a bottom-right of (12.5, 3.5), which is a 5 by 5 tile square.
            Vector2 tileTopLeft = blastArea.bounds.min;
            tileTopLeft.y += blastArea.bounds.size.y;
            tileTopLeft = new Vector2(Mathf.Floor(tileTopLeft.x), Mathf.Floor(tileTopLeft.y)) + new Vector2(0.5f, 0.5f);

            Vector2 tileBotRight = blastArea.bounds.max;
            tileBotRight.y -= blastArea.bounds.size.y;
            tileBotRight = new Vector2(Mathf.Floor(tileBotRight.x), Mathf.Floor(tileBotRight.y)) + new Vector2(0.5f, 0.5f);

            for (float i = tileTopLeft.y; i >= tileBotRight.y; i--)
            {
                for (float j = tileTopLeft.x; j <= tileBotRight.x; j++)
                {
                    Vector2 blockWorldPos = new Vector2(j, i);
                    BlockPosition blockPos = new BlockPosition(blockWorldPos);

                    float dist = Vector2.Distance(blockWorldPos, transform.position);
                    // For radius 2, tiles closer than 1.8 break and tiles from 1.8 to 2 crack by
                    // 5. Corner tiles outside the circle have a 25% chance of cracking by 3.
                    if (dist < blastArea.radius * 0.9)
                    {
                        LevelManager.CurrentLevel.BreakBlock(blockPos);
                    }
                    else if (dist < blastArea.radius)
                    {
                        LevelManager.CurrentLevel.CrackBlock(blockPos, 5);
                    }
                    else
                    {
                        if (Random.Range(0, 1.0f) < 0.25f)
                        {
                            LevelManager.CurrentLevel.CrackBlock(blockPos, 3);
                        }
                    }
                }
            }
        }
    }

    public void Explode2()
    {
        StartCoroutine(StartTimedExplosion(0));
    }
}
