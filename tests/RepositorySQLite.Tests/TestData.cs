using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RepositorySQLite.Tests
{
    internal static class TestData
    {
        /// <summary>
        /// Points LocalApplicationData at a fresh folder before any test touches Constant, so that
        /// every run gets its own master.db.
        /// </summary>
        [ModuleInitializer]
        internal static void UseFreshDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "RepositorySQLite.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        internal static string NewName() => "t" + Guid.NewGuid().ToString("N");
    }
}
