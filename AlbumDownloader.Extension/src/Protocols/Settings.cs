/*
 * Keeps the per-user proxy options as .NET application settings. Each property reads and writes
 * the entry of the same name in the base class's value store, and gives its DefaultSettingValue
 * until a user value is saved. One synchronized instance is shared through Default: OptionsForm
 * edits and saves it, and HttpFtpProtocolExtension keeps a reference to it.
 */
using System.Configuration;

namespace AlbumDownloader.Extension.Protocols
{
    /// <summary>
    /// The proxy settings, saved per user.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe wrapper typed as SettingsBase, which is why the cast
        /// is needed. Every caller that goes through Default gets this same object.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseProxy
        {
            get { return (bool)this["UseProxy"]; }
            set { this["UseProxy"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyAddress
        {
            get { return (string)this["ProxyAddress"]; }
            set { this["ProxyAddress"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("8080")]
        public int ProxyPort
        {
            // The cast to int holds because the property is declared int, its default "8080" is
            // converted to that type, and OptionsForm only assigns a parsed int.
            get { return (int)this["ProxyPort"]; }
            set { this["ProxyPort"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ProxyByPassOnLocal
        {
            get { return (bool)this["ProxyByPassOnLocal"]; }
            set { this["ProxyByPassOnLocal"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyUserName
        {
            get { return (string)this["ProxyUserName"]; }
            set { this["ProxyUserName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyPassword
        {
            get { return (string)this["ProxyPassword"]; }
            set { this["ProxyPassword"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyDomain
        {
            get { return (string)this["ProxyDomain"]; }
            set { this["ProxyDomain"] = value; }
        }
    }
}
