/*
 * Waits the configured number of seconds after Start, then loads nextScene with a fade through the
 * GameManager's NavigationManager.
 */
using UnityEngine;
using System.Collections;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC
{
    public class CountDownThenLoad : MonoBehaviour
    {
        public float seconds;
        public string nextScene;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }

        // Use this for initialization
        void Start()
        {
            // Started by name, so this string must match the CountDown method name.
            StartCoroutine("CountDown");
        }

        IEnumerator CountDown()
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the wait.
            yield return new WaitForSeconds(seconds);

            NavigationManager.LoadScene(nextScene, SceneTransitionType.FadeInOut);
        }
    }
}
