/*
 * Declares an empty component type with no fields or behaviour of its own.
 */
using UnityEngine;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class BaseNotificationBox : MonoBehaviour
    {
    }

    
}
