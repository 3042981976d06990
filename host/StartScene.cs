/*
 * The start as the Unity player would make it: the blank placeholder assets that the start path loads from
 * Resources, and the Initial scene (GameManager, InitialScene and the main camera). Engine scenes and art are
 * not part of the scripts, so these hold the components the scripts need and nothing else.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Host
{
    public static class StartScene
    {
        public const string InitialSceneName = "Initial";

        /// <summary>Built blank: only the main camera with its audio listener, as a new Unity scene holds.</summary>
        public const string MainMenuSceneName = "MainMenu";

        /// <summary>How long the logo's clip runs before its animation event fires.</summary>
        public const float LogoAnimationLength = 3f;

        /// <summary>Registers the start path's prefabs and the Initial scene, then asks for the Initial scene.</summary>
        public static void Prepare()
        {
            RegisterStartAssets();
            SceneManager.RegisterScene(InitialSceneName, BuildInitialScene);
            SceneManager.RegisterScene(MainMenuSceneName, BuildMainCamera);
            SceneManager.LoadScene(InitialSceneName);
        }

        public static void RegisterStartAssets()
        {
            Engine.Build(() =>
            {
                GameObject holder = Engine.CreateAsset("UIHolder");
                UIHolder uiHolder = holder.AddComponent<UIHolder>();
                uiHolder.gameCanvas = NewCanvas("GameCanvas", holder.transform);
                uiHolder.defaultUiCanvas = NewCanvas("DefaultUiCanvas", holder.transform);
                uiHolder.sceneTransitionCanvas = NewCanvas("SceneTransitionCanvas", holder.transform);
                Resources.Register(UIHolder.ResourcePath, holder);

                GameObject logo = Engine.CreateAsset("SolteRiaLogoViewController");
                logo.AddComponent<RectTransform>();
                SolteRiaLogoViewController logoController = logo.AddComponent<SolteRiaLogoViewController>();
                logoController.ralviMexLogoAnimationEvent = Child(logo, "Logo").AddComponent<RalviMexLogoAnimationEvent>();
                logoController.neonAudio = AudioClip.Create("Neon", 44100, 1, 44100, false);
                Resources.Register(SolteRiaLogoViewController.ResourcePath, logo);

                GameObject transition = Engine.CreateAsset("SceneTransitionViewController");
                transition.AddComponent<RectTransform>();
                SceneTransitionViewController transitionController = transition.AddComponent<SceneTransitionViewController>();
                Image curtain = Child(transition, "Curtain").AddComponent<Image>();
                curtain.color = new Color(0, 0, 0, 0);
                SetSerializedField(transitionController, "curtain", curtain);
                Resources.Register(SceneTransitionViewController.ResourcePath, transition);

                GameObject prefabs = Engine.CreateAsset("CommonPrefabsHolder");
                prefabs.AddComponent<CommonPrefabsHolder>();
                Resources.Register(CommonPrefabsHolder.ResourcePath, prefabs);

                GameObject sounds = Engine.CreateAsset("GameSoundEffectHolder");
                sounds.AddComponent<GameSoundEffectHolder>();
                Resources.Register(GameSoundEffectHolder.ResourcePath, sounds);
            });
        }

        /// <summary>The Initial scene: the GameManager, the InitialScene script and the main camera.</summary>
        public static void BuildInitialScene()
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("InitialScene").AddComponent<InitialScene>();
            BuildMainCamera();
        }

        public static void BuildMainCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<UnityEngine.Camera>();
            camera.AddComponent<AudioListener>();
        }

        /// <summary>Fires the logo's animation event, as its clip does when it ends. False if no logo is shown.</summary>
        public static bool EndLogoAnimation()
        {
            RalviMexLogoAnimationEvent logoEvent = Object.FindObjectOfType<RalviMexLogoAnimationEvent>();
            if (logoEvent == null) return false;
            logoEvent.ScratchedBackgroundAnimationEndEvent();
            return true;
        }

        private static Canvas NewCanvas(string name, Transform parent) => Child(parent.gameObject, name).AddComponent<Canvas>();

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.AddComponent<RectTransform>();
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>Sets a private [SerializeField] field, as the editor does when the prefab is saved.</summary>
        public static void SetSerializedField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
