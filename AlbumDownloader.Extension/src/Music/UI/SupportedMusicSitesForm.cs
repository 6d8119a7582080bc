/*
 * Shows a read-only table with one row per music download handler registered with the music
 * extension, giving its name and URL pattern. The rows are built once, when the form is
 * constructed.
 */
using System.Windows.Forms;
using AlbumDownloader.Core;

namespace AlbumDownloader.Extension.Music.UI
{
    /// <summary>
    /// Lists the supported music sites and the album URLs each one takes.
    /// </summary>
    public class SupportedMusicSitesForm : Form
    {
        public SupportedMusicSitesForm()
        {
            this.Text = "Hỗ trợ trang nhạc";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(560, 160);
            ListView lsvSites = new ListView();
            lsvSites.Name = "lsvSites";
            lsvSites.View = View.Details;
            lsvSites.FullRowSelect = true;
            lsvSites.Dock = DockStyle.Fill;
            lsvSites.Columns.Add("Trang nhạc", 120);
            lsvSites.Columns.Add("Mẫu URL", 420);
            // The extension is looked up by type on the running application and cast, so
            // AppManager must already be initialized; Program.Start does this. If no such
            // extension is registered, the cast gives null and reading Handlers throws. Handlers
            // added after construction do not appear.
            MusicDownloadExtension musicExtension = (MusicDownloadExtension)AppManager.Instance.Application.GetExtensionByType(typeof(MusicDownloadExtension));
            foreach (MusicDownloadHandler handler in musicExtension.Handlers)
            {
                lsvSites.Items.Add(new ListViewItem(new string[] { handler.Name, handler.UrlPattern }));
            }
            this.Controls.Add(lsvSites);
        }
    }
}
