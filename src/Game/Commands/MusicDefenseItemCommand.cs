/*
 * Runs the music defense item: it takes an instance of the music sequence prefab from the common
 * prefabs through the object pool and starts it with the enemy list, the spawner and the tower
 * modifiers, which the sequence then acts on. It may run only while the next wave is not yet
 * ready.
 */
using System.Collections.Generic;
using System;
using LORRETEC.Core.Managers;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.Commands
{
	public class MusicDefenseItemCommand : BaseCommand
	{
        private CommandIdsType id;
        /// <summary>
        /// Held by reference as given to the constructor, so Execute passes on the caller's own
        /// list rather than a snapshot.
        /// </summary>
        private List<Enemy> enemies;
        private EnemySpawn spawn;
        private Func<bool> isNextWaveReadyFunc;
        private TowerModifiers towerModifiers;

        public MusicDefenseItemCommand(CommandIdsType id, List<Enemy> enemies, EnemySpawn spawn, TowerModifiers towerModifiers, Func<bool> isNextWaveReadyFunc)
        {
            this.id = id;
            this.enemies = enemies;
            this.spawn = spawn;
            this.towerModifiers = towerModifiers;
            this.isNextWaveReadyFunc = isNextWaveReadyFunc;
        }

        private DataManager DataManager => GameManager.Instance.DataManager;
        private ObjectPoolManager ObjectPoolManager => GameManager.Instance.ObjectPoolManager;

        public override void Execute()
        {
            MusicDefenseItemSequence sequence = ObjectPoolManager.Spawn(DataManager.GetCommonPrefabs().musicDefenseItemSequence.gameObject).GetComponent<MusicDefenseItemSequence>();
            sequence.StartSequence(enemies, spawn, towerModifiers);
        }

        public override bool CanExecute()
        {
            // The delegate is invoked without a null check, so the constructor must be given one;
            // use is allowed only while it returns false.
            return !isNextWaveReadyFunc.Invoke();
        }
    }
}
