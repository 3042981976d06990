/*
 * Keeps two separate states. The game time mode sets Unity's Time.timeScale and raises
 * TimeStatusChanged to every subscriber. Whether the application is running is updated by Unity's
 * focus, pause and quit callbacks, and is reported to a single handler only when it changes
 * between running and stopped. GetGameDeltaTime derives its step from unscaled time, so it follows
 * the stored mode rather than the time scale.
 */
using System;

using UnityEngine;

using LORRETEC.Core.Models;


namespace LORRETEC.Core.Managers
{
	public class TimeManager : MonoBehaviour
	{
		public delegate void TimeStatusChangedEventHandler(GameTimeType gameTime);
		public event TimeStatusChangedEventHandler TimeStatusChanged;

		GameTimeType previusTimeStatus = GameTimeType.Normal;
		GameTimeType currentTimeStatus = GameTimeType.Normal;

		ApplicationStatusType applicationStatusType;
		ApplicationStatusType ApplicationStatusType {
			set {
				// Paused and NotRunning are both stopped, so quitting while paused does not end the session twice.
				if ((applicationStatusType == ApplicationStatusType.Running) != (value == ApplicationStatusType.Running)) {
					applicationStatusType = value;
					if (applicationStatusChanged != null)
						applicationStatusChanged(applicationStatusType == ApplicationStatusType.Running);
				}
			}
		}

		Action<bool> applicationStatusChanged;

        #region MonoBehaviour

        void Start() {
			ApplicationStatusType = ApplicationStatusType.Running;
		}
        void OnApplicationFocus(bool hasFocus) {
			ApplicationStatusType = hasFocus ? ApplicationStatusType.Running : ApplicationStatusType.Paused;
		}
        void OnApplicationPause(bool pause) {
			ApplicationStatusType = pause ? ApplicationStatusType.Paused : ApplicationStatusType.Running;
        }
        void OnApplicationQuit() {
			ApplicationStatusType = ApplicationStatusType.NotRunning;
		}
    
        #endregion MonoBehaviour


		public void SetTimeStatus(GameTimeType newTimeStatus)
		{
			// The previous status is overwritten on every call, even when the new status equals
			// the current one, so setting the same status twice makes both equal.
			previusTimeStatus = currentTimeStatus;
			currentTimeStatus = newTimeStatus;

			switch (currentTimeStatus)
			{
				case GameTimeType.Normal:
					Time.timeScale = 1f;
					break;
				case GameTimeType.Pause:
					Time.timeScale = 0f;
					break;
				case GameTimeType.SpeedUp2:
					Time.timeScale = 2f;
					break;
				// Any other status keeps the existing time scale but is still stored and
				// announced.
				default:
					break;

			}

			if (TimeStatusChanged != null)
				TimeStatusChanged(currentTimeStatus);
		}

		public GameTimeType GetCurrentTimeStatus()
		{
			return currentTimeStatus;
		}

		public GameTimeType GetPreviusTimeStatus()
		{
			return previusTimeStatus;
		}

		/// <summary>
		/// Replaces any earlier handler rather than adding one. If this is set after Start, the
		/// initial switch to running has already passed unreported.
		/// </summary>
		public void SetApplicationStatusChanged(Action<bool> applicationStatusChangedHandler)
		{
			applicationStatusChanged = applicationStatusChangedHandler;
		}

		/// <summary>
		/// At 60 fps this returns about 0.0167 seconds in normal mode, 0.0333 in SpeedUp2 and 0
		/// while paused.
		/// </summary>
		public float GetGameDeltaTime()
		{
			switch (currentTimeStatus)
			{
				case GameTimeType.Pause:
					return 0f;
				case GameTimeType.SpeedUp2:
					return Time.unscaledDeltaTime * 2f;
				default:
					break;

			}

			return Time.unscaledDeltaTime;
		}
	}
}
