/*
 * Turns a special block into a collapsing wall. The first hit reported by the sibling
 * SpecialOreLogic detaches that logic from its block and starts a coroutine. The coroutine shakes
 * the camera, plays a quake sound, and repeatedly picks random tiles within 5 blocks to crack or
 * drop rocks onto. It then ends the shake and waits for the sound before destroying the object.
 */
using UnityEngine;

namespace BelowTheStone
{
    [RequireComponent(typeof(SpecialOreLogic))]
    public class WeakWall : MonoBehaviour
    {
        [SerializeField] private SoundEffectGroup earthQuakeSound;
        [SerializeField] private GameObject fallingRockPrefab;
        
        /// <summary>
        /// Makes later hits do nothing, so the collapse runs only once.
        /// </summary>
        private bool collapseActivated;

        private SpecialOreLogic ore;
        private void Awake()
        {
            ore = GetComponent<SpecialOreLogic>();
            ore.OnBlockHit += OnHitWall;
        }

        private void OnHitWall()
        {
            if (!collapseActivated)
            {
                collapseActivated = true;
                
                // Now that this block has been activated, it doesnt' need a listener anymore.
                ore.DetachFromBlock();

                // Unity's overloaded bool is false once this object has been destroyed, and a
                // coroutine cannot be started on a destroyed object.
                if (!this)
                {
                    Debug.LogError($"WeakWall is being invoked even through it has been destroyed!");
                }
                else
                {
                    StartCoroutine(StartWallCollapse());
                }
            }
        }

        private System.Collections.IEnumerator StartWallCollapse()
        {
            CameraShake.ShakeData cameraShake = CameraShake.ControlledShake(0.2f, 60.0f, 1.0f);

            SoundEffectPlayer sound = GetComponentInChildren<SoundEffectPlayer>();
            AudioSource quakeAudioSource = sound.PlaySoundEffect(earthQuakeSound);
            
            // Delay before any rock falls.
            yield return new WaitForSeconds(0.5f);
            
            // 48 rounds of two tiles each, 0.1 seconds apart, is up to 96 rocks over about 4.8
            // seconds.
            const int ROCKS_TO_FALL = 48;

            for (int i = 0; i < ROCKS_TO_FALL; i++)
            {
                FireQuakeOnTile();
                FireQuakeOnTile();
                
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(1.0f);

            cameraShake.EndShake();

            // Keeps the object alive until the quake audio stops, checking every 0.1 seconds.
            while (quakeAudioSource.isPlaying)
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            Destroy(this.gameObject);
        }

        private void FireQuakeOnTile()
        {
            // Select random tile to crack.
            BlockPosition crackPoint = ore.BlockPosition.Position + Rand.PointIn2DRange(-5, 5, -5, 5);

            bool spawnRock = false;
            bool blockDestroyed = false;
            
            // Set the tile to crack here.
            try
            {
                // Check if tile is air, no need to break it.
                spawnRock = LevelSystem.LevelManager.CurrentLevel.GetBlockState(crackPoint).IsAir;
                
                if (!spawnRock)
                {    
                    // A solid tile takes 10 crack damage, and it gets a rock only if that destroys
                    // it.
                    blockDestroyed = LevelSystem.LevelManager.CurrentLevel.CrackBlock(crackPoint, 10.0f);
                }
                
                // If block destroyed or  already an air block.
                if (blockDestroyed || spawnRock)
                {  
                    Instantiate(fallingRockPrefab, crackPoint.BlockCenterPosition, Quaternion.identity);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
