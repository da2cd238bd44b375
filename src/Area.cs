/*
 * Picks a random entity prefab by weighted chance, where emptyWeight reserves a share of rolls
 * that yield nothing. Once a group's weight band is hit, one of its prefabs is chosen uniformly.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

[Serializable]
public class Area {
    [Serializable] struct AreaSpawn {
        public int weight;

        public GameObject[] entities;
    }

    [SerializeField]
    int emptyWeight;
    [SerializeField]
    [UsedImplicitly]
    AreaSpawn[] entitySpawns;
    
    int totalWeight = -1;
    
    public GameObject pickEntity() {
        // The total is rebuilt on each call. Example: empty 10 and groups of 5 and 15 give 30, so
        // rolls 0-4 pick group one, 5-19 group two, and 20-29 return null.
        totalWeight = emptyWeight;
        for (int i = 0; i < entitySpawns.Length; i++) {
            totalWeight += entitySpawns[i].weight;
        }

        int pickedWeight = UnityEngine.Random.Range(0, totalWeight);

        int counter = 0;
        
        for (int i = 0; i < entitySpawns.Length; i++) {
            AreaSpawn spawn = entitySpawns[i];
            counter += spawn.weight;
            if (pickedWeight < counter) {
                if (spawn.entities.Length == 1)
                    return spawn.entities[0];
                
                return spawn.entities[UnityEngine.Random.Range(0, spawn.entities.Length)];
            }
        }

        return null;
    }
}
