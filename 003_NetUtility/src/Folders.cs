using System;
using System.IO;

namespace NetUtility
{
    /// <summary>
    /// The program's folders. Each is created if missing and ends with a path separator, so
    /// callers may append file names directly.
    /// </summary>
    public static class Folders
    {
        public static string GetCynoTiaForWindowsFolder()
        {
            return GetFolder(SpecialFolderType.ApplicationData, "CynoTia");
        }

        /// <summary>
        /// The CSIDL value of a SpecialFolderType is the value of the same Environment.SpecialFolder.
        /// </summary>
        private static string GetFolder(SpecialFolderType specialFolderType, string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)specialFolderType), name);
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }
    }
}
