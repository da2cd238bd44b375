/*
 * Chooses and cross-fades background music by game state: random menu songs, an entrance clip
 * followed by biome songs in caves, a fade-in in the kingdom, and battle songs on request. Awake
 * builds timers whose callbacks call the song pickers. Update ticks the timers and re-arms the
 * song timer with a random 30 to 150 second wait when the source is silent and the timer has
 * stopped. Start hooks biome changes to a five-second countdown. Every pick goes through
 * FadeToNewSong, which records currentSong so that repeats can be skipped.
 */
using BelowTheStone;
using System.Collections;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MusicController : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioSource musicSource => audioSource;

    public System.Collections.Generic.List<AudioClip> songList;
    public System.Collections.Generic.List<AudioClip> battleSongList;

    public AudioClip caveEntrance;

    public System.Collections.Generic.List<AudioClip> mainMenuSongs;

    private AudioClip currentSong;
    private Timer musicTimer;
    private Timer biomeCountdownTimer;
    private Unity.Mathematics.Random rand;

    [SerializeField]
    private float TimeTilNextSong = 0.0f;

    private float introAttenuation = 1.0f;

    private bool battleSong = false;

    private Coroutine fadeRoutine;
    private float fadeVolume;

    private void Awake()
    {
        // Seeded from the current Unix time in seconds. This generator sets the delays, while song
        // indices come from UnityEngine.Random.
        rand = new Unity.Mathematics.Random((uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        audioSource = GetComponent<AudioSource>();

        switch (BelowTheStoneMainLogic.CurrentGameState)
        {
            case GameState.Type.mainMenu:
                musicTimer = new Timer(rand.NextFloat(2.0f, 4.0f), false, () => {
                    PickNewSong(mainMenuSongs);
                });
                break;

            case GameState.Type.kingdom:
                // The kingdom gets no song timer. Starting at zero makes Update fade the volume up
                // over about three seconds.
                introAttenuation = 0.0f;
                break;

            case GameState.Type.cave:
                musicTimer = new Timer(rand.NextFloat(15.0f, 20.0f), false, () => {
                    PickNewBiomeSong();
                });
                break;
        }

        musicTimer?.StartTimer();

        biomeCountdownTimer = new Timer(5.0f, false, () => {
            PickNewBiomeSong();
        });
    }

    IEnumerator Start()
    {
        if (BelowTheStoneMainLogic.CurrentGameState == GameState.Type.cave)
        {
            yield return new WaitForSeconds(0.1f);
            PlaySong(caveEntrance);
        }

        yield return new WaitForSeconds(1.0f);
        musicTimer?.StartTimer();

        if (BelowTheStone.PlayerObject.Client)
        {
            BelowTheStone.PlayerObject.Client.OnBiomeChanged += StartBiomeCountdown;
        }
    }

    void Update()
    {
        // While a battle song is playing, the timers and the intro fade stay frozen until
        // PickNewSong() clears the flag.
        if (battleSong)
        {
            return;
        }

        if (musicTimer != null)
        {
            if (!audioSource.isPlaying && musicTimer.Stopped)
            {
                musicTimer.ResetTimer(rand.NextFloat(30.0f, 150.0f));
            }

            musicTimer.TickTimer();
            TimeTilNextSong = musicTimer.TimeRemaining;
        }

        if (biomeCountdownTimer != null)
        {
            biomeCountdownTimer.TickTimer();
        }

        if (introAttenuation < 1.0f)
        {
            // Rises by 1/3 per second, so the volume goes from 0 to 0.5 in about three seconds.
            introAttenuation += Time.deltaTime / 3.0f;
            introAttenuation = math.min(introAttenuation, 1.0f);
            audioSource.volume = introAttenuation * 0.5f;
        }
    }

    public void PlayBattleSong()
    {
        PickNewSong(battleSongList);
        battleSong = true;
    }

    private void PlaySong(AudioClip song)
    {
        currentSong = song;
        audioSource.clip = currentSong;
        PlaySong();
    }

    private void PlaySong()
    {
        audioSource.Play();
    }

    public void PickNewSong()
    {
        PickNewSong(songList);
        battleSong = false;
    }

    public void StartBiomeCountdown()
    {
        biomeCountdownTimer.ResetTimer(5.0f);
        // A biome change restarts the five-second countdown and pushes the regular song timer back
        // to a fresh random wait.
        musicTimer?.ResetTimer(rand.NextFloat(30.0f, 150.0f));
    }

    private void PickNewBiomeSong()
    {
        AudioClip newSong = BelowTheStone.PlayerObject.Client.CurrentBiome?.GetRandomSong();

        // If there is no biome, or the biome gives no song, a random general song plays instead.
        if (newSong == null)
        {
            PickNewSong(songList);
            return;
        }

        if (newSong == currentSong)
        {
            return;
        }

        StartFade(newSong);
    }

    private void PickNewSong(System.Collections.Generic.List<AudioClip> songList)
    {
        // The list must hold at least one clip. A pick equal to the current song steps to the next
        // index: with 3 songs, index 2 becomes 0, and a single-song list repeats.
        int song = UnityEngine.Random.Range(0, songList.Count);

        if (songList[song] == currentSong)
        {
            song = (song + 1) % songList.Count;
        }

        StartFade(songList[song]);
    }

    private void ResetSong()
    {
        audioSource.Stop();
        audioSource.Play();
    }

    private void StopSong()
    {
        audioSource.Stop();
    }

    private void StartFade(AudioClip song)
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }
        else
        {
            fadeVolume = audioSource.volume;
        }

        fadeRoutine = StartCoroutine(FadeToNewSong(song, 3.0f, 2.0f));
    }

    IEnumerator FadeToNewSong(AudioClip song, float fadeOutTime, float fadeInTime)
    {
        var startVolume = fadeVolume;
        if (audioSource.isPlaying)
        {
            // Fade-out speed is a share of the start volume, so from 0.5 with fadeOutTime 3 it
            // takes about three seconds to reach zero, whatever the start level.
            while (audioSource.volume > 0.0f)
            {
                audioSource.volume -= startVolume * Time.deltaTime / fadeOutTime;
                yield return null;
            }

            audioSource.Stop();
        }

        audioSource.volume = 0.0f;

        PlaySong(song);

        while (audioSource.volume < startVolume)
        {
            audioSource.volume += startVolume * Time.deltaTime / fadeInTime;
            yield return null;
        }

        audioSource.volume = startVolume;
        fadeRoutine = null;
    }
}
