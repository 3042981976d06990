/*
 * Child collider part of a map powerup: when an object carrying Enemy enters its trigger while the
 * parent CommonMapPowerupView is activated, it reports that enemy and this part's GameObject to
 * the parent's callback.
 */
using UnityEngine;
using LORRETEC.Game.Effects;

namespace LORRETEC.Game
{
    public class MapDefenceItemPart : MonoBehaviour
    {
        private CommonMapPowerupView parentView;

        private void Awake()
        {
            // Looked up once; the object must sit directly under a parent carrying
            // CommonMapPowerupView.
            parentView = transform.parent.GetComponent<CommonMapPowerupView>();
        }

        private void OnTriggerEnter(Collider other)
        {
            Enemy enemy;
            // Contacts before the parent is activated are ignored, as are colliders without an
            // Enemy component.
            if (parentView.activated)
            {
                enemy = other.GetComponent<Enemy>();
                if (enemy != null)
                {
                    parentView.onTriggerEnterCallback(enemy, gameObject);
                }
            }
        }
    }
}
