using System;
using System.IO;
using System.Runtime.CompilerServices;
using BrainCloud;
using UnityEngine;

namespace Game.Tests.Game
{
    /// Fresh engine, data folder and server data (this folder's server.json) for each test.
    public abstract class GameTestBase : IDisposable
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTestBase()
        {
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA", TestFile("server.json"));
            GameServerStandIn.grantPurchases = false;
            StandInHost.Reset();
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with the calling source file's path, so the
        /// file is looked up beside the test sources rather than in the working directory.
        /// </summary>
        protected static string TestFile(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        /// Runs frames until done() holds (at most a second of game time).
        protected static void Pump(Func<bool> done)
        {
            // Stops silently after 60 frames when done() never holds, leaving the caller's
            // assertions to fail.
            for (int i = 0; i < 60 && !done(); i++) StandInHost.Frame();
        }

        public void Dispose()
        {
            GameServerStandIn.grantPurchases = false;
            StandInHost.Reset();
            // A folder that cannot be deleted is left in the temp directory instead of failing the
            // test.
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
