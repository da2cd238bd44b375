using UnityEngine;
using BelowTheStone;

/// <summary>
/// Sets the velocity of a particle system to targent a specific target
/// </summary>
public class ParticleEffectTargeter : MonoBehaviour
{
    private ParticleSystem ps;
    private ParticleSystem.Particle[] particles;

    private Transform target;
    /// <summary>
    /// We don't start following the particle system immediately, so other effects can play 
    /// first (like the brick pieces being juggled in the air)
    /// </summary>
    private float delayTimer;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        delayTimer = 0;
    }

    // Update is called once per frame
    void Update ()
    {
        if(delayTimer > 0)
        {
            delayTimer -= Time.deltaTime;
        }

        if (target != null && ps.isPlaying && delayTimer <= 0)
        {
            //create new array to match size of particle system
            particles = new ParticleSystem.Particle[ps.particleCount];

            //get the particles
            ps.GetParticles(particles);

            for (int i = 0; i < particles.Length; i++)
            {
                float prog = (particles[i].startLifetime - particles[i].remainingLifetime)*
                    (10*Vector3.Distance(target.position, particles[i].position));
                particles[i].velocity = (target.position - particles[i].position).normalized*prog;
            }

            //apply particles
            ps.SetParticles(particles, particles.Length);
        }
    }

    public void SetTarget(Transform newTarget, float delay)
    {
        target = newTarget;
        delayTimer = delay;
    }

    public void TargetPlayer(float delay)
    {
        SetTarget(PlayerObject.Client.transform.Find("Camera Focus"), delay);
    }
}
