/*
 * Holds references to three canvases, one each for the game, the default UI and scene transitions,
 * assigned in the editor.
 */
using UnityEngine;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class UIHolder : MonoBehaviour
    {
        public static readonly string ResourcePath = "UIHolder";

        public Canvas gameCanvas;
        public Canvas defaultUiCanvas;
        public Canvas sceneTransitionCanvas;
    }
}
