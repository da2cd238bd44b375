/*
 * Plays three kinds of pooled ambient audio around the listener: one-shot random sounds scheduled
 * by a coroutine, background ambience, and looping water sounds placed in newly loaded chunks.
 * Awake fills three static pools from prefabs, stores itself as the static instance the static
 * placement methods read clip lists from, and subscribes to chunk load and unload events. The
 * one-shot and ambience pools are reused round-robin through their own static index, so a new
 * sound takes over the oldest slot. The water pool instead skips busy nearby sources, and a static
 * dictionary maps chunk positions to their water source so unloading can stop it.
 */
using BelowTheStone.LevelSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    public class AmbientSoundController : MonoBehaviour
    {
        public AudioEditorPlayer audioSourcePrefab;
        public AudioSource environmentSoundSourcePrefab;

        public List<AudioClip> ambientSoundList;

        public List<AudioClip> soundList;

        public List<AudioClip> waterAmbientSounds;

        /// <summary>
        /// Twenty one-shot sources cycled by PlaceAudioSource; a slot that is still playing is
        /// simply reassigned.
        /// </summary>
        private static AudioEditorPlayer[] audioSources = new AudioEditorPlayer[20];
        private static int nextAudioSource = 0;

        private static AudioEditorPlayer[] backgroundAmbientSounds = new AudioEditorPlayer[5];
        private static int nextAmbientSound = 0;

        /* Environment sounds are locational sounds in the environment that loop.
         * E.g. dripping water, creepy wind, buzzing electricity */
        private static AudioSource[] environmentSounds = new AudioSource[40];
        private static int nextEnvironmentSound = 0;
        /// <summary>
        /// Holds at most one water source per chunk position, and each source sits under at most
        /// one key.
        /// </summary>
        private static Dictionary<ChunkPosition, AudioSource> waterSoundsInChunks = new();

        private AudioSource source;
        private MusicController musicSystem;
        private Transform playerTransform;

        private static AmbientSoundController current;

        private void Awake()
        {
            // The static placement methods read clip lists through this reference, so Awake must
            // run before any of them is called.
            current = this;
            playerTransform = FindObjectOfType<AudioListener>().transform;
            source = GetComponent<AudioSource>();

            musicSystem = transform.root.GetComponentInChildren<MusicController>();

            //Instatiate audio sources
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = Instantiate(audioSourcePrefab);
            }

            for (int i = 0; i < backgroundAmbientSounds.Length; i++)
            {
                backgroundAmbientSounds[i] = Instantiate(audioSourcePrefab);
            }

            for (int i = 0; i < environmentSounds.Length; i++)
            {
                environmentSounds[i] = Instantiate(environmentSoundSourcePrefab);
            }

            //clearing dictionary (this script lives between scene reloads and dictionaries are static)
            waterSoundsInChunks.Clear();

            // A looping ambient sound at half volume starts at the listener's position and is
            // parented under the root object.
            AudioEditorPlayer spawnAudio = PlaceAmbientSound(playerTransform.position);
            spawnAudio.AudioSource.volume = 0.5f;
            spawnAudio.transform.parent = transform.root;
            spawnAudio.AudioSource.loop = true;

            StartCoroutine(NextSoundTimer());
            BelowTheStone.LevelSystem.ChunkLoader.OnAfterChunkLoaded += HandleChunkLoad;
            BelowTheStone.LevelSystem.ChunkLoader.OnAfterChunkUnloaded += HandleChunkUnload;
        }

        private void OnDestroy()
        {
            LevelSystem.ChunkLoader.OnAfterChunkLoaded -= HandleChunkLoad;
            LevelSystem.ChunkLoader.OnAfterChunkUnloaded -= HandleChunkUnload;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Finds the next unused AudioSource in environmentSounds
        /// </summary>
        /// <returns></returns>
        private static AudioSource FindNextUnusedEnvironmentSoundSource()
        {
            // Starts at the current index and advances past sources that are both playing and
            // within 50 units of this controller; a stopped or distant source is reused.
            AudioSource source = environmentSounds[nextEnvironmentSound];

            int sanity = 0;

            //skip sound sources that are currently being used
            while (source.isPlaying
                && Vector2.Distance(current.transform.position, source.transform.position) < 50.0f
                && sanity < 10)
            {
                nextEnvironmentSound = (nextEnvironmentSound + 1) % environmentSounds.Length;
                source = environmentSounds[nextEnvironmentSound];

                sanity++;
            }

            //if all our sources are being used,
            if (sanity >= 10) return null;

            return source;
        }

        public static AudioEditorPlayer PlaceAudioSource(Vector2 position)
        {
            AudioEditorPlayer player = audioSources[nextAudioSource];
            player.gameObject.SetActive(true);
            player.transform.position = position;
            // Random.Range with int arguments excludes the upper bound, so any clip in the list
            // can be chosen; an empty list makes the indexer throw.
            player.AudioSource.clip = current.soundList[UnityEngine.Random.Range(0, current.soundList.Count)];
            player.AudioSource.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
            player.AudioSource.Play();
            nextAudioSource = (nextAudioSource + 1) % audioSources.Length;
            return player;
        }

        public static AudioEditorPlayer PlaceAmbientSound(Vector2 position)
        {
            AudioEditorPlayer player = backgroundAmbientSounds[nextAmbientSound];
            player.gameObject.SetActive(true);
            player.transform.position = position;
            player.AudioSource.clip = current.ambientSoundList[UnityEngine.Random.Range(0, current.ambientSoundList.Count)];
            // Playback starts somewhere in the first quarter of the clip, e.g. a 40 s clip starts
            // between 0 and 10 s, so repeated placements don't sound identical.
            player.AudioSource.time = player.AudioSource.clip.length * UnityEngine.Random.Range(0f, 0.25f);
            player.AudioSource.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
            player.AudioSource.Play();
            nextAmbientSound = (nextAmbientSound + 1) % backgroundAmbientSounds.Length;

            return player;
        }

        public static AudioSource PlaceWaterSound(Vector2 position)
        {
            AudioSource source = FindNextUnusedEnvironmentSoundSource();
            if (source == null) return null;
            source.gameObject.SetActive(true);
            source.transform.position = position;
            source.clip = current.waterAmbientSounds[UnityEngine.Random.Range(0, current.waterAmbientSounds.Count)];
            source.time = 0f;
            source.pitch = UnityEngine.Random.Range(0.7f, 0.9f);
            source.loop = true;
            source.volume = 0.2f;
            source.Play();

            // Advancing past the chosen slot makes the next search start at the following source.
            nextEnvironmentSound = (nextEnvironmentSound + 1) % environmentSounds.Length;

            return source;
        }

        private IEnumerator NextSoundTimer()
        {
            yield return new WaitForSeconds(Random.Range(1.0f, 5f));
            while (true)
            {
                // The int Random.Range(2, 4) yields 2 or 3 and is re-drawn on every loop test, so
                // the burst length varies.
                for (int i = 0; i < Random.Range(2, 4); i++)
                {
                    // Each sound is placed 5 to 15 units from the listener in a random direction.
                    PlaceAudioSource(playerTransform.position + (Vector3)Rand.OnUnitCircle() * Random.Range(5f, 15));
                    yield return new WaitForSeconds(Random.Range(0.5f, 0.75f));
                }

                yield return new WaitForSeconds(Random.Range(5.0f, 15));
            }
        }

        private void HandleChunkLoad(ChunkObject chunkObject, Chunk chunkData)
        {
            // Samples up to four random blocks. A sound is placed only for a non-solid water tile
            // and then with 20% chance per sampled tile, and the first success ends the search.
            for (int i = 0; i < 4; i++) //try at least 4 times to find a water tile
            {
                Vector2Int blockPosition = Rand.PointIn2DRange(0, 7, 0, 7);
                BlockTileData tileData = chunkData.GetBlockData(blockPosition);
                //If waterTile is null, it will throw an error because compairing to null also calls a getter of the object which Chunks doesn't
                if (tileData.WaterTile != null && tileData.WaterTile.isSolid == false && Random.value < 0.2f)
                {
                    AudioSource newSource = AmbientSoundController.PlaceWaterSound(ChunkUtil.GetWorldPositionFromChunk(chunkData, blockPosition));
                    if (newSource != null)
                    {
                        // The reused pool source may still be registered under another chunk, so
                        // that entry is removed first to keep one key per source; Add still throws
                        // if this chunk position is already present.
                        foreach (KeyValuePair<ChunkPosition, AudioSource> entry in waterSoundsInChunks)
                        {
                            if (entry.Value == newSource)
                            {
                                waterSoundsInChunks.Remove(entry.Key);
                                break;
                            }
                        }
                        waterSoundsInChunks.Add(chunkData.ChunkPosition, newSource);
                    }
                    break; //stop searching after if we place a new sound source
                }
            }
        }

        private void HandleChunkUnload(ChunkObject chunkObject, Chunk chunkData)
        {
            if (waterSoundsInChunks.Remove(chunkData.ChunkPosition, out AudioSource source))
            {
                // Stopping makes isPlaying false, so FindNextUnusedEnvironmentSoundSource can hand
                // this source out again; it stays active in the pool.
                source.Stop();
                source.transform.position = Vector2.zero;
            }
        }
    }
}
