/*
 * Checks how the main menu camera answers taps, back taps, drags and pinches in the menu that
 * MenuScenes builds in code. Each test opens a fresh TestWorld and a menu, drives input through
 * the camera controller's gestures or straight through TouchListener, and advances time with
 * Engine.Run or Engine.Step. It then reads the rig's position, the camera's rotation, its zoom and
 * field of view, or the animators' "open" flags. The expected positions come from the scenario
 * paths in BuildMainMenu: settings ends at (0,1,0) and notification at (-2,0,0).
 */
using UnityEngine;
using Xunit;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.Controllers.Menu;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class MenuCameraTests
    {
        /// <summary>
        /// This is the screen centre. The tests expect a tap here to hit the settings object that
        /// BuildMainMenu places at (0,0,5), straight ahead of the rig while it sits at the origin.
        /// </summary>
        private static readonly Vector2 ScreenCentre = new Vector2(960, 540);

        [Fact]
        public void TapOnAnObjectFliesTheCameraToItsAreaAndBack()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettled();
            Transform rig = menu.settings.cameraMover.transform;

            // The tap goes through the camera's tap gesture, so the screen-to-object hit is part
            // of what is tested. Settings opens at once, before any time passes, and other
            // tappables such as player stats are hidden while it is open.
            Find<MainMenuCameraController>().tapGesture.SimulateTap(ScreenCentre);
            Assert.True(menu.settingsBlueprintMenuController.animator.GetBool("open"));
            Assert.False(menu.settings.playerStatsTappableObject.gameObject.activeSelf);
            // One second is expected to be enough to carry the rig to the end of the settings
            // path.
            Engine.Run(1f);
            Assert.Equal(new Vector3(0, 1, 0), rig.position);

            // Back reverses the flight. A second later the rig is at the origin again, the
            // blueprint's open flag is cleared and the player stats object is shown again.
            Find<MainMenuViewController>().BackButtonTapped();
            Engine.Run(1f);
            Assert.Equal(Vector3.zero, rig.position);
            Assert.False(menu.settingsBlueprintMenuController.animator.GetBool("open"));
            Assert.True(menu.settings.playerStatsTappableObject.gameObject.activeSelf);
        }

        [Fact]
        public void BackFromNotificationsFliesAlongTheNotificationPath()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettled();
            Transform rig = menu.settings.cameraMover.transform;
            // Tap calls OnTap on the object's listener directly, so this test skips the screen
            // hit.
            Tap(menu.settings.notificationTappableObject);
            Engine.Run(1f);
            Assert.Equal(new Vector3(-2, 0, 0), rig.position);

            Find<MainMenuViewController>().BackButtonTapped();
            // Only one frame of 1/30 s passes. So y staying 0 with x between -2 and -1.5 shows the
            // rig has just started back along the notification path, not jumped elsewhere.
            Engine.Step(Frame);

            Assert.Equal(0f, rig.position.y);
            Assert.InRange(rig.position.x, -2f, -1.5f);
            Assert.False(menu.notificationMenuController.animator.GetBool("open"));
        }

        [Fact]
        public void TapsAreIgnoredWhileTheCameraFollowsATarget()
        {
            using var world = new TestWorld();
            // Open, unlike OpenSettled, leaves the intro flag unset, so half a second in the intro
            // is still running. The same centre tap that opens settings in the first test must
            // then change nothing.
            MainMenuScene menu = Open();
            Engine.Run(0.5f);

            Find<MainMenuCameraController>().tapGesture.SimulateTap(ScreenCentre);

            Assert.False(menu.settingsBlueprintMenuController.animator.GetBool("open"));
        }

        /// <summary>
        /// Each row is a drag (dx, dy) and the yaw and pitch expected as eulerAngles report them,
        /// from 0 to 360. They match the ±30 horizontal and ±10 vertical limits of BuildMainMenu's
        /// rotation: a 60 px drag right ends at -30, read as 330; a 30 px drag down ends at -10,
        /// read as 350.
        /// </summary>
        [Theory]
        [InlineData(60, 0, 330, 0)]
        [InlineData(-60, 0, 30, 0)]
        [InlineData(0, 30, 0, 10)]
        [InlineData(0, -30, 0, 350)]
        public void DragRotatesTheRoomViewUpToItsLimits(float dx, float dy, float yaw, float pitch)
        {
            using var world = new TestWorld();
            OpenSettled();
            MainMenuCameraController camera = Find<MainMenuCameraController>();

            camera.transformGesture.SimulateTransform(new Vector2(dx, dy));

            Vector3 angles = camera.transform.rotation.eulerAngles;
            // DeltaAngle compares modulo 360, so 330 and -30 count as equal; one degree of slack
            // is allowed.
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(angles.y, yaw)), 0f, 1f);
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(angles.x, pitch)), 0f, 1f);
        }

        [Fact]
        public void InTheNotificationAreaDragPansAndPinchZoomsWithinLimits()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettled();
            MainMenuCameraController camera = Find<MainMenuCameraController>();
            Tap(menu.settings.notificationTappableObject);
            // Two seconds bring the camera to the notification scenario. Its limits switch drags
            // from rotation to movement, bounded to ±1 each way.
            Engine.Run(2f);

            // With movementSpeed 0.01, a 500 px drag either way goes far past the ±1 bounds. The
            // camera is expected to end near the local corner (1,0,-1), within 0.05.
            camera.transformGesture.SimulateTransform(new Vector2(500, -500));
            // A pinch to scale 3 is expected to push zoom to its top, so ZoomValue reaches 1. Both
            // the scene camera and the UI camera must then show a 90 degree field of view.
            camera.scaleGesture.SimulateTransform(Vector2.zero, 3f);
            Engine.Run(3f);

            Assert.Equal(1f, camera.ZoomValue);
            Assert.Equal(90f, camera.GetComponent<UnityEngine.Camera>().fieldOfView, 0);
            Assert.Equal(90f, camera.uiCamera.fieldOfView, 0);
            Assert.InRange(Vector3.Distance(new Vector3(1, 0, -1), camera.transform.localPosition), 0f, 0.05f);
        }
    }
}
