/*
 * Plays a sound when a scroll list moves after the pointer has entered it. Entering arms a flag,
 * at most once per clip length, and the next scroll change uses up the flag and plays the clip.
 * Awake reuses or adds the PointerEnter entry before OnEnable registers both listeners, and
 * OnDisable removes them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui {
	[RequireComponent(typeof(ScrollRect))]
	[RequireComponent(typeof(EventTrigger))]
	public class SwipeSoundEffect : MonoBehaviour {

		public AudioClip soundEffect;

		private ScrollRect scrollRect;
		private EventTrigger eventTrigger;
		private EventTrigger.Entry entry;

		private UnityEngine.Events.UnityAction<Vector2> scrollEvent;

		private bool activePointer;
		private float soundEffectCooldown;
		private float activatedLastTime;

		private SoundManager SoundManager {
			get { return GameManager.Instance.SoundManager; }
		}

		private void Awake() {
			// The cooldown is the clip's length, so soundEffect must be assigned before Awake.
			soundEffectCooldown = soundEffect.length;
			scrollRect = GetComponent<ScrollRect>();
			eventTrigger = GetComponent<EventTrigger>();

			entry = eventTrigger.triggers.Find(t => t.eventID == EventTriggerType.PointerEnter);
			if (entry == null) {
				entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerEnter;
				eventTrigger.triggers.Add(entry);
			}

			scrollEvent += ScrollAction;
		}

		private void OnEnable() {
			scrollRect.onValueChanged.AddListener(scrollEvent);
			entry.callback.AddListener(PointerEnterAction);
		}

		private void OnDisable() {
			scrollRect.onValueChanged.RemoveListener(scrollEvent);
			entry.callback.RemoveListener(PointerEnterAction);
		}

		private void ScrollAction(Vector2 value) {
			if (activePointer) {
				activePointer = false;
				SoundManager.PlayUISound(soundEffect, true);
			}
		}

		private void PointerEnterAction(BaseEventData data) {
			// Unscaled time keeps the cooldown running while time is slowed or paused. With a 0.4
			// s clip, an entry at 10.0 arms the flag and an entry at 10.3 is ignored.
			if (activatedLastTime + soundEffectCooldown < Time.unscaledTime) {
				activatedLastTime = Time.unscaledTime;
				activePointer = true;
			}
		}

	}

}
