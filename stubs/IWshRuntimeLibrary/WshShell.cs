// Stand-in for Windows Script Host's WshShell, which this machine does not have: a shortcut
// is a small text file that names its target, written by Save.
using System.IO;

namespace IWshRuntimeLibrary
{
    internal class WshShell
    {
        public object CreateShortcut(string pathLink) => new WshShortcut(pathLink);

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string fullName) { FullName = fullName; }
            public string FullName { get; }
            public string Description { get; set; }
            public string IconLocation { get; set; }
            public string TargetPath { get; set; }
            public int WindowStyle { get; set; }
            public string WorkingDirectory { get; set; }

            public void Save()
            {
                File.WriteAllLines(FullName, new[] { "[Shortcut]", "TargetPath=" + TargetPath,
                    "WorkingDirectory=" + WorkingDirectory, "Description=" + Description,
                    "IconLocation=" + IconLocation, "WindowStyle=" + WindowStyle });
            }
        }
    }
}
