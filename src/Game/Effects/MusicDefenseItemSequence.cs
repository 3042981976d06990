/*
 * Plays a music clip that freezes enemies and their spawner, lets towers fire again after a delay,
 * and restores everything when the clip ends. StartSequence stores the enemy list, spawner and
 * tower modifiers, and EndEffect later undoes what was applied to them. Update checks the audio
 * source's playback time each frame. While the sequence is active, TimeManager status changes mute
 * or unmute music through SoundManager and set the clip's pitch to the time scale. EndEffect runs
 * when the clip finishes or stops, or when the component is disabled, and then hands the object
 * back to ObjectPoolManager.
 */
using System.Collections.Generic;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.Effects
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicDefenseItemSequence : MonoBehaviour
    {
        private const string MODIFICATOR_ID = "MusicDefenseItem";
        /// <summary>
        /// float.MaxValue is passed as a duration for the spawn pause and the enemy slowdown, so
        /// both last until EndEffect removes them.
        /// </summary>
        private const float STOP_TIME = float.MaxValue;
        private const float DANCE_TIMING = 5;
        /// <summary>
        /// Seconds of clip playback before towers may fire again. It is compared with
        /// audioSource.time, so it is measured along the clip rather than in game time.
        /// </summary>
        private const float TOWERS_TIMING = 5;

        public AudioClip audioClip;

        public ObjectPoolManager ObjectPoolManager => GameManager.Instance.ObjectPoolManager;

        public SoundManager SoundManager => GameManager.Instance.SoundManager;

        public TimeManager TimeManager => GameManager.Instance.TimeManager;

        private AudioSource audioSource;
        private bool isActiveSequence;
        private List<Enemy> enemies;
        private EnemySpawn spawn;
        private TowerModifiers towerModifiers;
        private bool towersIsOn;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            TimeManager.TimeStatusChanged += TimeStatusChanged;
        }

        private void OnDisable()
        {
            TimeManager.TimeStatusChanged -= TimeStatusChanged;

            // This guard keeps EndEffect from running when no sequence was started; in that case
            // its stored references were never assigned.
            if (isActiveSequence)
                EndEffect();
        }

        private void Update()
        {
            if (!isActiveSequence)
                return;

            // towersIsOn makes this switch happen once. For example, at clip time 5.02 s canFiring
            // becomes true, and later frames skip this block.
            if (!towersIsOn && audioSource.time >= TOWERS_TIMING)
            {
                towersIsOn = true;
                towerModifiers.canFiring = true;
            }

            // The isPlaying check also ends the effect if playback stops before the clip length is
            // reached.
            if (audioSource.time >= audioSource.clip.length || !audioSource.isPlaying)
            {
                EndEffect();
            }
        }

        public void StartSequence(List<Enemy> enemies, EnemySpawn spawn, TowerModifiers towerModifiers)
        {
            isActiveSequence = true;

            towersIsOn = false;
            this.enemies = enemies;
            this.spawn = spawn;
            this.towerModifiers = towerModifiers;
            // Towers stay off until Update reaches TOWERS_TIMING, because towersIsOn was just
            // reset to false.
            towerModifiers.canFiring = towersIsOn;

            // The current status is applied at once, so mute and pitch are correct from the start.
            // isActiveSequence must already be true, because the handler ignores calls without it.
            TimeStatusChanged( TimeManager.GetCurrentTimeStatus());

            SoundManager.PlaySoundInterruptible(audioSource, audioClip, audioSource.volume);

            spawn.AddPauseTime(STOP_TIME);

            foreach (var enemy in enemies)
            {
                // The slowdown is registered under MODIFICATOR_ID so that EndEffect can reset the
                // same modifier through ModifySlowdown.
                enemy.Slowdown(MODIFICATOR_ID, 100, STOP_TIME);
                enemy.SetWalkingAnimation(false);
            }
        }

        private void EndEffect()
        {
            isActiveSequence = false;

            towerModifiers.canFiring = true;
            SoundManager.MuteMusic(false);
            spawn.RemovePauseTime();

            foreach (var enemy in enemies)
            {
                // Dead enemies are skipped, so only living ones get their slowdown cleared and
                // their walking animation back.
                if (!enemy.GetHealth().IsDead)
                {
                    enemy.ModifySlowdown(MODIFICATOR_ID, 0);
                    enemy.SetWalkingAnimation(true);
                }
            }

            // Pooling happens last, after towers, music, spawner and enemies are restored.
            Unspawn();
        }

        private void Unspawn()
        {
            ObjectPoolManager.Unspawn(gameObject);
        }

        private void TimeStatusChanged(GameTimeType gameTime)
        {
            if (isActiveSequence)
            {
                // Music is muted while the game is not paused and unmuted on pause. The pitch
                // follows Time.timeScale, so the clip slows or halts with game time.
                SoundManager.MuteMusic(!(gameTime == GameTimeType.Pause));
                audioSource.pitch = Time.timeScale;
            }
        }
    }
}
