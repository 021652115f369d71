// Stand-in written for this project: the phone run from a terminal. It starts the app's
// MainLauncher activity, prints the screen, reads the device screen's commands from standard input
// and prints the screen again after each command and after each change that comes by itself.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Android.Emulator
{
    public static class Launcher
    {
        /// <summary>Options: --data FOLDER (the app's data, default ~/.local/share/ZensaBex), --fresh (a new install), --manifest FILE, --store-version N (the store's newest version).</summary>
        public static int Main(Assembly app, string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ZensaBex");
            bool fresh = false;
            string manifest = null;
            int storeVersion = DeviceState.InstalledVersionCode;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data":
                        data = args[++i];
                        break;
                    case "--fresh":
                        fresh = true;
                        break;
                    case "--manifest":
                        manifest = args[++i];
                        break;
                    case "--store-version":
                        storeVersion = int.Parse(args[++i]);
                        break;
                    default:
                        Console.Error.WriteLine("usage: [--data FOLDER] [--fresh] [--manifest FILE] [--store-version N]");
                        return 2;
                }
            }
            var phone = Phone.Launch(app, data, fresh, manifest, storeVersion);
            var output = new object();
            Print(output, phone.Do("screen"));
            bool running = true;
            var watcher = new Thread(() =>
            {
                while (Volatile.Read(ref running))
                {
                    Thread.Sleep(250);
                    try
                    {
                        var changed = phone.Changed();
                        if (changed != null && Volatile.Read(ref running))
                        {
                            Print(output, changed);
                        }
                    }
                    catch (Exception)
                    {
                        // A crash is told by the command loop.
                    }
                }
            }) { IsBackground = true };
            watcher.Start();
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null && !phone.Device.AppEnded)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        Print(output, phone.Do(line));
                        if (line.Trim() == "quit")
                        {
                            return 0;
                        }
                    }
                    catch (Exception e) when (!(e.InnerException != null && e.Message.StartsWith("The app crashed")))
                    {
                        Print(output, "! " + e.Message);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Print(output, "! " + e.Message + "\n" + e.InnerException);
                return 1;
            }
            finally
            {
                Volatile.Write(ref running, false);
                phone.Quit();
            }
        }

        private static void Print(object output, string text)
        {
            lock (output)
            {
                Console.WriteLine(text);
                Console.WriteLine("----");
            }
        }
    }
}
