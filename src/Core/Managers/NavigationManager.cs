/*
 * Shows the view controllers. Navigate loads a view's prefab from Resources and puts a copy on the UI
 * holder's default canvas: a Root view replaces every shown view, a Modal one is stacked on top.
 * The views live under the UI holder, a child of the persistent GameManager, so they outlast a scene
 * load until the next scene navigates its own root. LoadScene covers the load with the scene
 * transition curtain, which sits on its own canvas above the views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Core.Managers
{
    public class NavigationManager : MonoBehaviour
    {
        private UIHolder uiHolder;
        /// <summary>
        /// Shown views, bottom first; the first one is the root when a root was navigated.
        /// </summary>
        private readonly List<NavigationItem> items = new List<NavigationItem>();
        private SceneTransitionViewController sceneTransition;
        private bool isLoadingScene;

        public void Initialize(UIHolder uiHolder)
        {
            this.uiHolder = uiHolder;
        }

        public NavigationItem Navigate(string resourcePath, NavigationType type)
        {
            Debug.Log("NavigationManager.Navigate: " + resourcePath + " (" + type + ")");

            if (type == NavigationType.Root)
            {
                // A new root replaces the old one and everything stacked on it.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    DestroyItem(items[i]);
                }
                items.Clear();
            }

            var item = new NavigationItem()
            {
                gameObject = InstantiateView(resourcePath, uiHolder.defaultUiCanvas.transform)
            };
            item.gameObject.transform.SetAsLastSibling();
            items.Add(item);
            return item;
        }

        public void HideNavigationItem(NavigationItem item)
        {
            if (item == null || !items.Remove(item))
            {
                return;
            }

            DestroyItem(item);
        }

        public void LoadScene(string sceneName, SceneTransitionType transitionType)
        {
            if (isLoadingScene)
            {
                Debug.Log("NavigationManager.LoadScene: " + sceneName + " ignored, a scene is already loading");
                return;
            }

            Debug.Log("NavigationManager.LoadScene: " + sceneName + " (" + transitionType + ")");
            isLoadingScene = true;
            StartCoroutine(LoadSceneWithCurtain(sceneName));
        }

        private IEnumerator LoadSceneWithCurtain(string sceneName)
        {
            if (sceneTransition == null)
            {
                sceneTransition = InstantiateView(SceneTransitionViewController.ResourcePath, uiHolder.sceneTransitionCanvas.transform)
                    .GetComponent<SceneTransitionViewController>();
            }
            sceneTransition.gameObject.SetActive(true);

            bool curtainShown = false;
            sceneTransition.ShowCurtain(true, () => curtainShown = true);
            while (!curtainShown)
            {
                yield return null;
            }

            SceneManager.LoadScene(sceneName);
            // The new scene starts while the curtain still covers it.
            yield return null;

            bool curtainHidden = false;
            sceneTransition.HideCurtain(true, () => curtainHidden = true);
            while (!curtainHidden)
            {
                yield return null;
            }

            sceneTransition.gameObject.SetActive(false);
            isLoadingScene = false;
        }

        private GameObject InstantiateView(string resourcePath, Transform canvas)
        {
            var prefab = (GameObject)Resources.Load(resourcePath, typeof(GameObject));
            if (prefab == null)
            {
                Debug.LogError("NavigationManager: no view prefab at " + resourcePath);
            }
            return Instantiate(prefab, canvas, false);
        }

        private void DestroyItem(NavigationItem item)
        {
            if (item.gameObject != null)
            {
                Destroy(item.gameObject);
            }
        }
    }
}
