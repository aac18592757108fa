/*
 * Gates the start of a separate executable behind a console key check. The user gets two tries to
 * type a string that exactly matches one of three built-in keys. On a match it clears the screen,
 * shows a banner, waits about 25 seconds, then starts the executable and blocks until it exits.
 * After the second miss it tries to delete its own running file. In every case it waits for Enter
 * before closing.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ViperionBootstrapper
{
    internal class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("[!] Please input your license key to launch!");
            string[] validKeys = { "B282-IIx9-Oi82-XX4i", "7762-xIos-RusI-82Nq", "4Hfr-Omn-aIlo-XXXX" };

            // With 2, the first miss prints "1 try remaining" and the second gives TriesLeft 0,
            // which takes the delete branch.
            int maxTries = 2;
            int triesUsed = 0;

            bool keyAccepted = false;

            while (triesUsed < maxTries)
            {
                triesUsed++;
                string inputKey = Console.ReadLine();

                // The match is exact and case-sensitive. A null from ended input matches no key,
                // so it just uses up a try.
                if (Array.IndexOf(validKeys, inputKey) != -1)
                {
                    keyAccepted = true;
                    Console.WriteLine("License key accepted. Launching ViperionV2...");
                    Console.Clear();
                    DisplayAsciiArt();
                    System.Threading.Thread.Sleep(20000);
                    Console.WriteLine("[ ! ] Loaded!");
                    System.Threading.Thread.Sleep(5000);
                    LaunchViperionV2();
                    // Without this break, a success on the first try leaves triesUsed at 1, so the
                    // loop would ask for a key again after the launched program exits.
                    break;
                }
                else
                {
                    int TriesLeft = maxTries - triesUsed;
                    if (TriesLeft > 0)
                    {
                        Console.WriteLine($"Invalid license key. {TriesLeft} {((TriesLeft == 1) ? "try" : "tries")} remaining.");
                        Console.WriteLine("[!] Please input your license key to launch!");
                    }
                    else
                    {
                        Console.WriteLine("Invalid license key. Deleting bootstrapper...");
                        DeleteBootstrapper();
                    }
                }
            }

            // This tells a loop that ended by running out of tries apart from one that ended by
            // break.
            if (!keyAccepted)
            {
                Console.WriteLine("Bootstrapper deleted or terminated.");
            }

            Console.WriteLine("Press Enter to exit...");
            Console.ReadLine();
        }

        static void DisplayAsciiArt()
        {
            Console.WriteLine(@"
  ██╗   ██╗    ██╗    ██████╗     ███████╗    ██████╗     ██╗     ██████╗     ███╗   ██╗
  ██║   ██║    ██║    ██╔══██╗    ██╔════╝    ██╔══██╗    ██║    ██╔═══██╗    ████╗  ██║
  ██║   ██║    ██║    ██████╔╝    █████╗      ██████╔╝    ██║    ██║   ██║    ██╔██╗ ██║
  ╚██╗ ██╔╝    ██║    ██╔═══╝     ██╔══╝      ██╔══██╗    ██║    ██║   ██║    ██║╚██╗██║
   ╚████╔╝     ██║    ██║         ███████╗    ██║  ██║    ██║    ╚██████╔╝    ██║ ╚████║
    ╚═══╝      ╚═╝    ╚═╝         ╚══════╝    ╚═╝  ╚═╝    ╚═╝     ╚═════╝     ╚═╝  ╚═══╝
      

    [ ! ] Loading...
    [ + ] Please wait...
");
        }

        static void LaunchViperionV2()
        {
            // The environment variable wins when set; otherwise the fixed path is used.
            string viperionV2Path = Environment.GetEnvironmentVariable("VIPERION_V2_PATH") ?? @"C:\Users\exampleuser\Downloads\ViperionV2\bin\Debug\net8.0-windows\ViperionV2.exe";

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = viperionV2Path;
            // Redirection needs UseShellExecute off. The child's streams are redirected but never
            // read here, so its output does not reach this console.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = true; // Allow input redirection
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;

            try
            {
                Process process = Process.Start(startInfo);
                // A start failure, such as a missing file, goes to the catch; Main then goes on to
                // the Enter prompt.
                process.WaitForExit();
                Console.WriteLine("[ ! ] ViperionV2 has exited.");
                System.Threading.Thread.Sleep(5000);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error launching ViperionV2: " + ex.Message);
            }
        }

        static void DeleteBootstrapper()
        {
            string bootstrapperPath = Process.GetCurrentProcess().MainModule.FileName;

            try
            {
                // Any exception is caught and only its message printed, so a failed delete still
                // lets Main finish.
                File.Delete(bootstrapperPath);
                Console.WriteLine("Bootstrapper deleted successfully.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error deleting bootstrapper: " + ex.Message);
            }
        }
    }
}
