/*
 * Drives a tower through dragging and placement. While it is being moved, a green or red grid
 * shows whether the current spot is valid. When Place runs, the tower copies the TowerPlace cells
 * it covers, marks them as not free and remembers its position. It then disables this component
 * and hands control to the DefensiveTower script, which is kept disabled until then. Repositioning
 * frees those cells and re-enables dragging, and BackToOldPlace returns to the remembered position
 * and takes the same cells again.
 */
using UnityEngine;
using System;
using LORRETEC.Core.Managers;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
	public class MovableTower : MonoBehaviour
	{
        [SerializeField]
        private GameObject gridGreen;
        [SerializeField]
        private GameObject gridRed;
        [SerializeField]
        private TowerRadius towerRadius;

        public DefensiveTower defensiveTowerScript;
        [HideInInspector]
        public Transform cachedTransform;

        private TowerPlace[] occupiedPlaces;
        private Vector3 occupiedPosition;
        private DefensiveTowerHandlers defensiveTowerHandlers;

        private bool isAvailableForPlacing;
        
        private SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }
        private LORRETEC.Game.Effects.GameSoundEffectHolder GameSoundEffects { get { return GameManager.Instance.DataManager.GetGameSound(); } }

        public bool IsAvailableForPlacing
        {
            get
            {
                return isAvailableForPlacing;
            }
            set
            {
                // The click sound plays only when the value changes from false to true, so setting
                // true again on every drag frame stays silent.
                if (!isAvailableForPlacing && value) {
                    SoundManager.PlayUISound(GameSoundEffects.towerGridClickAudio, true);
                }

                isAvailableForPlacing = value;
                gridRed.SetActive(!isAvailableForPlacing);
                gridGreen.SetActive(isAvailableForPlacing);
            }
        }

        public bool HasOldPlace
        {
            get
            {
                // The array is null until the first Place call, which always allocates it, and
                // nothing here sets it back to null, so once placed this stays true.
                return occupiedPlaces != null;
            }
        }

        private void Awake()
        {
            // Going through the property shows the red grid and hides the green one from the
            // start; the field is already false, so no sound plays.
            IsAvailableForPlacing = false;
            cachedTransform = GetComponent<Transform>();
            // The defensive script stays disabled while the tower is dragged and is turned on only
            // by UpdateRelatedScripts(true) on placement or on return to the old place.
            defensiveTowerScript.enabled = false;
            defensiveTowerHandlers = gameObject.AddComponent<DefensiveTowerHandlers>();
            defensiveTowerHandlers.enabled = false;
        }

        public void Initialize(TowerDescriptor towerDescriptor)
        {
            defensiveTowerScript.Initialize(towerDescriptor);
        }

        public void Place(TowerPlace[] places)
        {
            SoundManager.PlayUISound(GameSoundEffects.buildTowerAudio, true);

            defensiveTowerHandlers.enabled = true;
            // A new array is filled from the caller's array, so later reassignments in the
            // caller's array do not change which cells this tower frees or takes.
            occupiedPlaces = new TowerPlace[places.Length];
            Array.Copy(places, occupiedPlaces, occupiedPlaces.Length);
            UpdateOccupiedPlaces(false);
            occupiedPosition = transform.position;
            
            UpdateRelatedScripts(true);
        }

        public void BackToOldPlace()
        {
            transform.position = occupiedPosition;
            UpdateOccupiedPlaces(false);
            UpdateRelatedScripts(true);
        }

        public void Repositioning()
        {
            // The old cells are freed for the whole move; they are taken again only by Place or
            // BackToOldPlace.
            UpdateOccupiedPlaces(true);
            UpdateRelatedScripts(false);

            // Both grids are hidden and the field is set directly, skipping the setter, so no
            // sound plays and no red/green state is shown until the next assignment.
            gridGreen.SetActive(false);
            gridRed.SetActive(false);
            isAvailableForPlacing = false;
        }

        public void ClearOccupiedPlaces()
        {
            UpdateOccupiedPlaces(true);
        }

        private void UpdateOccupiedPlaces(bool isFree) {
            if (occupiedPlaces != null) {
                Array.ForEach(occupiedPlaces, i => i.free = isFree);
            }
        }

        private void UpdateRelatedScripts(bool isPlaced) {
            gridRed.SetActive (!isPlaced);
            gridGreen.SetActive (!isPlaced);
            towerRadius.gameObject.SetActive (!isPlaced);
            // This component runs only while the tower is not placed, and the defensive script
            // runs only while it is, so the two are never enabled together.
            enabled = !isPlaced;
            defensiveTowerScript.enabled = isPlaced;
        }
	}
}
