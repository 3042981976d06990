/*
 * Freezes the field for a time set by the item's level: it plays the bell sound, adds that time to
 * the spawner's pause and slows every enemy currently in the list by 100 for the same span. It may
 * be used only while the next wave is not ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game.Commands
{
	public class SchoolBellCommand : BaseCommand
	{
        private const string MODIFICATOR_ID = "SchoolBellCommand";

        private CommandIdsType id;
        private List<Enemy> enemies;
        private EnemySpawn spawn;
        private Func<bool> isNextWaveReadyFunc;

        public SchoolBellCommand(CommandIdsType id, List<Enemy> enemies, EnemySpawn spawn, Func<bool> isNextWaveReadyFunc)
        {
            this.id = id;
            this.enemies = enemies;
            this.spawn = spawn;
            this.isNextWaveReadyFunc = isNextWaveReadyFunc;
        }

        private DataManager DataManager => GameManager.Instance.DataManager;
        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        public override void Execute()
        {
            SoundManager.PlayUISound(DataManager.GetGameSound().defenseSchoolBell, true);

            var freezeTime = GetFreezeTime();

            spawn.AddPauseTime(freezeTime);

            // Only enemies already in the list when Execute runs are slowed; the spawner pause
            // covers the same duration.
            foreach (var enemy in enemies)
            {
                // Each slowdown is tagged with the constant id, so the effect is marked as coming
                // from this command.
                enemy.Slowdown(MODIFICATOR_ID, 100f, freezeTime);
            }
        }

        public override bool CanExecute()
        {
            return !isNextWaveReadyFunc.Invoke();
        }

        /// <summary>
        /// Looks up the descriptor for this item id, maps the player's level to an item level and
        /// returns that level's power, which serves as the freeze duration.
        /// </summary>
        private float GetFreezeTime()
        {
            var descriptor = DataManager.GetDefenseItemDescriptor(id);
            return descriptor.GetItemPower(descriptor.GetItemLevel(DataManager.PlayerData.GetLevel()));
        }
    }
}
