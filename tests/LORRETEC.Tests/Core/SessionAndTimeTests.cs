/*
 * Checks session bookkeeping and the time manager by driving a started game with simulated
 * lifecycle events. Each test opens its own TestWorld, starts the game and initializes
 * achievements before touching player data, because the assertions read progress recorded on
 * NPBinding.GameServices. Engine.Step advances time so a session can pass sixty minutes, and
 * pause, focus and quit events end and begin sessions. Saved state is checked from the JSON in
 * PlayerPrefs or by restarting the world and starting again.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Tests.Core
{
    public class SessionAndTimeTests
    {
        /// <summary>
        /// PlayerPrefs key the first test reads the saved PlayerData JSON from, to show that
        /// pausing wrote the streak to storage.
        /// </summary>
        private const string PlayerDataKey = "Player_Data_Key_v1";

        [Fact]
        public void PausingReportsMinutesAndSavesAndResumingADayLaterRaisesTheStreak()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            game.AchievementsManager.Initialize();
            PlayerData data = game.DataManager.PlayerData;
            data.playedDaysInARow = 4;

            Engine.Step(61 * 60f);
            Engine.SendApplicationPause(true);

            Assert.True(NPBinding.GameServices.AchievementProgress.ContainsKey("TAKE_NO_BREAKS_60_MINUTES"));
            Assert.Equal(4, JsonSerializer.Deserialize<PlayerData>(PlayerPrefs.GetString(PlayerDataKey)).playedDaysInARow);

            // Backdating the last play by 1.5 days makes the resume a next-day return: streak 4
            // becomes 5, the daily bonus flag clears and the last played day moves to now.
            data.lastPlayedDay = DateTime.UtcNow.AddDays(-1.5);
            data.dailyRewardBonusReceived = true;
            Engine.SendApplicationPause(false);

            Assert.Equal(5, data.playedDaysInARow);
            Assert.False(data.dailyRewardBonusReceived);
            Assert.True((DateTime.UtcNow - data.lastPlayedDay).TotalMinutes < 1);
        }

        /// <summary>
        /// Traced from 29 days: 0.5 days ago counts as the same day, so streak and bonus stay; 1.0
        /// and 1.99 count as the next day, so the streak reaches 30, the bonus clears and the
        /// 30-day achievement is reported; 2.5 resets the streak to 0.
        /// </summary>
        [Theory]
        [InlineData(0.5, 29, false)]
        [InlineData(1.0, 30, true)]
        [InlineData(1.99, 30, true)]
        [InlineData(2.5, 0, true)]
        public void SessionStartCountsTheDaysSinceTheLastPlayedDay(double daysAgo, int streak, bool bonusCleared)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            game.AchievementsManager.Initialize();
            PlayerData data = game.DataManager.PlayerData;
            Engine.SendApplicationFocus(false);
            data.playedDaysInARow = 29;
            data.lastPlayedDay = DateTime.UtcNow.AddDays(-daysAgo);
            data.dailyRewardBonusReceived = true;

            Engine.SendApplicationFocus(true);

            Assert.Equal(streak, data.playedDaysInARow);
            Assert.Equal(!bonusCleared, data.dailyRewardBonusReceived);
            Assert.Equal(streak == 30, NPBinding.GameServices.AchievementProgress.ContainsKey("ATTENDANCE_30_DAYS"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QuittingEndsTheRunningSessionOnceAndSavesForTheNextOne(bool pausedFirst)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            game.AchievementsManager.Initialize();
            game.DataManager.PlayerData.playedDaysInARow = 9;
            Engine.Step(59 * 60f);
            if (pausedFirst) Engine.SendApplicationPause(true);
            Engine.Step(2 * 60f);

            Application.Quit();

            // A pause ended the session at 59 minutes; quitting while paused does not end it again.
            Assert.Equal(!pausedFirst, NPBinding.GameServices.AchievementProgress.ContainsKey("TAKE_NO_BREAKS_60_MINUTES"));
            // Restarting the world and starting again reads the streak of 9 back from what
            // quitting saved.
            world.Restart();
            Assert.Equal(9, CoreGame.Start().DataManager.PlayerData.playedDaysInARow);
        }

        [Theory]
        [InlineData(GameTimeType.Normal, 1f, 1f)]
        [InlineData(GameTimeType.Pause, 0f, 0f)]
        [InlineData(GameTimeType.SpeedUp2, 2f, 2f)]
        public void SetTimeStatusSetsTheTimeScaleTheGameDeltaAndRaisesTheEvent(GameTimeType status, float scale, float deltaPart)
        {
            using var world = new TestWorld();
            TimeManager time = CoreGame.Start().TimeManager;
            // Starting from SpeedUp2 makes it the previous status in every row, and the SpeedUp2
            // row shows that setting the current status again still raises the event once.
            time.SetTimeStatus(GameTimeType.SpeedUp2);
            var raised = new List<GameTimeType>();
            time.TimeStatusChanged += raised.Add;

            time.SetTimeStatus(status);
            Engine.Step(0.1f);

            Assert.Equal(scale, Time.timeScale);
            Assert.Equal(0.1f * deltaPart, time.GetGameDeltaTime(), 4);
            Assert.Equal(status, time.GetCurrentTimeStatus());
            Assert.Equal(GameTimeType.SpeedUp2, time.GetPreviusTimeStatus());
            Assert.Equal(new[] { status }, raised);
        }
    }
}
