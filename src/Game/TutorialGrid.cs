/*
 * Switches tutorial tower places on or off by activating their GameObjects, either all places
 * under the grid or one of two groups set in the inspector. The full list is gathered on first use
 * and includes inactive children, so places disabled earlier are still found.
 */
using UnityEngine;

namespace LORRETEC.Game {
    public class TutorialGrid : MonoBehaviour {
        public TowerPlace[] firstTowerPosition;
        public TowerPlace[] secondTowerPosition;
        
        private TowerPlace[] allTowerPlaces;

        public void EnableAll() {
            Initialize();
            UpdatePlaces(allTowerPlaces, true);
        }

        public void DisableAll() {
            Initialize();
            UpdatePlaces(allTowerPlaces, false);
        }

        public void EnableFirstPosition() {
            Initialize();
            UpdatePlaces(firstTowerPosition, true);
        }

        public void EnableSecondPosition() {
            Initialize();
            UpdatePlaces(secondTowerPosition, true);
        }

        private bool IsInitialized() {
            return allTowerPlaces != null;
        }
            
        private void Initialize() {
            if(!IsInitialized()) {
                allTowerPlaces = GetComponentsInChildren<TowerPlace>(true);
            }
        }

        private void UpdatePlaces(TowerPlace[] places, bool isActive) {
            for(int i = 0; i < places.Length; ++i) {
                // Only activation changes; each place's free flag is left as it is.
                places[i].gameObject.SetActive(isActive);
            }
        }
    }
}
