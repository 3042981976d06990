/*
 * Base for placeable defense items: StartPlacing picks the view for the player's item level and
 * starts it in dragging mode, and Placed activates it. The view then reports enemy triggers and
 * the end of its close animation back through the callbacks wired here. Subclasses override the
 * trigger callbacks to act on enemies.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Effects;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
	public class DefenseItemSceneObjectBase : MonoBehaviour
	{
        [Header("Base settings")]
        public DefenseItemDescriptor descriptor;
        [SerializeField] private CommonMapPowerupView[] levelViews;
        [SerializeField] private AudioClip buildSound;

        protected CommonMapPowerupView currentView;
        protected int itemLevel;
        protected bool activated;

        protected DataManager DataManager => GameManager.Instance.DataManager;
        protected SoundManager SoundManager => GameManager.Instance.SoundManager;

        public virtual void StartPlacing()
        {
            activated = false;
            itemLevel = descriptor.GetItemLevel(DataManager.PlayerData.GetLevel());

            for (int i = 0; i < levelViews.Length; i++)
            {
                levelViews[i].gameObject.SetActive(false);
                // Item level 1 selects levelViews[0]; every other view stays hidden.
                if (i + 1 == itemLevel)
                {
                    currentView = levelViews[i];
                }
            }

            currentView.gameObject.SetActive(true);

            // Gives the view a small random height between 0.0001 and just under 0.001, so
            // overlapping items rarely sit at exactly the same height.
            currentView.transform.localPosition = new Vector3(currentView.transform.localPosition.x, Random.Range(10000, 99999) / 100000000f, currentView.transform.localPosition.z);

            currentView.Setup(CloseAnimationCallback, TriggerStayCallbcak, TriggerEnterCallbcak);
            // In dragging mode the view ignores triggers, so nothing is hit before Placed.
            currentView.Dragging();
        }

        public virtual void Placed()
        {
            if (buildSound != null)
            {
                SoundManager.PlayUISound(buildSound, true);
            }

            activated = true;
            currentView.Dragged();
        }

        public virtual void CloseAnimationCallback()
        {
            Destroy(gameObject);
        }

        public virtual void TriggerEnterCallbcak(Enemy enemy, GameObject sender)
        { }

        public virtual void TriggerStayCallbcak(Enemy enemy, GameObject sender)
        { }
    }
}
