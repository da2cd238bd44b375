/*
 * Spawns entities around a point at random intervals for a fixed lifetime, then destroys itself.
 * Start snaps to the target and builds a weighted picker from attackEntities. Each Update ages the
 * area and counts down to the next wave. A wave can re-centre on the target, picks a random count
 * and tries one random point per entity. A point outside the level or on a non-air block is
 * skipped.
 */
using System.Collections.Generic;
using BelowTheStone;
using BelowTheStone.LevelSystem;
using BelowTheStone.Util;
using UnityEngine;

public class AttackArea : MonoBehaviour
{
    [Header("Area Physical Properties")] 
    public GameObject targetObject;
    public bool followTarget;
    public List<PickableItem<EntityType>> attackEntities;
    /// <summary>
    /// Built in Start from attackEntities, so changes made to that list later are not seen by the
    /// picker.
    /// </summary>
    private SimpleArrayPicker<EntityType> attackEntitiesPicker;
    public float radius;
    public float duration;
    public float attackDelayMin;
    public float attackDelayMax;
    public int objectsPerAttackMin = 1;
    public int objectsPerAttackMax = 1;
    private float timer;
    /// <summary>
    /// Starts at zero, so the first Update after Start fires a wave at once.
    /// </summary>
    private float attackTimer;
    
    void Start()
    {
        timer = 0;
        attackTimer = 0;

        if(targetObject)
            transform.position = targetObject.transform.position;

        attackEntitiesPicker = new SimpleArrayPicker<EntityType>(attackEntities);
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The lifetime check runs before the wave logic, so no wave is spawned on the frame the
        // area expires.
        if (timer > duration)
        {
            Destroy(gameObject);
            return;
        }

        attackTimer -= Time.deltaTime;
        if (attackTimer <= 0f)
        {
            // The float overload of Random.Range includes both ends, so the delay lies anywhere in
            // [attackDelayMin, attackDelayMax].
            attackTimer = Random.Range(attackDelayMin, attackDelayMax);

            if (targetObject && followTarget)
                transform.position = targetObject.transform.position;
            
            // The int overload of Random.Range excludes its upper bound, so the +1 makes the
            // maximum reachable: min 1 and max 3 give 1, 2 or 3.
            int objectCount = Random.Range(objectsPerAttackMin, objectsPerAttackMax + 1);
            
            Debug.LogFormat("Spawning {0} of the attack.", objectCount);

            for (int i = 0; i < objectCount; i++)
            {
                Debug.LogFormat("attackEntitiesPicker.TotalItems: {0}.", attackEntitiesPicker.TotalItems);
                if (attackEntitiesPicker.TotalItems > 0)
                {
                    // The offset is Rand.OnUnitCircle scaled by a distance between 0 and radius,
                    // added to the area's current position.
                    Vector2 spawnPoint = transform.position + (Vector3)(Rand.OnUnitCircle() * Random.Range(0f, radius));
                    
                    // A rejected point is not retried, so a wave can spawn fewer entities than
                    // objectCount, or none at all.
                    if(!LevelManager.CurrentLevel.IsPointInLevel(spawnPoint))
                        continue;
                    
                    Debug.LogFormat("The point {0} is in the level.", spawnPoint);
                    
                    BlockPosition point = LevelUtil.ToBlockPosition(spawnPoint);
                    bool placedBlockIsAir = LevelManager.CurrentLevel.levelGrid.GetBlockTile(point).BlockState.IsAir;
                    
                    if(!placedBlockIsAir)
                        continue;
                    
                    Debug.LogFormat("The BlockPosition {0} is Air.", point);
                    
                    EntityType attackEntityType = attackEntitiesPicker.Pick();
                    Debug.LogFormat("attackEntityType selected is {0}.", attackEntityType.NameID);
                            
                    LevelUtil.CreateAndSpawnEntity(attackEntityType, spawnPoint);
                }
            }
        }
    }
}
