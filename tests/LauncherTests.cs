using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ViperionBootstrapper.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void ListedKeyLaunchesViperionV2AndWaitsForIt()
        {
            string standIn = Path.Combine(ProgramRunner.RepoRoot, "stubs/ViperionV2/bin/ViperionV2.exe");
            var (output, _) = ProgramRunner.Run("ViperionLauncher", "B282-IIx9-Oi82-XX4i\n\n", new Dictionary<string, string> { ["VIPERION_V2_PATH"] = standIn });

            Assert.Contains("License key accepted. Launching ViperionV2...", output);
            Assert.Contains("[ ! ] Loading...", output);
            Assert.Contains("[ ! ] Loaded!", output);
            Assert.Contains("[ ! ] ViperionV2 has exited.", output);
            Assert.Contains("Press Enter to exit...", output);
        }

        [Fact]
        public void MissingViperionV2IsReported()
        {
            string missing = Path.Combine(ProgramRunner.NewFolder(), "ViperionV2.exe");
            var (output, _) = ProgramRunner.Run("ViperionLauncher", "7762-xIos-RusI-82Nq\n\n", new Dictionary<string, string> { ["VIPERION_V2_PATH"] = missing });

            Assert.Contains("Error launching ViperionV2:", output);
            Assert.True(output.IndexOf("Error launching ViperionV2:") < output.IndexOf("Press Enter to exit..."));
        }
    }
}
