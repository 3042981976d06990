/*
 * Waits until GameManager is ready, then builds the campaign level-info screen. It adds a
 * CampaignLevelInfoController to this object and opens the view as the navigation root. The
 * controller and view are linked both ways, and the controller also receives the inspector
 * cameras, zombie storage and settings.
 */
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.CampaignLevelInfo;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Game;

namespace LORRETEC.Game.Scenes
{
    public class CampaignLevelInfoScene : MonoBehaviour
    {
        [Header("Main")]
		public ZombieInfoCamera[] zombieInfoCameras;
        public ZombieInfoStorage zombieStorage;

        [Header("Settings")]
        public CampaignLevelInfoSceneSettings settings;

        DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        

        bool IsReady { get { return GameManager.Instance.IsReady; } }

        void Start()
        {
            StartCoroutine(LoadLevelInfoScene());
        }

        IEnumerator LoadLevelInfoScene()
        {
            while (!IsReady)
            {
                yield return null;
            }

            CampaignLevelInfoController controller = gameObject.AddComponent<CampaignLevelInfoController>();
            NavigationItem navigationItem = NavigationManager.Navigate(CampaignLevelInfoViewController.ResourcePath, NavigationType.Root);
            CampaignLevelInfoViewController view = navigationItem.gameObject.GetComponent<CampaignLevelInfoViewController>();
            // The controller is initialized with the view before the view receives the controller.
            controller.Initialize(view, zombieInfoCameras, zombieStorage, settings);
            view.Initialize(controller);
        }
    }
}
