/*
 * Startup scene. Once GameManager is ready, it turns the screen to landscape if it is portrait or
 * unknown and keeps the device from sleeping. It then shows the logo view modally, and when that
 * view calls back it loads the main scene with a fade.
 */
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Game.Scenes
{
	public class InitialScene : MonoBehaviour
	{
        NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
		bool IsReady { get { return GameManager.Instance.IsReady; } }

		void Start()
		{
			StartCoroutine(LoadInitialScene());
		}

		IEnumerator LoadInitialScene()
		{
			while (!IsReady)
			{
				yield return null;
			}

			FixAndroidScreenOrientation();
            SetupDevice();

			NavigationItem navigationItem = NavigationManager.Navigate(SolteRiaLogoViewController.ResourcePath, NavigationType.Modal);
			SolteRiaLogoViewController viewController = navigationItem.gameObject.GetComponent<SolteRiaLogoViewController>();
			// The logo view runs this callback when it is finished; only then does the main scene
			// load.
			viewController.SetControllerData(navigationItem, () =>
			{
				NavigationManager.LoadScene(SceneNames.MAIN, SceneTransitionType.FadeInOut);
			});
		}

		void FixAndroidScreenOrientation()
		{
			// Setting LandscapeLeft first forces landscape, and switching to AutoRotation
			// afterwards lets the screen rotate again among the orientations the player settings
			// allow.
			if (Screen.orientation == ScreenOrientation.Unknown || Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}

        void SetupDevice()
        {
            // NeverSleep keeps the display on for the rest of the session, since nothing here
            // resets it.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
	}
}
