/*
 * State for the current run: level, difficulty, mode, restart flag, start time and date, and the
 * gameplay data of the level being played.
 */
using System;
using UnityEngine;

namespace LORRETEC.Core.Models
{
    [System.Serializable()]
    public class PlayerSessionData
    {
        public bool initialMainMenuAnimationPlayed;
        public int currentLevel;
        public GameDifficultyType currentDifficulty;
        public GameModeType gameMode;

        public bool levelRestarted;
        public float startGameTime;
        public System.DateTime startGameDate;
        public LevelGameplayData levelGameplayData;

        public PlayerSessionData()
        {
            initialMainMenuAnimationPlayed = false;
            currentLevel = 0;
            currentDifficulty = GameDifficultyType.Easy;
            gameMode = GameModeType.Survival;
            levelGameplayData = new LevelGameplayData();
        }

        /// <summary>
        /// Sets level, difficulty and mode and clears levelRestarted. It leaves levelGameplayData
        /// and the start times untouched, so those are reset separately.
        /// </summary>
        public void StartNewLevel(int levelNumber, GameDifficultyType gameDifficulty, GameModeType gameMode)
        {
            this.currentLevel = levelNumber;
            this.currentDifficulty = gameDifficulty;
            this.gameMode = gameMode;
            this.levelRestarted = false;
        }
    }
}
