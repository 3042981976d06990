/*
 * Starts the game and checks NavigationManager, which shows views on the default UI canvas and
 * loads scenes behind a fading curtain. It also checks ObjectPoolManager, which keeps inactive
 * copies under an ObjectPool child of the GameManager, and the UI pieces that follow world objects
 * on screen. Prefabs are built during the test and registered in Resources under a path, so the
 * managers can load them by that path. Many checks step the engine first, because destruction and
 * per-frame following happen only on the next update.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Shared;
using LORRETEC.Ui.Scene;
using LORRETEC.Ui.View.Game;
using LORRETEC.Host;

namespace LORRETEC.Tests.Core
{
    public class NavigationPoolUiTests
    {
        /// <summary>
        /// Finds the UIHolder below the GameManager, which holds the default UI canvas and the game
        /// canvas the tests look into.
        /// </summary>
        private static UIHolder Holder(GameManager game) => game.GetComponentInChildren<UIHolder>();

        /// <summary>A prefab asset registered in Resources under the path given.</summary>
        private static GameObject Prefab(string path, System.Action<GameObject> fill = null)
        {
            GameObject asset = null;
            // The asset gets its RectTransform and any extra components inside Engine.Build,
            // before it is registered for loading.
            Engine.Build(() =>
            {
                asset = Engine.CreateAsset(path.Split('/').Last());
                asset.AddComponent<RectTransform>();
                fill?.Invoke(asset);
            });
            Resources.Register(path, asset);
            return asset;
        }

        private static Vector3 OnScreen(Vector3 world)
        {
            // The screen point's depth is dropped so it can be compared with the position of a UI
            // element on the canvas.
            Vector3 point = Camera.main.WorldToScreenPoint(world);
            return new Vector3(point.x, point.y, 0);
        }

        [Fact]
        public void RootReplacesTheShownViewsModalStacksOnTopAndHideRemovesOne()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            NavigationManager navigation = game.NavigationManager;
            Prefab("Views/Menu");
            Prefab("Views/Popup");
            Transform canvas = Holder(game).defaultUiCanvas.transform;
            // The logo shown at start is the view the first Root navigation is expected to
            // replace.
            GameObject logo = Object.FindObjectOfType<SolteRiaLogoViewController>().gameObject;

            NavigationItem menu = navigation.Navigate("Views/Menu", NavigationType.Root);
            NavigationItem popup = navigation.Navigate("Views/Popup", NavigationType.Modal);
            NavigationItem second = navigation.Navigate("Views/Popup", NavigationType.Modal);
            // The step is needed because destroyed objects go only at the end of the frame; after
            // it the logo compares as null.
            Engine.Step(0.1f);
            Assert.False(logo);
            // Modal views stack after the root in navigation order, including two copies of the
            // same popup.
            Assert.Equal(new[] { menu.gameObject, popup.gameObject, second.gameObject }, canvas.Cast<Transform>().Select(t => t.gameObject));

            navigation.HideNavigationItem(popup);
            // Hiding the same item twice or hiding null must do no harm; only the first popup
            // goes.
            navigation.HideNavigationItem(popup);
            navigation.HideNavigationItem(null);
            Engine.Step(0.1f);
            Assert.Equal(new[] { menu.gameObject, second.gameObject }, canvas.Cast<Transform>().Select(t => t.gameObject));

            // A Root navigation clears every shown view, modal ones too, and leaves only the new
            // view.
            NavigationItem next = navigation.Navigate("Views/Popup", NavigationType.Root);
            Engine.Step(0.1f);
            Assert.Equal(new[] { next.gameObject }, canvas.Cast<Transform>().Select(t => t.gameObject));
        }

        [Fact]
        public void LoadSceneShowsTheCurtainLoadsTheSceneAndHidesTheCurtain()
        {
            using var world = new TestWorld();
            NavigationManager navigation = CoreGame.Start().NavigationManager;
            SceneManager.RegisterScene("Next", StartScene.BuildMainCamera);
            SceneManager.RegisterScene("Other", StartScene.BuildMainCamera);

            navigation.LoadScene("Next", SceneTransitionType.FadeInOut);
            // The second call, made while the first transition runs, is ignored: after 1.2 seconds
            // the scene is Next, not Other.
            navigation.LoadScene("Other", SceneTransitionType.FadeInOut);
            Engine.Run(0.5f);
            var transition = Object.FindObjectOfType<SceneTransitionViewController>();
            Image curtain = transition.GetComponentInChildren<Image>();
            // Partway through fading in, the curtain is partly opaque and the starting scene is
            // still active.
            Assert.InRange(curtain.color.a, 0.2f, 0.8f);
            Assert.Equal(StartScene.InitialSceneName, SceneManager.GetActiveScene().name);

            Engine.Run(0.7f);
            Assert.Equal("Next", SceneManager.GetActiveScene().name);
            // Once the new scene has loaded the curtain is nearly opaque; it then fades to clear
            // and its object is switched off.
            Assert.True(curtain.color.a > 0.7f);
            Engine.Run(1.2f);
            Assert.Equal(0f, curtain.color.a);
            Assert.False(transition.gameObject.activeSelf);

            // With the earlier transition finished, a new load is accepted again.
            navigation.LoadScene("Other", SceneTransitionType.FadeInOut);
            Engine.Run(2.5f);
            Assert.Equal("Other", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PoolHandsOutPrecreatedCopiesAtThePlaceGivenAndTakesThemBack()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            ObjectPoolManager pool = game.ObjectPoolManager;
            GameObject prefab = Prefab("Pooled/Bullet");
            Transform parent = new GameObject("Parent").transform;
            parent.position = new Vector3(10, 0, 0);

            // CreatePool makes the given number of inactive copies, parented under the ObjectPool
            // child.
            pool.CreatePool(prefab, 2);
            Transform holder = game.transform.Find("ObjectPool");
            GameObject[] made = holder.Cast<Transform>().Select(t => t.gameObject).ToArray();
            Assert.Equal(2, made.Length);
            Assert.All(made, copy => Assert.False(copy.activeSelf));

            GameObject a = pool.Spawn(prefab, new Vector3(1, 2, 3), Quaternion.identity);
            GameObject b = pool.Spawn(prefab, parent, new Vector3(0, 1, 0));
            GameObject c = pool.Spawn(prefab, parent);
            // Copies come out last made first, and a third Spawn beyond the pool makes a new copy
            // instead of failing.
            Assert.Equal(made.Reverse(), new[] { a, b });
            Assert.DoesNotContain(c, made);
            Assert.True(a.activeInHierarchy && b.activeInHierarchy && c.activeInHierarchy);
            Assert.Null(a.transform.parent);
            // Without a parent the position is taken as world, so it stays (1,2,3).
            Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
            Assert.Same(parent, b.transform.parent);
            // With a parent and only a position, the position is an offset from the parent at
            // (10,0,0), giving (10,1,0); the pool holder is now empty.
            Assert.Equal(new Vector3(10, 1, 0), b.transform.position);
            Assert.Equal(0, holder.childCount);

            // Unspawn switches the copy off and puts it back under the holder, so the next Spawn
            // reuses it.
            pool.Unspawn(b);
            Assert.False(b.activeSelf);
            Assert.Same(holder, b.transform.parent);
            Assert.Same(b, pool.Spawn(prefab, parent, new Vector3(5, 5, 5), Quaternion.identity));
            // With a rotation passed as well, the position is world, so it is (5,5,5) even though
            // the parent sits at x 10.
            Assert.Equal(new Vector3(5, 5, 5), b.transform.position);
        }

        [Fact]
        public void ClearPoolDestroysEveryCopyAndAPrefabWithoutAPoolStillSpawns()
        {
            using var world = new TestWorld();
            ObjectPoolManager pool = CoreGame.Start().ObjectPoolManager;
            GameObject prefab = Prefab("Pooled/Effect");
            pool.CreatePool(prefab, 2);
            GameObject spawned = pool.Spawn(prefab);
            var stranger = new GameObject("Stranger");

            // ClearPool destroys copies handed out as well as pooled ones, and the step lets the
            // destruction finish.
            pool.ClearPool();
            Engine.Step(0.1f);
            pool.Unspawn(spawned);
            // Unspawning a destroyed copy does nothing, and an object the pool never made is only
            // switched off and keeps its parent.
            pool.Unspawn(stranger);

            Assert.False(spawned);
            Assert.Equal(0, pool.transform.Find("ObjectPool").childCount);
            Assert.False(stranger.activeSelf);
            Assert.Null(stranger.transform.parent);
            // Spawning still works after the clear and makes a fresh copy at the position given.
            GameObject fresh = pool.Spawn(prefab, new Vector3(0, 3, 0), Quaternion.identity);
            Assert.True(fresh.activeInHierarchy);
            Assert.Equal(new Vector3(0, 3, 0), fresh.transform.position);
        }

        [Fact]
        public void AHealthBarFollowsItsTargetOnScreenUntilItIsUnspawned()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            GameObject prefab = Prefab("Pooled/HealthBar", bar => bar.AddComponent<UnitHealthBar>());
            game.ObjectPoolManager.CreatePool(prefab, 1);
            Transform zombie = new GameObject("Zombie").transform;
            zombie.position = new Vector3(0, 0, 10);

            var healthBar = game.ObjectPoolManager.Spawn(prefab, zombie).GetComponent<UnitHealthBar>();
            // SetUp moves the bar onto the game canvas and places it at the screen point of the
            // target plus the offset, so a target at z 10 with offset 1 up maps to (0,1,10).
            healthBar.SetUp(zombie, new Vector3(0, 1, 0));
            Assert.Same(Holder(game).gameCanvas.transform, healthBar.transform.parent);
            Assert.Equal(OnScreen(new Vector3(0, 1, 10)), healthBar.transform.position);

            zombie.position = new Vector3(2, 0, 10);
            // After the target moves to x 2 and the offset grows to 2, the bar follows on the next
            // frame to the screen point of (2,2,10).
            healthBar.UpdateOffset(new Vector3(0, 2, 0));
            Engine.Step(0.1f);
            Assert.Equal(OnScreen(new Vector3(2, 2, 10)), healthBar.transform.position);

            // Once unspawned, the bar leaves the game canvas and stops following, so moving the
            // target leaves it where it was.
            game.ObjectPoolManager.Unspawn(healthBar.gameObject);
            Vector3 left = healthBar.transform.position;
            zombie.position = new Vector3(-3, 0, 10);
            Engine.Step(0.1f);
            Assert.Equal(left, healthBar.transform.position);
            Assert.Equal(0, Holder(game).gameCanvas.transform.childCount);
        }

        [Fact]
        public void NearerUiObjectsAreDrawnOverFartherOnes()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            Transform near = new GameObject("Near").transform, far = new GameObject("Far").transform;
            near.position = new Vector3(0, 0, 5);
            far.position = new Vector3(0, 0, 20);
            UnitHealthBar nearBar = new GameObject("NearBar").AddComponent<UnitHealthBar>();
            UnitHealthBar farBar = new GameObject("FarBar").AddComponent<UnitHealthBar>();

            // Both bars sit at the same screen point; after a frame the nearer one has the higher
            // sibling index, and later siblings draw over earlier ones.
            nearBar.SetUp(near, Vector3.zero);
            farBar.SetUp(far, Vector3.zero);
            Engine.Step(0.1f);

            Assert.True(nearBar.transform.GetSiblingIndex() > farBar.transform.GetSiblingIndex());
        }

        [Fact]
        public void AGraveRewardRisesFadesAndCallsBackOnce()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            GameObject prefab = Prefab("Pooled/GraveReward", reward =>
            {
                var view = reward.AddComponent<GraveRewardView>();
                view.text = reward.AddComponent<Text>();
                var script = reward.AddComponent<GraveReward>();
                script.graveRewardView = view;
                script.speed = 1f;
                script.time = 2f;
            });
            Transform grave = new GameObject("Grave").transform;
            grave.position = new Vector3(0, 0, 10);
            int called = 0;

            var reward = game.ObjectPoolManager.Spawn(prefab).GetComponent<GraveReward>();
            // SetUp shows the amount as "+25". With time 2, after 1.5 seconds the reward has risen
            // above the screen point 1.3 units over the grave, is about half faded and is still in
            // progress.
            reward.SetUp(grave, Vector3.zero, 25, () => called++);
            Assert.Equal("+25", reward.graveRewardView.text.text);
            Engine.Run(1.5f);
            Assert.True(reward.transform.position.y > OnScreen(new Vector3(0, 1.3f, 10)).y);
            Assert.InRange(reward.graveRewardView.text.color.a, 0.3f, 0.7f);
            Assert.True(reward.InPregress);

            Engine.Run(1f);
            // By 2.5 seconds it has finished and has called back exactly once.
            Assert.Equal(1, called);
            Assert.False(reward.InPregress);
        }
    }
}
