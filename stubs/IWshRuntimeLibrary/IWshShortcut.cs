// Stand-in for the Windows Script Host COM library, which Mono lacks:
// a shortcut is saved as a text file of its fields, not in the binary .lnk format.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Description { get; set; }
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string _fullName;

        public WshShortcut(string fullName)
        {
            _fullName = fullName;
        }

        public string Description { get; set; }
        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(_fullName, new[]
            {
                "Description=" + Description,
                "TargetPath=" + TargetPath,
                "Arguments=" + Arguments,
                "IconLocation=" + IconLocation
            });
        }
    }
}
