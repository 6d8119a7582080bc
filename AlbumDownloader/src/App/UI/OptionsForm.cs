/*
 * Builds a two-column options dialog at run time. Each setting gets a label in the first column
 * and an edit control in the second, filled from the shared Default instances of the core, music
 * and proxy settings. The Save button copies every control back into those instances, saves all
 * three and closes the dialog with OK. Closing any other way leaves the in-memory settings as they
 * were.
 */
using System;
using System.Windows.Forms;
using AlbumDownloader.Core.Common;
using CoreSettings = AlbumDownloader.Core.Settings;
using MusicSettings = AlbumDownloader.Extension.Music.Settings;
using ProxySettings = AlbumDownloader.Extension.Protocols.Settings;

namespace AlbumDownloader.App.UI
{
    /// <summary>
    /// Edits and saves the download, music site and proxy settings.
    /// </summary>
    public class OptionsForm : Form
    {
        /// <summary>
        /// Grid of label and control rows; its RowCount also serves as the index of the next free
        /// row.
        /// </summary>
        private readonly TableLayoutPanel table = new TableLayoutPanel();

        public OptionsForm()
        {
            this.Text = "Cấu hình";
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.table.ColumnCount = 2;
            this.table.AutoSize = true;
            this.table.Dock = DockStyle.Fill;
            this.Controls.Add(this.table);

            CoreSettings core = CoreSettings.Default;
            MusicSettings music = MusicSettings.Default;
            ProxySettings proxy = ProxySettings.Default;

            // The order of these calls is the order of the rows on screen, because each AddRow
            // appends at the current RowCount.
            TextBox downloadFolder = this.AddText("Thư mục tải về", core.DownloadFolder);
            CheckBox splitFolder = this.AddCheck("Mỗi album một thư mục", music.IsSplitFolder);
            CheckBox vietFolder = this.AddCheck("Giữ tên tiếng Việt có dấu", music.IsVietFolder);
            TextBox idmPath = this.AddText("Đường dẫn IDM", music.IDMPath);
            TextBox userName = this.AddText("Tài khoản chiasenhac.com", music.UserName);
            TextBox password = this.AddText("Mật khẩu chiasenhac.com", music.Password);
            password.PasswordChar = '*';
            CheckBox lossLess = this.AddCheck("Tải nhạc Lossless (chiasenhac.com)", music.IsLossLess);
            TextBox quality = this.AddText("Chất lượng chiasenhac.com", music.ChiaSeNhacQuality);
            CheckBox nhacCuaTuiQuality = this.AddCheck("Chất lượng cao (nhaccuatui.com)", core.NhacCuaTuiQuality);
            CheckBox useProxy = this.AddCheck("Dùng proxy", proxy.UseProxy);
            TextBox proxyAddress = this.AddText("Địa chỉ proxy", proxy.ProxyAddress);
            // The port is edited as plain text and is only parsed when saving.
            TextBox proxyPort = this.AddText("Cổng proxy", proxy.ProxyPort.ToString());
            CheckBox byPassOnLocal = this.AddCheck("Không dùng proxy cho địa chỉ nội bộ", proxy.ProxyByPassOnLocal);
            TextBox proxyUserName = this.AddText("Tài khoản proxy", proxy.ProxyUserName);
            TextBox proxyPassword = this.AddText("Mật khẩu proxy", proxy.ProxyPassword);
            proxyPassword.PasswordChar = '*';
            TextBox proxyDomain = this.AddText("Tên miền proxy", proxy.ProxyDomain);

            Button btnSave = new Button();
            btnSave.Text = "Lưu";
            btnSave.Click += delegate
            {
                int port;
                // A port that is not an integer stops the save before any setting is assigned. The
                // range is not checked, so 0, -5 or 99999 is accepted.
                if (!int.TryParse(proxyPort.Text, out port))
                {
                    MessageBox.Show("Cổng proxy phải là số", "Thông báo");
                    return;
                }
                core.DownloadFolder = PathHelper.GetWithBackslash(downloadFolder.Text);
                core.NhacCuaTuiQuality = nhacCuaTuiQuality.Checked;
                music.IsSplitFolder = splitFolder.Checked;
                music.IsVietFolder = vietFolder.Checked;
                music.IDMPath = idmPath.Text;
                music.UserName = userName.Text;
                music.Password = password.Text;
                music.IsLossLess = lossLess.Checked;
                // The quality text is stored lower-cased, so "320K" is saved as "320k".
                music.ChiaSeNhacQuality = quality.Text.ToLower();
                proxy.UseProxy = useProxy.Checked;
                proxy.ProxyAddress = proxyAddress.Text;
                proxy.ProxyPort = port;
                proxy.ProxyByPassOnLocal = byPassOnLocal.Checked;
                proxy.ProxyUserName = proxyUserName.Text;
                proxy.ProxyPassword = proxyPassword.Text;
                proxy.ProxyDomain = proxyDomain.Text;
                // Each settings object is saved on its own. If one Save throws, the objects saved
                // before it are written and the later ones are not.
                core.Save();
                music.Save();
                proxy.Save();
                // On a form shown with ShowDialog, setting DialogResult closes it and returns OK
                // to the caller.
                this.DialogResult = DialogResult.OK;
            };
            this.AcceptButton = btnSave;
            // The button goes in the second column of the row after the last setting. With 16 rows
            // added it lands in row 16, and RowCount is not advanced.
            this.table.Controls.Add(btnSave, 1, this.table.RowCount);
        }

        /// <summary>
        /// Adds a 300-pixel text box holding value as the next row and returns it, so the save
        /// handler can read it later.
        /// </summary>
        private TextBox AddText(string label, string value)
        {
            TextBox box = new TextBox();
            box.Text = value;
            box.Width = 300;
            this.AddRow(label, box);
            return box;
        }

        /// <summary>
        /// Adds a check box set to value as the next row and returns it for the save handler.
        /// </summary>
        private CheckBox AddCheck(string label, bool value)
        {
            CheckBox box = new CheckBox();
            box.Checked = value;
            this.AddRow(label, box);
            return box;
        }

        /// <summary>
        /// Puts the label in column 0 and the control in column 1 of the row at RowCount, then
        /// advances RowCount so the next call fills a new row.
        /// </summary>
        private void AddRow(string label, Control control)
        {
            this.table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, this.table.RowCount);
            this.table.Controls.Add(control, 1, this.table.RowCount);
            this.table.RowCount++;
        }
    }
}
