/*
 * Logs in at the album service's login address. On success it stores the email in the music
 * settings and refreshes the login and register buttons of every open main window.
 */
using System.Linq;
using System.Windows.Forms;
using AlbumDownloader.Code;

namespace AlbumDownloader.UI
{
    public class frmLogin : AccountForm
    {
        public frmLogin()
            : base("Đăng nhập")
        {
        }

        protected override string ServiceUrl
        {
            get { return DataConfiguration.PostLogin; }
        }

        /// <summary>
        /// The service answers "OK" to a known email and password.
        /// </summary>
        protected override void OnAnswer(string email, string answer)
        {
            // Any reply other than exactly "OK" is shown as the message and keeps the dialog open.
            if (answer != "OK")
            {
                MessageBox.Show(answer, "Thông báo");
                return;
            }
            AlbumDownloader.Extension.Music.Settings.Default.Email = email;
            AlbumDownloader.Extension.Music.Settings.Default.Save();
            foreach (Main main in Application.OpenForms.OfType<Main>())
            {
                main.ShowHideLoginRegisterButton();
            }
            this.Close();
        }
    }
}
