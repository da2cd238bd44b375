// J29: named effects played through the sound players at their volumes, mixer values from the config, music and ambience.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelowTheStone.Sound;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Each test builds its own players, controllers and assets through the base-class helpers,
    /// then checks the live AudioSource state they leave behind.
    /// </summary>
    public class SoundTests : FrameworkTest
    {
        [Fact]
        public void NamedEffectsPlayThroughTheChannelsAtTheSettingsVolumes()
        {
            // The mixer follows the config's volumes (linear to decibel).
            var mixer = ScriptableObject.CreateInstance<AudioMixer>();
            // Registered before Game.LoadAndInit so loading can find the mixer under that name.
            EngineHost.RegisterAsset("Mixer", mixer);
            Game.LoadAndInit();
            // Linear volumes become 20·log10(v) decibels: 1 gives 0 dB and 0.1 gives -20 dB. A
            // volume of 0 has no logarithm, and its level is expected at the floor of -80 dB.
            GameConfig.MasterVolume = 1f;
            GameConfig.MusicVolume = 0.5f;
            GameConfig.EffectsVolume = 0.1f;
            GameConfig.UIVolume = 0f;
            GameConfig.RelayConfigValuesToRespectivePlaces();
            // Only this first read checks that GetFloat found its parameter; the later results are
            // ignored.
            Assert.True(mixer.GetFloat("MasterVolume", out float master));
            Assert.Equal(0f, master, 3);
            mixer.GetFloat("MusicVolume", out float music);
            // The expected music level is 20·log10(0.45), about -6.94 dB, not the roughly -6.02 dB
            // that the 0.5 setting alone would give.
            Assert.Equal(20f * (float)System.Math.Log10(0.45), music, 3);
            mixer.GetFloat("EffectsVolume", out float effects);
            Assert.Equal(-20f, effects, 3);
            mixer.GetFloat("UIVolume", out float ui);
            Assert.Equal(-80f, ui);

            // The scene's game state holds a player per channel (each routed to its mixer group) and the sound bank.
            typeof(SoundBank).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // These bare groups serve only as identities, compared with Assert.Same against each
            // source's output.
            var uiGroup = new AudioMixerGroup();
            var effectsGroup = new AudioMixerGroup();
            // click lasts 1 s and dig 0.5 s (500 samples).
            AudioClip click = Clip("click"), dig = Clip("dig", 0.5f);
            var bank = ScriptableObject.CreateInstance<SoundBank>();
            // The different volumes, 0.6 and 0.9, show which group reached each source.
            bank.buttonClick = Group(0.6f, click);
            bank.wallBreak = Group(0.9f, dig);
            // Each player gets its output group and a pool of 2 sources, set before it wakes.
            GameObject uiPlayer = Make("UI Sounds", null, go => { Set(go.GetComponent<SoundEffectPlayer>(), "output", uiGroup); Set(go.GetComponent<SoundEffectPlayer>(), "pooledAudioSources", 2); }, typeof(SoundEffectPlayer));
            GameObject fxPlayer = Make("Effect Sounds", null, go => { Set(go.GetComponent<SoundEffectPlayer>(), "output", effectsGroup); Set(go.GetComponent<SoundEffectPlayer>(), "pooledAudioSources", 2); }, typeof(SoundEffectPlayer));
            // The game state is built after both players, so its fields point at objects that are
            // already awake.
            Make("Game State", null, go =>
            {
                var state = go.GetComponent<GameState>();
                state.soundPlayerUI = uiPlayer.GetComponent<SoundEffectPlayer>();
                state.soundPlayerEffects = fxPlayer.GetComponent<SoundEffectPlayer>();
                state.soundBank = bank;
                state.type = GameState.Type.kingdom;
            }, typeof(GameState));

            // A menu button's click plays the bank's click on the UI channel.
            GameObject button = Make("Button", null, go =>
            {
                // The label and background are set before the button wakes.
                Set(go.GetComponent<MenuLabelButton>(), "label", Label(go.transform));
                Set(go.GetComponent<MenuLabelButton>(), "background", go.AddComponent<UnityEngine.UI.Image>());
            }, typeof(MenuLabelButton));
            UnityEngine.InputSystem.HostInput.PointerClick(button);
            // GetComponentsInChildren(true) also searches inactive pooled sources; Single fails if
            // no source, or more than one, is playing.
            AudioSource uiSource = uiPlayer.GetComponentsInChildren<AudioSource>(true).Single(s => s.isPlaying);
            Assert.Same(click, uiSource.clip);
            // The source takes the group's volume of 0.6.
            Assert.Equal(0.6f, uiSource.volume);
            Assert.Same(uiGroup, uiSource.outputAudioMixerGroup);

            // An effect at a point plays on the effects channel, placed there.
            SoundPlayer.PlaySoundEffectAtPoint(SoundPlayer.SoundBank.wallBreak, new Vector2(3f, 4f));
            // The same check on the effects player.
            AudioSource fxSource = fxPlayer.GetComponentsInChildren<AudioSource>(true).Single(s => s.isPlaying);
            Assert.Same(dig, fxSource.clip);
            Assert.Equal(0.9f, fxSource.volume);
            Assert.Same(effectsGroup, fxSource.outputAudioMixerGroup);
            // The 2D point (3, 4) is placed at z = 0.
            Assert.Equal(new Vector3(3f, 4f, 0f), fxSource.transform.position);

            // AudioManager plays a clip at a position from its pool; it ends after the clip's length.
            GameObject sourcePrefab = Make("Audio Object", null, null, typeof(AudioSource));
            // Registered so the manager's pool can make sources from this prefab.
            EngineHost.RegisterAsset("Audio Object", sourcePrefab);
            // The prefab is set in wire, before AudioManager wakes.
            Make("Audio Manager", null, go => go.GetComponent<AudioManager>().audioObjectPrefab = sourcePrefab, typeof(AudioManager));
            AudioManager.PlaySound(dig, new Vector2(-1f, 2f), 0.3f);
            // All loaded sources are searched by clip and position, since the spawned source has
            // no known parent.
            AudioSource placed = Resources.FindObjectsOfTypeAll<AudioSource>().Single(s => s.clip == dig && s.transform.position == new Vector3(-1f, 2f, 0f));
            Assert.True(placed.isPlaying);
            Assert.Equal(0.3f, placed.volume);
            // Forty steps must outlast the clip's 0.5 s, after which the source has stopped.
            EngineHost.Step(40);
            Assert.False(placed.isPlaying);
        }

        [Fact]
        public void MusicAndAmbientControllersSwitchTheirClips()
        {
            // Main menu: after its first wait the music controller fades a menu song in; a battle song fades the menu song out.
            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.mainMenu);
            // Each song lasts 120 s, so none ends on its own during the test.
            AudioClip menuA = Clip("menu a", 120f), menuB = Clip("menu b", 120f), battle = Clip("battle", 120f);
            // Song lists are set before MusicController wakes.
            GameObject music = Make("Music", null, go =>
            {
                var mc = go.GetComponent<MusicController>();
                mc.mainMenuSongs = new List<AudioClip> { menuA, menuB };
                mc.battleSongList = new List<AudioClip> { battle };
            }, typeof(AudioSource), typeof(MusicController));
            AudioSource musicSource = music.GetComponent<AudioSource>();
            // Set after the controller wakes; both fades are expected to settle back at this 0.8.
            musicSource.volume = 0.8f;
            // The music is silent after 60 steps and playing by 300.
            EngineHost.Step(60);
            Assert.False(musicSource.isPlaying);
            EngineHost.Step(60 * 4);
            Assert.True(musicSource.isPlaying);
            // Either menu song may be chosen.
            Assert.Contains(musicSource.clip, new[] { menuA, menuB });
            EngineHost.Step(60 * 2);
            // Two more waits and the fade-in has reached 0.8.
            Assert.Equal(0.8f, musicSource.volume, 3);

            music.GetComponent<MusicController>().PlayBattleSong();
            EngineHost.Step(60);
            // Halfway through the fade-out, the volume lies between 0.3 and 0.7.
            Assert.InRange(musicSource.volume, 0.3f, 0.7f);
            EngineHost.Step(60 * 5);
            Assert.Same(battle, musicSource.clip);
            Assert.True(musicSource.isPlaying);
            // After the switch the battle song plays back at the full 0.8.
            Assert.Equal(0.8f, musicSource.volume, 3);

            // Ambience: a looping background sound at the listener, then random one-shots from its list around it.
            AudioClip wind = Clip("wind", 30f), drip = Clip("drip", 2f);
            // The listener at (5, 5) is the point the background sound and the one-shots are
            // measured from.
            var listener = new GameObject("Listener", typeof(AudioListener));
            listener.transform.position = new Vector3(5f, 5f, 0f);
            // Each prefab is registered under its name before the controller that spawns from it
            // is built.
            GameObject playerPrefab = Make("Ambient Player", null, null, typeof(AudioSource), typeof(AudioEditorPlayer));
            EngineHost.RegisterAsset("Ambient Player", playerPrefab);
            GameObject envPrefab = Make("Environment Source", null, null, typeof(AudioSource));
            EngineHost.RegisterAsset("Environment Source", envPrefab);
            // All four fields are set before AmbientSoundController wakes.
            Make("Ambience", null, go =>
            {
                var asc = go.GetComponent<AmbientSoundController>();
                asc.audioSourcePrefab = playerPrefab.GetComponent<AudioEditorPlayer>();
                asc.environmentSoundSourcePrefab = envPrefab.GetComponent<AudioSource>();
                asc.ambientSoundList = new List<AudioClip> { wind };
                asc.soundList = new List<AudioClip> { drip };
            }, typeof(AudioSource), typeof(AmbientSoundController));
            // Single fails unless exactly one loaded source holds the wind clip.
            AudioSource background = Resources.FindObjectsOfTypeAll<AudioSource>().Single(s => s.clip == wind);
            Assert.True(background.isPlaying && background.loop);
            Assert.Equal(new Vector3(5f, 5f, 0f), background.transform.position);
            // Waits 360 steps, giving the controller time for its first random one-shot.
            EngineHost.Step(60 * 6);
            // First is used because more than one drip may have spawned by then.
            AudioSource oneShot = Resources.FindObjectsOfTypeAll<AudioSource>().First(s => s.clip == drip);
            // The one-shot lands between 5 and 15 units from the listener.
            Assert.InRange(Vector2.Distance(oneShot.transform.position, listener.transform.position), 5f, 15f);
        }
    }
}
