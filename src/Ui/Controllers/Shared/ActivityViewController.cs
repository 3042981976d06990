/*
 * Only exposes the resource path used to load the activity view; it has no behaviour of its own.
 */
using UnityEngine;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class ActivityViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/ActivityViewController";
    }
}
