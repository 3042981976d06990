using UnityEngine;

namespace LORRETEC.Game
{
    public class MovableShopItem : MonoBehaviour
    {
        public DefenseItemSceneObjectBase defenseItem;
        [HideInInspector]
        public Transform cachedTransform;
        protected bool isAvailableForPlacing;

        /// <summary>
        /// Is the shop item placed to an available position (doesn't matter mobile or static)
        /// </summary>
        public bool IsAvailableForPlacing
        {
            get
            {
                return isAvailableForPlacing;
            }

            set
            {
                isAvailableForPlacing = value;
            }
        }

        protected virtual void Awake()
        {
            cachedTransform = GetComponent<Transform>();

            defenseItem.StartPlacing();
        }

        /// <summary>
        /// Method is called when item instantiated and placed to position
        /// </summary>
        public virtual void Initialize()
        {
            defenseItem.Placed();
        }

        /// <summary>
        /// Method is called when the items changes its transform (at placing without the final placement)
        /// </summary>
        public virtual void Moved()
        {

        }
    }
}
