using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AlbumDownloader.UI
{
    /// <summary>
    /// Makes the embedded browser of this program render as the newest installed browser.
    /// </summary>
    public class EmbbedWebControl
    {
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        public void InitWebBrowser(Form form)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
            {
                key.SetValue(Path.GetFileName(Application.ExecutablePath), 11001, RegistryValueKind.DWord);
            }
        }
    }
}
