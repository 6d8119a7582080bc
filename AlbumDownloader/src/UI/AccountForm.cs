/*
 * Provides the email and password dialog shared by the login and registration forms; each subclass
 * supplies the service address and decides what to do with the reply. The button, or Enter, posts
 * both fields URL-encoded to that address through ConnectServer.PostData. It then passes the raw
 * reply text, together with the typed email, to OnAnswer. A connection failure is shown in a
 * message box, and OnAnswer is not called.
 */
using System.Drawing;
using System.Net;
using System.Web;
using System.Windows.Forms;
using AlbumDownloader.Code;

namespace AlbumDownloader.UI
{
    /// <summary>
    /// Email and password, posted to the album service by the button.
    /// </summary>
    public abstract class AccountForm : Form
    {
        private readonly TextBox tbxEmail = new TextBox();
        private readonly TextBox tbxPassword = new TextBox();

        protected AccountForm(string title)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(300, 110);
            this.tbxPassword.PasswordChar = '*';
            Button btnOK = new Button();
            btnOK.Text = title;
            btnOK.Location = new Point(110, 75);
            btnOK.Width = 100;
            btnOK.Click += delegate { this.Submit(); };
            // AcceptButton makes Enter in either text box submit the form as well.
            this.AcceptButton = btnOK;
            this.Controls.Add(new Label { Text = "Email", Location = new Point(10, 13), Width = 80 });
            this.Controls.Add(new Label { Text = "Mật khẩu", Location = new Point(10, 43), Width = 80 });
            this.tbxEmail.SetBounds(100, 10, 185, 20);
            this.tbxPassword.SetBounds(100, 40, 185, 20);
            this.Controls.AddRange(new Control[] { this.tbxEmail, this.tbxPassword, btnOK });
        }

        /// <summary>
        /// Acts on the service's answer to the posted email and password.
        /// </summary>
        protected abstract void OnAnswer(string email, string answer);

        protected abstract string ServiceUrl { get; }

        private void Submit()
        {
            string answer;
            try
            {
                // UrlEncode stops characters such as & and + in an email or password from
                // splitting or changing the form fields; for example "a+b@x" is sent as
                // "a%2bb%40x".
                answer = ConnectServer.PostData(this.ServiceUrl,
                    "email=" + HttpUtility.UrlEncode(this.tbxEmail.Text) + "&password=" + HttpUtility.UrlEncode(this.tbxPassword.Text));
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; any other exception from PostData propagates
                // out of the click handler.
                MessageBox.Show("Không kết nối được máy chủ: " + ex.Message, "Thông báo");
                return;
            }
            this.OnAnswer(this.tbxEmail.Text, answer);
        }
    }
}
