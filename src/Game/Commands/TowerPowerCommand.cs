/*
 * Boosts tower power: it plays the given sound and writes the item's power into the shared
 * TowerModifiers with one round left, which every tower holding that object reads through its
 * weapon. It refuses to run while a power modification is already active, so boosts don't stack.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game.Commands
{
	public class TowerPowerCommand : BaseCommand
	{
        private CommandIdsType id;
        private TowerModifiers towerModifiers;
        private AudioClip towerPowerAudio;

        public TowerPowerCommand(CommandIdsType id, TowerModifiers towerModifiers, AudioClip towerPowerAudio)
        {
            this.id = id;
            this.towerModifiers = towerModifiers;
            this.towerPowerAudio = towerPowerAudio;
        }

        private DataManager DataManager => GameManager.Instance.DataManager;
        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        public override void Execute()
        {
            SoundManager.PlayUISound(towerPowerAudio, true);
            towerModifiers.powerModificator = GetPowerModificator();
            towerModifiers.roundLeft = 1;
        }

        public override bool CanExecute()
        {
            return !towerModifiers.IsPowerModified();
        }

        /// <summary>
        /// The value comes from the descriptor for this id, at the item level that matches the
        /// player's level.
        /// </summary>
        private float GetPowerModificator()
        {
            var descriptor = DataManager.GetDefenseItemDescriptor(id);
            return descriptor.GetItemPower(descriptor.GetItemLevel(DataManager.PlayerData.GetLevel()));
        }
    }
}
