/*
 * Destroys the root object once every child particle system found in Awake has stopped.
 */
using UnityEngine;

public class ParticleSystemDestroyer : MonoBehaviour
{
    private ParticleSystem[] prtSys;
    
    void Awake()
    {
        prtSys = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        bool allPartSysStopped = true;

        foreach (ParticleSystem ps in prtSys)
        {
            // Destroyed systems are skipped. With no systems left, or none found at all, the flag
            // stays true and the root is destroyed on the next Update.
            if (!ps)
            {
                continue;
            }
            allPartSysStopped &= ps.isStopped;
        }

        if (allPartSysStopped)
        {
            Destroy(transform.root.gameObject);
        }
    }
}
