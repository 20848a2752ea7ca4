using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace TelsaLin.Tests
{
    /// <summary>
    /// Tests share Settings.Default and the process working folder, so none of them run in parallel.
    /// </summary>
    [CollectionDefinition("Settings", DisableParallelization = true)]
    public class SettingsCollection
    {
    }

    /// <summary>
    /// Each test starts from the default settings and a fresh copy of the shipped VrProfiles.xml in
    /// a working folder of its own, under the invariant culture that App sets.
    /// </summary>
    [Collection("Settings")]
    public abstract class WorkingFolder : IDisposable
    {
        private readonly string previousFolder = Directory.GetCurrentDirectory();
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "TelsaLin.Tests." + Guid.NewGuid().ToString("N"));

        protected WorkingFolder()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Properties.Settings.Default.Reset();
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "VrProfiles.xml"), Path.Combine(folder, "VrProfiles.xml"));
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousFolder);
            Directory.Delete(folder, true);
        }
    }
}
