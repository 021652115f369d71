// Stand-in written for this project: the program entry that Android's zygote would be. The Droid
// head compiles this file (stubs/Android/Android.targets) and the phone starts its MainLauncher.
namespace Android.Emulator
{
    internal static class LauncherMain
    {
        private static int Main(string[] args)
        {
            return Launcher.Main(typeof(LauncherMain).Assembly, args);
        }
    }
}
