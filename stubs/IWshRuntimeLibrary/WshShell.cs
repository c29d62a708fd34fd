// Stand-in for the Windows Script Host COM library, which Mono lacks.
using System;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public WshCollection SpecialFolders { get; } = new WshCollection();

        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshCollection
    {
        public object Item(ref object index)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), (string)index));
        }
    }
}
