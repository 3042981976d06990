using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LORRETEC.Core.Models;


namespace LORRETEC.Core.Managers
{
	public class SoundManager : MonoBehaviour
	{
		const int STEPS_AUDIOSOURCE_LIST_LENGHT = 100;
		const float STEPS_AUDIOSOURCE_LIST_REFRESH_RATE = 1f;


		const int NUMBER_AUDIOSOURCE_FOR_STEPS_CAN_PLAY = 2;
		const int NUMBER_AUDIOSOURCE_FOR_GROAN_CAN_PLAY = 2;


		const float FADE_TIME = 1.4f;


		const float MUSIC_VOLUME_COEF = 1f;
		const float AMBIENCE_VOLUME_COEF = 1f;
		const float SOUND_VOLUME_COEF = 1f;

		const float LOW_PITCH_RANGE = 0.95f;
		const float HIGTH_PITCH_RANGE = 1.05f;


		AudioSource musicSource;
		AudioSource ambienceSource;
		AudioSource uiSource;

		Dictionary<AudioSource, AudioClip> nextClipsAfterFading;
		Dictionary<AudioSource, float> loopSounds;
		List<AudioSourceDistance> stepsAudioSourceDistances;

		Coroutine stepsAudioSourceCoroutine;
		WaitForSeconds stepsAudioSourceCoroutineTimer;
		
		private float zombieDeathClipPlayTime = 0f;
		
		private AudioListener CurrentAudioListener {
			get {
				if (currentAudioListener == null) {
					currentAudioListener = FindObjectOfType<AudioListener>();
				}
				return currentAudioListener;
			}
		}
		private AudioListener currentAudioListener;


		float musicVolume = 0.5f;
		public float MusicVolume
		{
			private get { return musicVolume * MUSIC_VOLUME_COEF; }
			set { musicVolume = value; SettingsUpdatedEvent(); }
		}
		float ambienceVolume = 0.5f;
		public float AmbienceVolume
		{
			private get { return ambienceVolume * AMBIENCE_VOLUME_COEF; }
			set { ambienceVolume = value; SettingsUpdatedEvent(); }
		}
		float soundVolume = 0.5f;
		public float SoundVolume
		{
			private get { return soundVolume * SOUND_VOLUME_COEF; }
			set { soundVolume = value; SettingsUpdatedEvent(); }
		}
		public PlayerData PlayerData => GameManager.Instance.DataManager.PlayerData;


		void Awake()
		{
			GameObject holder = new GameObject("AudioSourcesHolder");
			holder.transform.SetParent(gameObject.transform, false);

			musicSource = holder.AddComponent<AudioSource>();
			musicSource.loop = true;

			ambienceSource = holder.AddComponent<AudioSource>();
			ambienceSource.loop = true;

			uiSource = holder.AddComponent<AudioSource>();
			uiSource.loop = false;

			loopSounds = new Dictionary<AudioSource, float>();
			nextClipsAfterFading = new Dictionary<AudioSource, AudioClip>();

			stepsAudioSourceDistances = new List<AudioSourceDistance>(STEPS_AUDIOSOURCE_LIST_LENGHT);

			SettingsUpdatedEvent();
		}
		void OnEnable()
		{
			stepsAudioSourceCoroutineTimer = new WaitForSeconds(STEPS_AUDIOSOURCE_LIST_REFRESH_RATE);
			stepsAudioSourceCoroutine = StartCoroutine(StepsAudioSourceCoroutine());
		}
		void OnDisable()
		{
			StopCoroutine(stepsAudioSourceCoroutine);
		}


		public void SetVolumesFromSettings()
		{
			MusicVolume = PlayerData.musicVolume;
			AmbienceVolume = PlayerData.soundVolume;
			SoundVolume = PlayerData.soundVolume;
		}
		public void PlayMusic(AudioClip clip)
		{
			PlayLoopAudio(musicSource, clip);
		}
		public void PlayAmbience(AudioClip clip)
		{
			PlayLoopAudio(ambienceSource, clip);
		}
		public void StopMusic(bool withFadeTime)
		{
			StopLoopAudio(musicSource, withFadeTime);
		}
		public void StopAmbience(bool withFadeTime)
		{
			StopLoopAudio(ambienceSource, withFadeTime);
		}
		/// <summary>
		/// сыграть мелодию по запросу, НЕ может переписать звук, живущий в другом аудиосоурсе
		/// </summary>
		/// <param name="audioSource"> на каком аудиосоурсе играть/param>
		/// <param name="clip"> что играть</param>
		/// <param name="sourceVolume"> громкость от 0 до 1</param>
		public void PlaySound(AudioSource audioSource, AudioClip clip, float sourceVolume = 1f)
		{
			audioSource.volume = sourceVolume * SoundVolume;
			audioSource.clip = clip;
			audioSource.Play();
		}
		/// <summary>
		/// сыграть зацикленный звук по запросу, НЕ может переписать звук, живущий в другом аудиосоурсе
		/// </summary>
		/// <param name="audioSource"> на каком аудиосоурсе играть/param>
		/// <param name="clip"> что играть</param>
		/// <param name="sourceVolume"> громкость от 0 до 1</param>
		public void PlaySoundLoop(AudioSource audioSource, AudioClip clip, float sourceVolume = 1f)
		{
			audioSource.volume = sourceVolume * SoundVolume;
			audioSource.clip = clip;
			audioSource.loop = true;
			audioSource.Play();

			if (!loopSounds.ContainsKey(audioSource))
			{
				loopSounds.Add(audioSource, sourceVolume);
			}
		}
		/// <summary>
		/// остановить зацикленный звук с конкретного аудиосоурса
		/// </summary>
		/// <param name="audioSource"> на каком аудиосоурсе играть/param>
		public void StopSoundLoop(AudioSource audioSource)
		{
			audioSource.Stop();

			if (loopSounds.ContainsKey(audioSource))
			{
				loopSounds.Remove(audioSource);
			}
		}

		/// <summary>
		/// воспроизвести любой звук на источнике, прервав предыдущий
		/// </summary>
		public AudioSource PlaySoundInterruptible(AudioSource audioSource, AudioClip clip, float volume)
		{
			if (audioSource.isPlaying)
				audioSource.Stop();

			audioSource.clip = clip;
			audioSource.volume = volume * SoundVolume;

			audioSource.Play();

			return audioSource;
		}

		/// <summary>
		/// сыграть звук, совместное распоряжение AudioSource
		/// </summary>
		/// <param name="clip"> что играть</param>
		public void PlayUISound(AudioClip clip, bool randomizePitch = true)
		{
			if (randomizePitch)
			{
				uiSource.pitch = Random.Range(LOW_PITCH_RANGE, HIGTH_PITCH_RANGE);
			}
			else
			{
				uiSource.pitch = 1f;
			}
			uiSource.PlayOneShot(clip);
		}

		public AudioClip GetCurrentMusicClip()
		{
			return musicSource.clip;
		}

		#region Steps sound management functions
		/// <summary>
		/// этот метод должен вызываться из GameCharacter при Instantiate()
		/// </summary>
		public void RegisterStepsAudioSource(Transform audioSourceTransform)
		{
			int index = stepsAudioSourceDistances.FindIndex((AudioSourceDistance s) => { return s.audioSourceTransform == audioSourceTransform; });
			if (index == -1) // s такого еще не добавлен
			{
				stepsAudioSourceDistances.Add(new AudioSourceDistance() { audioSourceTransform = audioSourceTransform, distance = int.MaxValue });
			}
		}
		/// <summary>
		/// этот метод должен вызываться из GameCharacter при Destroy()
		/// </summary>
		public void UnregisterStepsAudioSource(Transform audioSourceTransform)
		{
			int index = stepsAudioSourceDistances.FindIndex((AudioSourceDistance s) => { return s.audioSourceTransform == audioSourceTransform; });
			if (index != -1) // s с таким трансформ существует
			{
				stepsAudioSourceDistances.RemoveAt(index);
			}
		}
		/// <summary>
		/// проба на проигрывания звука шагов на данном аудиосоурсе
		/// </summary>
		public bool CanPlayStepSound(Transform audioSourceTransform)
		{
			int index = stepsAudioSourceDistances.FindIndex((AudioSourceDistance s) => { return s.audioSourceTransform == audioSourceTransform; });
			return index < NUMBER_AUDIOSOURCE_FOR_STEPS_CAN_PLAY;
		}
		/// <summary>
		/// проба на проигрывания звука стона на данном аудиосоурсе
		/// </summary>
		public bool CanPlayGroanSound(Transform audioSourceTransform)
		{
			int index = stepsAudioSourceDistances.FindIndex((AudioSourceDistance s) => { return s.audioSourceTransform == audioSourceTransform; });
			return index < NUMBER_AUDIOSOURCE_FOR_GROAN_CAN_PLAY;
		}
		
		public bool CanPlayDeathSound()
		{
			return Time.time > zombieDeathClipPlayTime + 0.2f;
		}

		public void DeathSoundWasPlayed()
		{
			zombieDeathClipPlayTime = Time.time;
		}
		
		#endregion Steps sound management functions


		public void MuteMusic(bool mute)
		{
			musicSource.mute = mute;
		}

		/// <summary>
		/// настройки громкостей и треков для любых звуков
		/// воспроизводятся музыки и зациклированных звуков в зависимости от качества настроек
		/// </summary>
		void PlayLoopAudio(AudioSource source, AudioClip clip)
		{
			if (clip == null)
			{
				source.Stop();
				source.clip = null;

				return;
			}

			if (source.isPlaying) // если надо запустить новый звук/музыку плаваным акцентом
			{
				if (clip.name == source.clip.name && !nextClipsAfterFading.ContainsKey(source))
				{
					return; // звук еще не остановился и новый звук - такой же
				}

				if (nextClipsAfterFading.ContainsKey(source))
				{
					nextClipsAfterFading[source] = clip;
					return;
				}
				nextClipsAfterFading.Add(source, clip);
				StartCoroutine(StopLoopAudio(source, delegate ()
				{ // после того как проиграло предыдущий звук - всегда сюда
					if (nextClipsAfterFading.ContainsKey(source))
					{
						PlayAudioImmediately(source, nextClipsAfterFading[source]);
						nextClipsAfterFading.Remove(source);
					}
				}));
				return;

			}
			// если ничего не играет - играет сразу
			PlayAudioImmediately(source, clip);
		}

		/// <summary>
		/// остановка музыки/зацикленного звука на аудиосоурсе
		/// </summary>
		void StopLoopAudio(AudioSource source, bool withFadeTime)
		{
			if (withFadeTime)
			{
				StartCoroutine(StopLoopAudio(source, delegate () { }));
			}
			else
			{
				source.Stop();
			}
		}

		/// <summary>
		/// проиграть звук на источнике немедленно
		/// </summary>
		void PlayAudioImmediately(AudioSource source, AudioClip clip)
		{
			source.clip = clip;
			source.Play();
		}

		/// <summary>
		/// пауза между остановкой трека и воспроизведением следующего
		/// </summary>
		IEnumerator StopLoopAudio(AudioSource source, System.Action callback)
		{
			float time = 0;
			float deltaVolume = source.volume / FADE_TIME;
			while (time < FADE_TIME)
			{
				source.volume = (FADE_TIME - time) * deltaVolume;
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			source.Stop();

			SettingsUpdatedEvent();

			callback();
		}


		#region Steps sound management functions

		/// <summary>
		/// обновить массив дистанций до источников звуков, хождения зомби для этого класса
		/// </summary>
		void UpdateStepsAudioSourceDistances()
		{
			Vector3 listenerPos = CurrentAudioListener.transform.position;
			for (int i = 0; i < stepsAudioSourceDistances.Count; i++)
			{
				stepsAudioSourceDistances[i].distance = Vector3.Distance(stepsAudioSourceDistances[i].audioSourceTransform.position, listenerPos);
			}
			stepsAudioSourceDistances.Sort();
		}
		/// <summary>
		/// корутин для поддержки удобочитаемости и актуальности массива указателей на источники хождения зомби
		/// </summary>
		IEnumerator StepsAudioSourceCoroutine()
		{

			while (true)
			{
				UpdateStepsAudioSourceDistances();
				yield return stepsAudioSourceCoroutineTimer;
			}
		}
        #endregion Steps sound management functions



        /// <summary>
        /// пересмотр громкостей аудио а также при выходе из меню настроек
        /// </summary>
        void SettingsUpdatedEvent()
		{
			musicSource.volume = MusicVolume;
			ambienceSource.volume = AmbienceVolume;
			uiSource.volume = SoundVolume;

			foreach (var s in loopSounds)
			{
				if (s.Key != null)
				{
					s.Key.volume = s.Value * SoundVolume;
				}
			}
		}

		private class AudioSourceDistance : System.IComparable<AudioSourceDistance>
		{
			public Transform audioSourceTransform;      // указатель на аудиосоурс
			public float distance;                      // расстояние до этого соурса

			public int CompareTo(AudioSourceDistance other)
			{
				if (distance > other.distance)
				{
					return 1;
				}
				else if (distance < other.distance)
				{
					return -1;
				}
				else
				{
					return 0;
				}

			}
		}
	}
}
