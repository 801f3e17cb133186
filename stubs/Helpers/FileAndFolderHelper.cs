// Stand-in for the maker's helpers library (namespace Helpers), which no package registry serves:
// lists the files of a folder.
using System.Collections.Generic;
using System.IO;

namespace Helpers
{
    public static class FileAndFolderHelper
    {
        /// <summary>
        /// The full paths of the files in folder that match searchPattern, such as "*.png".
        /// </summary>
        public static List<string> GetFilesWith(string folder, string searchPattern, SearchOption option)
        {
            return new List<string>(Directory.GetFiles(Path.GetFullPath(folder), searchPattern, option));
        }
    }
}
