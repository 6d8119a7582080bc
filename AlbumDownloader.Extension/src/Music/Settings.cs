using System.Configuration;

namespace AlbumDownloader.Extension.Music
{
    /// <summary>
    /// The music sites' settings, saved per user.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Sets every value first: Mono's provider saves a value left at its default as empty.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in this.Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        /// <summary>
        /// The chiasenhac.com account.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        /// <summary>
        /// Reads the chiasenhac.com links that only a signed-in account gets.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsLossLess
        {
            get { return (bool)this["IsLossLess"]; }
            set { this["IsLossLess"] = value; }
        }

        /// <summary>
        /// Text matched, in lower case, inside a chiasenhac.com download link.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("128kbps")]
        public string ChiaSeNhacQuality
        {
            get { return (string)this["ChiaSeNhacQuality"]; }
            set { this["ChiaSeNhacQuality"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string IDMPath
        {
            get { return (string)this["IDMPath"]; }
            set { this["IDMPath"] = value; }
        }

        /// <summary>
        /// The album service account; empty when logged out.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Email
        {
            get { return (string)this["Email"]; }
            set { this["Email"] = value; }
        }

        /// <summary>
        /// Keeps the Vietnamese accents in folder and file names.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsVietFolder
        {
            get { return (bool)this["IsVietFolder"]; }
            set { this["IsVietFolder"] = value; }
        }

        /// <summary>
        /// Puts each album's songs in a folder of its own.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsSplitFolder
        {
            get { return (bool)this["IsSplitFolder"]; }
            set { this["IsSplitFolder"] = value; }
        }
    }
}
