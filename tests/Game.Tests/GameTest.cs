using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets a fresh player: no objects, a new clock and its own data folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            Engine.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Engine.SetDataPath(DataPath);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The boot object as the start builds it.</summary>
        protected static GameObject BootSystems()
        {
            return Start.Boot.Build();
        }
    }
}
