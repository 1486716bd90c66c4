using System;
using System.IO;

namespace Melvevan.WS.Renderer.Tests
{
    /// <summary>Finds the repository's folders from the test assembly's location.</summary>
    internal static class TestPaths
    {
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>Puts stubs/ (which holds the cmd.exe stand-in) first on this process's PATH.</summary>
        public static void PutStubsOnPath()
        {
            string stubs = Path.Combine(RepoRoot, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            if (!path.StartsWith(stubs + Path.PathSeparator))
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
        }
    }
}
