using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace ViperionBootstrapper.Tests
{
    public class BootstrapperTests
    {
        [Theory]
        [InlineData("ViperionBootstrapper")]
        [InlineData("ViperionLauncher")]
        public void TwoWrongKeysDeleteTheRunningExecutable(string program)
        {
            var (output, executable) = ProgramRunner.Run(program, "wrong\n\n");

            Assert.Contains("Invalid license key. 1 try remaining.", output);
            Assert.Contains("Invalid license key. Deleting bootstrapper...", output);
            Assert.Contains("Bootstrapper deleted successfully.", output);
            Assert.Contains("Bootstrapper deleted or terminated.", output);
            Assert.Contains("Press Enter to exit...", output);
            Assert.False(File.Exists(executable));
        }

        [Fact]
        public void OrderNotUnderstoodDeletesTheBootstrapper()
        {
            var (output, executable) = ProgramRunner.Run("ViperionBootstrapper", "B282-IIx9-Oi82-XX4i\nno\n\n");

            Assert.Contains("Order not understood. Deleting bootstrapper...", output);
            Assert.False(File.Exists(executable));
        }

        [Fact]
        public void DownloadsExtractsAndStartsViperionV2TwiceInARow()
        {
            string site = ProgramRunner.NewFolder();
            ZipFile.CreateFromDirectory(Path.Combine(ProgramRunner.RepoRoot, "stubs/ViperionV2"), Path.Combine(site, "ViperionV2.zip"));
            string temp = ProgramRunner.NewFolder();

            using (HttpListener server = Serve(site, out string address))
            {
                for (int run = 0; run < 2; run++)
                {
                    var (output, _) = ProgramRunner.Run("ViperionBootstrapper", "wrong\n7762-xIos-RusI-82Nq\nYes\n\n", Settings(temp, address + "ViperionV2.zip"));

                    Assert.Contains("License key accepted.", output);
                    Assert.Contains("[ ! ] ViperionV2 is now running.", output);
                    Assert.True(File.Exists(Path.Combine(temp, "ViperionV2/bin/ViperionV2.exe")));
                }
            }
        }

        [Fact]
        public void DownloadErrorsAreReported()
        {
            string site = ProgramRunner.NewFolder();
            ZipFile.CreateFromDirectory(ProgramRunner.NewFolder(), Path.Combine(site, "Empty.zip"));

            using (HttpListener server = Serve(site, out string address))
            {
                var cases = new Dictionary<string, string> { ["Empty.zip"] = "Error: ViperionV2 executable not found.", ["Missing.zip"] = "Error downloading or extracting ViperionV2.zip:" };
                foreach (var (file, error) in cases)
                {
                    var (output, _) = ProgramRunner.Run("ViperionBootstrapper", "B282-IIx9-Oi82-XX4i\nyes\n\n", Settings(ProgramRunner.NewFolder(), address + file));

                    Assert.Contains(error, output);
                    Assert.True(output.IndexOf(error) < output.IndexOf("Press Enter to exit..."));
                }
            }
        }

        static Dictionary<string, string> Settings(string temp, string url)
        {
            return new Dictionary<string, string> { ["TMPDIR"] = temp, ["VIPERION_DOWNLOAD_URL"] = url };
        }

        // Serves the files of a folder on 127.0.0.1, and 404 for any other path.
        static HttpListener Serve(string folder, out string address)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();

            HttpListener server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context = await server.GetContextAsync();
                    string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                    if (File.Exists(path))
                    {
                        byte[] body = File.ReadAllBytes(path);
                        context.Response.OutputStream.Write(body);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
            return server;
        }
    }
}
