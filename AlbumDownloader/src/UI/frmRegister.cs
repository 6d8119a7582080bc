/*
 * Registers at the album service's registration address and shows whatever the service answers,
 * without closing the dialog or saving anything.
 */
using System.Windows.Forms;
using AlbumDownloader.Code;

namespace AlbumDownloader.UI
{
    public class frmRegister : AccountForm
    {
        public frmRegister()
            : base("Đăng Ký")
        {
        }

        protected override string ServiceUrl
        {
            get { return DataConfiguration.PostRegister; }
        }

        protected override void OnAnswer(string email, string answer)
        {
            MessageBox.Show(answer, "Thông báo");
        }
    }
}
