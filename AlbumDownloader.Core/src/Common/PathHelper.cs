using System.IO;

namespace AlbumDownloader.Core.Common
{
    public static class PathHelper
    {
        /// <summary>
        /// Ends the folder with a separator, so a file name can be appended: D:\Music gives D:\Music\.
        /// </summary>
        public static string GetWithBackslash(string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\") || path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                return path;
            }
            return path + "\\";
        }
    }
}
