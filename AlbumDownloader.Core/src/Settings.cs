using System;
using System.Configuration;
using System.IO;
using AlbumDownloader.Core.Common;

namespace AlbumDownloader.Core
{
    /// <summary>
    /// The download settings, saved per user.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Ends with a separator. Empty means the "Album Downloader" folder in the user's music folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DownloadFolder
        {
            get
            {
                string folder = (string)this["DownloadFolder"];
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Album Downloader");
                }
                return PathHelper.GetWithBackslash(folder);
            }
            set { this["DownloadFolder"] = value; }
        }

        /// <summary>
        /// True reads nhaccuatui songs through their download keys (high quality).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NhacCuaTuiQuality
        {
            get { return (bool)this["NhacCuaTuiQuality"]; }
            set { this["NhacCuaTuiQuality"] = value; }
        }
    }
}
