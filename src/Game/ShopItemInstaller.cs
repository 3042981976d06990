/*
 * Base for placing a shop item in the level. It stores an item index, a prefab and three
 * callbacks. Placement start, completion and abort are forwarded to those callbacks, each tagged
 * with the index so the listener knows which item it was. Setup must run before any placement
 * call, and a null callback is skipped.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game
{
	/// <summary>
	/// Base class for shop items instantiate
	/// </summary>
    public class ShopItemInstaller : MonoBehaviour
    {
        /// <summary>
        /// Sent back with every callback so one listener can serve several shop items.
        /// </summary>
        protected int itemIndex;
        protected GameObject itemGameObjectPrefab;

        public Action<int> placementStartedAction;
        public Action<int, GameObject> placementCompletedAction;
        public Action<int> placementAbortedAction;

        /// <summary>
        /// Overwrites all three callbacks together, so passing null for one clears any earlier
        /// handler for it.
        /// </summary>
        public void Setup(int itemIndex, GameObject itemGameObjectPrefab, Action<int> placementStartedAction, Action<int, 
                          GameObject> placementCompletedAction, Action<int> placementAbortedAction)
        {
            this.itemIndex = itemIndex;
            this.itemGameObjectPrefab = itemGameObjectPrefab;
            this.placementStartedAction = placementStartedAction;
            this.placementCompletedAction = placementCompletedAction;
            this.placementAbortedAction = placementAbortedAction;
        }

        public void PlacementStarted()
        {
            if (placementStartedAction != null)
            {
                placementStartedAction(itemIndex);
            }
        }

        /// <summary>
        /// placedItem is the scene instance that was placed, not the prefab.
        /// </summary>
        public void PlacementCompleted(GameObject placedItem)
        {
            if (placementCompletedAction != null)
            {
                placementCompletedAction(itemIndex, placedItem);
            }
        }

        public void PlacementAborted()
        {
            if (placementAbortedAction != null)
            {
                placementAbortedAction(itemIndex);
            }
        }
    }

}
