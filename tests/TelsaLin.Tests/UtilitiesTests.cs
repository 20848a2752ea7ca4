using System.Diagnostics;
using System.IO;
using Xunit;

namespace TelsaLin.Tests
{
    public class UtilitiesTests : WorkingFolder
    {
        /// <summary>
        /// No process has a window on this machine, so a running HookTest process must not be listed.
        /// </summary>
        [Fact]
        public void GetOpenApps_LeavesOutAHookTestProcessWithoutAWindow()
        {
            string hookTest = Path.Combine(folder, "HookTest");
            File.Copy("/bin/sleep", hookTest);
            using (Process process = Process.Start(hookTest, "30"))
            {
                try
                {
                    Assert.Equal("HookTest", Process.GetProcessById(process.Id).ProcessName);
                    Assert.DoesNotContain(Utilities.GetOpenApps(), p => p.Id == process.Id);
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
        }
    }
}
