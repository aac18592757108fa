using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.IO.Compression;

namespace ViperionBootstrapper
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("[!] Please input your license key to launch:");

            // valid license keys
            string[] validLicenses = new string[] {"B282-IIx9-Oi82-XX4i", "7762-xIos-RusI-82Nq", "B282-IIx9-Oi82-XX4i", "   B282-IIx9-Oi82-XX4i", "7762-xIos-RusI-82Nq", "7762-xIos-RusI-82Nq", "4Hfr-Omn-aIlo-XXXX", "4Hfr-Omn-aIlo-XXXX", "V39-BiO-qhG-418" };

            int maxAttempts = 2;
            int attempts = 0;

            // Track whether a valid key was entered
            bool isTerminatedIntentionally = false;

            while (attempts < maxAttempts)
            {
                attempts++;
                string inputKey = Console.ReadLine();

                // checking to see if your input key is on the list
                if (Array.IndexOf(validLicenses, inputKey) != -1)
                {
                    isTerminatedIntentionally = true; // Set true when a valid key is entered
                    Console.WriteLine("License key accepted. Downloading and fetching data of ViperionV2...");
                    Thread.Sleep(5000);

                    Console.WriteLine("Now we will download ViperionV2.zip. When done, extract it and open the bin folder to run the executable.");
                    Console.WriteLine("Do you understand the order? [Yes/No]");
                    string understoodResponse = Console.ReadLine();

                    if (understoodResponse?.ToLower() == "yes")
                    {
                        string downloadUrl = Environment.GetEnvironmentVariable("VIPERION_DOWNLOAD_URL") ?? "https://downloads.example/ViperionV2.zip";

                        string zipFilePath = Path.Combine(Path.GetTempPath(), "ViperionV2.zip");
                        string extractDirectory = Path.Combine(Path.GetTempPath(), "ViperionV2");

                        try
                        {
                            using (WebClient webClient = new WebClient())
                            {
                                webClient.DownloadFile(downloadUrl, zipFilePath);
                            }

                            if (!Directory.Exists(extractDirectory))
                            {
                                Directory.CreateDirectory(extractDirectory);
                            }

                            ZipFile.ExtractToDirectory(zipFilePath, extractDirectory, true);

                            string executablePath = Path.Combine(extractDirectory, "bin", "ViperionV2.exe");
                            if (File.Exists(executablePath))
                            {
                                Process.Start(executablePath);
                                Console.WriteLine("[ ! ] ViperionV2 is now running.");
                            }
                            else
                            {
                                Console.WriteLine("Error: ViperionV2 executable not found.");
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error downloading or extracting ViperionV2.zip: " + ex.Message);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Order not understood. Deleting bootstrapper...");

                        DeleteBootstrapper();
                    }

                    break;
                }
                else
                {
                    int remainingAttempts = maxAttempts - attempts;
                    if (remainingAttempts > 0)
                    {
                        Console.WriteLine($"Invalid license key. {remainingAttempts} {(remainingAttempts == 1 ? "try" : "tries")} remaining.");
                        Console.WriteLine("[!] Please input your license key to launch:");
                    }
                    else
                    {
                        Console.WriteLine("Invalid license key. Deleting bootstrapper...");

                        DeleteBootstrapper();
                    }
                }
            }

            // No valid key was entered
            if (!isTerminatedIntentionally)
            {
                Console.WriteLine("Bootstrapper deleted or terminated.");
            }

            Console.WriteLine("Press Enter to exit...");
            Console.ReadLine();
        }


        private static void DeleteBootstrapper()
        {
            string fileName = Process.GetCurrentProcess().MainModule.FileName;

            try
            {
                File.Delete(fileName);
                Console.WriteLine("Bootstrapper deleted successfully.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error deleting bootstrapper: " + ex.Message);
            }
        }
    }
}
