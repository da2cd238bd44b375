/*
 * Runs a delayed explosion for a creature. Explode starts a countdown and turns the component on,
 * and Update counts it down. When the countdown passes zero, the blast shakes the camera, hides
 * the listed parts, releases the spawner's creatures with a random push and a stun, throws gib
 * prefabs, and then turns the component off again.
 */
using UnityEngine;
using BelowTheStone;

public class CreatureExplode : MonoBehaviour
{
    [SerializeField] CreatureEntitySpawner spawnerCreature;
    [SerializeField] Transform[] hideOnExplode;
    [SerializeField] float explosionDelay;

    [Header("Camera Shake")]
    [SerializeField] CameraShake.ShakeInfo cameraShakeInfo;
    [SerializeField] bool cameraShake;

    [Header("Gibs")]
    [SerializeField] bool spawnGibs;
    [SerializeField] GameObject[] gibPrefabs;
    [SerializeField] RangeInt gibsAmount = new RangeInt(1,2);

    float delayTimer;

    void Start()
    {
        // The component stays off until Explode is called, so Update's countdown does not run by
        // itself.
        enabled = false;
    }

    public void Update()
    {
        delayTimer -= Time.deltaTime;
        // With an explosionDelay of 0, the first Update after Explode already goes below zero and
        // fires.
        if(delayTimer < 0)
        {
            _Explode();
        }
    }

    public void Explode()
    {
        enabled = true;
        delayTimer = explosionDelay;
    }

    void _Explode()
    {
        if(cameraShake)
        {
            CameraShake.Shake(cameraShakeInfo);
        }
        foreach(Transform t in hideOnExplode)
        {
            t.gameObject.SetActive(false);
        }

        if(spawnerCreature)
        {
            // The stun callback is set before spawning, so it is in place for the creatures this
            // call produces.
            spawnerCreature.postSpawnDelegate = SpawnStun;
            spawnerCreature.SpawnAllEntities();
        }

        if(spawnGibs)
        {
            int amountToSpawn = gibsAmount.Value;
            for(int i = 0; i < amountToSpawn; i++)
            {
                GameObject go = Instantiate(gibPrefabs[Random.Range(0, gibPrefabs.Length)], (Vector3)GameUtil.RandomPositionInRange(transform.position, 0.1f, 0.1f), Quaternion.identity);
                go.GetComponent<GibObject>().Spawn();
            }
        }
        
        // Turning off again stops Update from exploding a second time, and a later Explode call
        // re-arms it.
        enabled = false;
    }

    /// <summary>
    /// Scatters a freshly spawned creature. It shifts the creature up to 0.1 units along a random
    /// direction, pushes it with a force between 4 and 8 in another random direction, and stuns it.
    /// </summary>
    void SpawnStun(CreatureObject creatureObject)
    {
        // Move away 
        creatureObject.transform.position += (Vector3)GameUtil.RandomDir * Random.Range(-0.1f, 0.1f);
        creatureObject.GetComponent<Rigidbody2D>().AddForce(GameUtil.RandomDir * Random.Range(4f, 8f));
        creatureObject.Stun(1);
    }
}
