using System;
using System.Collections;
using System.Collections.Generic;
using BelowTheStone.LevelSystem;
using BelowTheStone.Databases;
using UnityEngine;

namespace BelowTheStone
{
    public class EscapeSequence : MonoBehaviour
    {
        [SerializeField] int maxSpawnPoints = 3;
        [SerializeField] RangeFloat spawnPointDistanceToSpawnArea = new RangeFloat(5f, 10f);
        [SerializeField] float spawnInterval = 5f;
        [SerializeField] int rockPiecesToSpawn = 4;

        [SerializeField] EscapePodArea escapePodArea;
        [SerializeField] GameObject escapePodObject;
        [SerializeField] MusicController musicController;
        
        [SerializeField] CreatureEntitySpawner creatureSpawner;

        [Header("Prefabs")]
        [SerializeField] private GameObject blockBreakParticles;
        [SerializeField] private GameObject gibRockPiece;

        List<Vector3> spawnPoints = new List<Vector3>();

        int totalSpawnEventsOccurred;

        float spawnTimer;

        enum State {off, setup, running, ended}
        State state = State.off;

        public bool Started => state != State.off;

        CameraShake.ShakeData shakeData;

        public static EscapeSequence Current {get; private set;}

        void Start()
        {
            Current = this;
            spawnTimer = spawnInterval * 0.7f;
        }

        void Update()
        {
            if (state != State.running) return;
            if (creatureSpawner.SpawnedCount >= creatureSpawner.MaxEntitiesAtOnce) return;

            spawnTimer += Time.deltaTime;

            if (spawnTimer >= spawnInterval)
            {
                int numSpawns = 2; //Only spawn 2 concurrently
                if (totalSpawnEventsOccurred > 0)
                    numSpawns = 5; //Spawn 5 concurrently
                
                for (int i = 0; i < numSpawns; i++)
                {
                    Vector3 spawnPosition = GetSpawnPosition();
                    
                    creatureSpawner.SpawnPosition = spawnPosition;
                    creatureSpawner.SpawnEntity(0);
                }
                
                totalSpawnEventsOccurred += 1;

                spawnTimer = 0;
            }

            if (shakeData != null)
            {
                shakeData.strength = Mathf.Lerp(0.01f, 0.1f, escapePodArea.Progress);
            }
        }

        /// <summary>
        /// Finds a place to put an escape zone RELATIVE TO THE CURRENT PLAYER POSITION
        /// </summary>
        /// <returns>Whether an escape sequence was successfully summoned.</returns>
        public bool TryFindPlaceToPutEscapeZone()
        {
            Level level = LevelManager.CurrentLevel;
            
            //The origin for this escape sequence is the current player position
            Vector2 summonOrigin = PlayerObject.Client.transform.position;

            var attempts = 0;
            var placementSucceeded = false;

            while (!placementSucceeded)
            {
                // Get a random unit circle from 0 to 1 and multiply it by a radius of 10
                // This is done to add a bit of randomness and make the escape capsule a little more unpredictable
                // ... it also can't be too far away
                Vector2 randomNearbyOffset = Rand.OnUnitCircle() * 10; 
                
                Vector2 position = summonOrigin + randomNearbyOffset;
                
                //Continually generate new positions until it works
                placementSucceeded = level.levelGrid.IsPointInLevel(position) && level.levelGrid.GetBlockTile(new BlockPosition(position)).WaterTile == null;

                if (placementSucceeded)
                {
                    //Spawning succeeded.
                    Current.PlaceEscapeZone(position);
                }

                //Only allow up to 100 different retries to prevent an infinite loop
                attempts += 1;
                if (attempts > 100)
                {
                    break;
                }
            }

            return placementSucceeded;
        }

        //Places the escape sequence starter down and carves out nearby tiles
        public bool PlaceEscapeZone(Vector2 summonPosition)
        {
            Level level = LevelManager.CurrentLevel;

            BlockPosition positionGrid = new BlockPosition(summonPosition);

            //First, carve out the area around this position
            for (int y = -5; y <= 3; y++)
            {
                for (var x = -4; x <= 4; x++)
                {
                    //This determines whether or not the blocks actually get cleared or not
                    if ((x == -4 || x == 4) && (y == -5 || y == 3)) continue;
                    
                    var offset = new BlockPosition(x, y);
                    var currPos = positionGrid + offset;

                    BlockTileData block = level.levelGrid.GetBlockTile(currPos);

                    level.SetBlock(currPos, block, Blocks.AIR);
                }
            }

            //Then, place the pod in the center of this hole
            Vector2 centerPos = positionGrid.BlockCenterPosition + (Vector2.down * 0.5f);
            transform.position = centerPos;
            escapePodObject.transform.position = centerPos;
            escapePodArea.transform.position = centerPos;

            escapePodArea.Show();

            return true;
        }

        public void Complete()
        {
            SetState(State.ended);

            if (shakeData != null)
            {
                CameraShake.Shake(0.5f, 20, 1, CameraShake.ShakeInfo.Easing.easeOut);
                shakeData.EndShake();
                shakeData = null;
            }

            musicController.PickNewSong();
            creatureSpawner.KillAll(true);
        }

        public void StartSequence()
        {
            SetState(State.setup);

            //At the start, choose 3 locations that are outside the spawn area that it will spawn in.
            for (int i = 0; i < maxSpawnPoints; i++)
            {
                var dir = new Vector2(UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(0.1f, 1f));

                if (UnityEngine.Random.value < 0.5f) dir.x *= -1;
                if (UnityEngine.Random.value < 0.5f) dir.y *= -1;
                
                dir.Normalize();
                
                Vector2 spawnPoint = (Vector2) escapePodArea.transform.position + dir * spawnPointDistanceToSpawnArea.Value;
                
                //Make sure we're not going to spawn these things inside of water
                if (LevelManager.CurrentLevel.GetTile(new BlockPosition(spawnPoint)).WaterTile == null) //No water on this block
                {
                    spawnPoints.Add(spawnPoint);
                }
                else //Water is on this block. Set them farther away, closer to the middle.
                {
                    Vector2 nextSpawnPoint = (Vector2) escapePodArea.transform.position + dir * spawnPointDistanceToSpawnArea.Value * 0.5F;
                    if (LevelManager.CurrentLevel.GetTile(new BlockPosition(nextSpawnPoint)).WaterTile == null) //This one works. 
                    {
                        spawnPoints.Add(nextSpawnPoint);
                    }
                }
            }

            UI_ShortTextPresenter.DisplayText("The Caves Are Awakening!");
            StartCoroutine(StartWithDelay());
        }

        IEnumerator StartWithDelay()
        {
            yield return new WaitForSeconds(1.5f);

            shakeData = CameraShake.ControlledShake(0.05f, 80, 1f);
            musicController.PlayBattleSong();

            SetState(State.running);
        }

        void SetState(State newState)
        {
            state = newState;
        }

        Vector3 GetSpawnPosition()
        {
            if (spawnPoints.Count == 0) return escapePodArea.transform.position;

            Vector2 spawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];

            Vector2 dir = ((Vector2) escapePodArea.transform.position - spawnPoint).normalized;

            int safetyCount = 0;
            float prevDist = 1000f;

            do
            {
                Vector2 nextPos = spawnPoint + (safetyCount * dir);
                float dist = (nextPos - (Vector2) escapePodArea.transform.position).magnitude;

                if (dist > prevDist) break;

                prevDist = dist;

                bool brokeBlock = GameUtil.ClearBlockTile(nextPos, true);

                // clear surrounding tiles without spawning effects
                GameUtil.ClearBlockTile(nextPos + Vector2.right, false);
                GameUtil.ClearBlockTile(nextPos + Vector2.left, false);
                GameUtil.ClearBlockTile(nextPos + Vector2.up, false);
                GameUtil.ClearBlockTile(nextPos + Vector2.down, false);

                if (brokeBlock)
                {
                    CameraShake.Shake(0.2f, 60, 0.5f, CameraShake.ShakeInfo.Easing.sustained);

                    Instantiate(blockBreakParticles, nextPos, Quaternion.identity);

                    for (int i = 0; i < rockPiecesToSpawn; i++)
                    {
                        Instantiate(gibRockPiece, nextPos, Quaternion.identity);
                    }
                }

                safetyCount++;
            } while (safetyCount <= 100);

            return spawnPoint;
        }
    }
}
