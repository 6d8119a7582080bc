/*
 * Lets the user add an album by pasting its link. The click handler finds the music handler whose
 * URL pattern matches and creates that handler's downloader to read the album details. It then
 * adds the album name and link to every open main window and closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Music.Entities;
using AlbumDownloader.Extension.Music.Impl;

namespace AlbumDownloader.UI
{
    /// <summary>
    /// Adds an album by its URL; the name is read from the album page by the site's downloader.
    /// </summary>
    public class NewAlbum : Form
    {
        private readonly TextBox tbxUrl = new TextBox();

        public NewAlbum()
        {
            this.Text = "Thêm Album";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(460, 75);
            Button btnAdd = new Button();
            btnAdd.Text = "Thêm";
            btnAdd.Location = new Point(190, 42);
            btnAdd.Click += this.btnAdd_Click;
            this.AcceptButton = btnAdd;
            this.tbxUrl.SetBounds(90, 12, 355, 20);
            this.Controls.Add(new Label { Text = "Link Album", Location = new Point(10, 15), Width = 80 });
            this.Controls.AddRange(new Control[] { this.tbxUrl, btnAdd });
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are removed before matching, and the trimmed link is the one that
            // gets stored.
            string url = this.tbxUrl.Text.Trim();
            MusicDownloadExtension musicExtension = (MusicDownloadExtension)AppManager.Instance.Application.GetExtensionByType(typeof(MusicDownloadExtension));
            MusicDownloadHandler handler = musicExtension.GetHandlerByURL(url);
            // If no handler claims the URL, a message is shown and the dialog stays open for
            // another try.
            if (handler == null)
            {
                MessageBox.Show("Trang nhạc này chưa được hỗ trợ", "Thông báo");
                return;
            }

            Album album;
            try
            {
                // handler.Type is created through its parameterless constructor and cast, so it
                // must derive from BaseMusicDownloader or the cast throws.
                BaseMusicDownloader downloader = (BaseMusicDownloader)Activator.CreateInstance(handler.Type);
                album = downloader.GetAlbumInfo(ResourceLocation.FromURL(url));
            }
            catch (WebException ex)
            {
                // Only network errors are reported here; the form stays open so the link can be
                // corrected.
                MessageBox.Show("Không đọc được album: " + ex.Message, "Thông báo");
                return;
            }

            // Every open Main window receives the album; with none open, the album is read but not
            // added anywhere.
            foreach (Main main in Application.OpenForms.OfType<Main>())
            {
                main.AddAlbum(album.Name, url);
            }
            this.Close();
        }
    }
}
