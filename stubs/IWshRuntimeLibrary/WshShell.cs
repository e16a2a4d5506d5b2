// Stand-in for Windows Script Host's shell object, the COM library IWshRuntimeLibrary: there is no COM
// off Windows. Only what CreateShortCut calls is here. Save() writes the shortcut file at the path it
// was created with, holding its four properties as plain name=value lines, and replaces a file that
// is already there.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string pathLink;

        public WshShortcut(string pathLink)
        {
            this.pathLink = pathLink;
        }

        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(pathLink, new[]
            {
                "TargetPath=" + TargetPath,
                "WorkingDirectory=" + WorkingDirectory,
                "Description=" + Description,
                "IconLocation=" + IconLocation
            });
        }
    }
}
