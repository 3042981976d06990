using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LORRETEC.Tests
{
    /// <summary>A clean engine for one test, with player prefs saved to a file of its own.</summary>
    public sealed class TestWorld : IDisposable
    {
        private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "lorretec-prefs-" + Guid.NewGuid() + ".json");

        public TestWorld()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsFile);
            Debug.Verbose = false;
            Engine.Reset();
            StandInStore.Reset();
        }

        /// <summary>Ends the session as quitting would, forgets everything in memory, and keeps the saved file.</summary>
        public void Restart()
        {
            Application.Quit();
            Engine.Reset();
        }

        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
            Engine.Reset();
            File.Delete(prefsFile);
        }
    }
}
