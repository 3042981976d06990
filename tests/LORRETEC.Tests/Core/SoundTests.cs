/*
 * Checks the SoundManager by reading volume, clip, pitch and playback straight off the
 * AudioSources it controls. Each test starts the game in its own TestWorld and requests clips made
 * by CoreGame.Clip. It then advances time with Engine.Run or Engine.Step so that fades can
 * progress before asserting. Volumes come from PlayerData and are pushed to the sources by
 * SetVolumesFromSettings, including to looped sounds started through PlaySoundLoop and not yet
 * stopped.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Tests.Core
{
    public class SoundTests
    {
        /// <summary>The manager's own sources: music, ambience, UI.</summary>
        private static AudioSource[] Sources(GameManager game) =>
            game.transform.Find("AudioSourcesHolder").GetComponents<AudioSource>();

        /// <summary>
        /// Routes to the ambience or music loop so one theory runs the same crossfade steps on both
        /// sources.
        /// </summary>
        private static void Play(SoundManager sound, bool ambience, AudioClip clip)
        {
            if (ambience) sound.PlayAmbience(clip);
            else sound.PlayMusic(clip);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SwitchingTheLoopFadesTheOldClipOutThenPlaysTheNew(bool ambience)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AudioSource source = Sources(game)[ambience ? 1 : 0];
            float volume = source.volume;
            AudioClip first = CoreGame.Clip("First"), second = CoreGame.Clip("Second");
            Play(game.SoundManager, ambience, first);
            Assert.True(source.isPlaying);
            Assert.Same(first, source.clip);

            // Switching clips fades the old one out first: 0.7 seconds in, the old clip still
            // plays at between 30% and 70% of its volume; by 1.5 seconds the new clip plays at the
            // full starting volume.
            Play(game.SoundManager, ambience, second);
            Engine.Run(0.7f);
            Assert.Same(first, source.clip);
            Assert.InRange(source.volume, volume * 0.3f, volume * 0.7f);

            Engine.Run(0.8f);
            Assert.Same(second, source.clip);
            Assert.True(source.isPlaying);
            Assert.Equal(volume, source.volume, 4);
        }

        [Fact]
        public void SameClipKeepsPlayingTheLastRequestDuringAFadeWinsAndNullStopsAtOnce()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AudioSource music = Sources(game)[0];
            AudioClip first = CoreGame.Clip("First");
            game.SoundManager.PlayMusic(first);
            Engine.Run(0.5f);

            // Asking for the clip already playing does not restart or fade it: the volume stays at
            // 0.5 and the source keeps its original clip.
            game.SoundManager.PlayMusic(CoreGame.Clip("First"));
            Engine.Step(0.1f);
            Assert.Equal(0.5f, music.volume, 4);
            Assert.Same(first, music.clip);

            // Second is requested and at once replaced by Third; after the fade only Third is
            // current.
            game.SoundManager.PlayMusic(CoreGame.Clip("Second"));
            AudioClip third = CoreGame.Clip("Third");
            game.SoundManager.PlayMusic(third);
            Engine.Run(1.5f);
            Assert.Same(third, game.SoundManager.GetCurrentMusicClip());

            // Null stops the music without any time passing and leaves no clip on the source.
            game.SoundManager.PlayMusic(null);
            Assert.False(music.isPlaying);
            Assert.Null(music.clip);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StopMusicFadesOrStopsAtOnce(bool withFade)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AudioSource music = Sources(game)[0];
            game.SoundManager.PlayMusic(CoreGame.Clip("Music"));

            // With a fade the music is still playing 0.1 seconds after the stop; without one it
            // has already stopped. Either way, once the fade time has passed the volume is back at
            // 0.5, the music setting.
            game.SoundManager.StopMusic(withFade);
            Engine.Step(0.1f);
            Assert.Equal(withFade, music.isPlaying);

            Engine.Run(1.5f);
            Assert.False(music.isPlaying);
            Assert.Equal(0.5f, music.volume, 4);
        }

        [Fact]
        public void VolumesComeFromThePlayerSettingsAndReachLoopedSounds()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AudioSource[] sources = Sources(game);
            // Defaults are 0.5 for music and 0.8 for the ambience and UI sources; a loop played at
            // scale 0.5 gets 0.8 × 0.5 = 0.4.
            Assert.Equal(new[] { 0.5f, 0.8f, 0.8f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });
            var loop = new GameObject("Loop").AddComponent<AudioSource>();
            game.SoundManager.PlaySoundLoop(loop, CoreGame.Clip("Loop"), 0.5f);
            Assert.Equal(0.4f, loop.volume, 4);

            PlayerData data = game.DataManager.PlayerData;
            data.musicVolume = 0.2f;
            data.soundVolume = 0.6f;
            // After new settings of 0.2 and 0.6 the loop is rescaled to 0.6 × 0.5 = 0.3.
            game.SoundManager.SetVolumesFromSettings();

            Assert.Equal(new[] { 0.2f, 0.6f, 0.6f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });
            Assert.Equal(0.3f, loop.volume, 4);
            // A stopped loop drops out of the updates: sound volume 1 would give 0.5, but it stays
            // at 0.3.
            game.SoundManager.StopSoundLoop(loop);
            data.soundVolume = 1f;
            game.SoundManager.SetVolumesFromSettings();
            Assert.False(loop.isPlaying);
            Assert.Equal(0.3f, loop.volume, 4);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UiSoundsPlayAsOneShotsOnTheUiSource(bool randomizePitch)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AudioSource ui = Sources(game)[2];
            AudioClip click = CoreGame.Clip("Click", 0.2f), tap = CoreGame.Clip("Tap", 0.2f);

            game.SoundManager.PlayUISound(click, randomizePitch);
            game.SoundManager.PlayUISound(tap, randomizePitch);

            // TakeLast(2) ignores earlier one-shots; both clips are on the UI source in request
            // order. Randomized pitch stays within 5% of 1.
            Assert.Equal(new[] { click, tap }, ui.PlayingOneShots.TakeLast(2));
            if (randomizePitch) Assert.InRange(ui.pitch, 0.95f, 1.05f);
            else Assert.Equal(1f, ui.pitch);
        }

        [Fact]
        public void OnlyTheTwoSourcesNearestTheListenerPlayStepsAndGroans()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            var far = new GameObject("Far").transform;
            var near = new GameObject("Near").transform;
            var middle = new GameObject("Middle").transform;
            far.position = new Vector3(0, 0, 30);
            near.position = new Vector3(0, 0, 2);
            middle.position = new Vector3(5, 0, 5);
            // By distance from the origin, near is 2, middle about 7.07 and far 30; near is then
            // registered a second time.
            foreach (Transform t in new[] { far, near, middle }) game.SoundManager.RegisterStepsAudioSource(t);
            game.SoundManager.RegisterStepsAudioSource(near);

            Engine.Run(1.1f);
            Assert.True(game.SoundManager.CanPlayStepSound(near));
            Assert.True(game.SoundManager.CanPlayGroanSound(middle));
            Assert.False(game.SoundManager.CanPlayStepSound(far));
            Assert.False(game.SoundManager.CanPlayGroanSound(far));

            // One unregister of near lets far play, so the duplicate registration does not keep
            // near among the nearest two.
            game.SoundManager.UnregisterStepsAudioSource(near);
            Assert.True(game.SoundManager.CanPlayStepSound(far));
        }
    }
}
