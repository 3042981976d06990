using System.Threading;
using Firebase.Messaging;
using UnityEngine;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Host;

namespace LORRETEC.Tests.Core
{
    /// <summary>Starts the game as the host does and hands back the GameManager with its managers.</summary>
    internal static class CoreGame
    {
        public const string PushTopic = "gameplay_events";

        /// <summary>
        /// Also waits for the Firebase check's continuation (it runs on the thread pool and subscribes the
        /// push topic last), so none is left to run into the next test.
        /// </summary>
        public static GameManager Start()
        {
            StartScene.Prepare();
            Engine.Run(0.5f);
            GameManager game = GameManager.Instance;
            Assert.True(game.IsReady);
            for (int i = 0; i < 400 && !(game.AnalyticsManager.FirebaseIsAvailable && FirebaseMessaging.SubscribedTopics.Contains(PushTopic)); i++)
            {
                Thread.Sleep(5);
                Engine.Step(1f / 30f);
            }
            Assert.True(game.AnalyticsManager.FirebaseIsAvailable);
            Assert.Contains(PushTopic, FirebaseMessaging.SubscribedTopics);
            return game;
        }

        public static AudioClip Clip(string name, float seconds = 10f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }
}
