using System.ComponentModel;
using System.Windows.Forms;

namespace AlbumDownloader.Core.UI
{
    /// <summary>
    /// A running bar with the wait message beside it.
    /// </summary>
    public class WaitControl : UserControl
    {
        private readonly Label message = new Label();

        public WaitControl()
        {
            ProgressBar bar = new ProgressBar();
            bar.Style = ProgressBarStyle.Marquee;
            bar.Dock = DockStyle.Left;
            bar.Width = 100;
            this.message.Dock = DockStyle.Fill;
            this.message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Controls.Add(this.message);
            this.Controls.Add(bar);
        }

        [Browsable(true)]
        public override string Text
        {
            get { return this.message.Text; }
            set { this.message.Text = value; }
        }
    }
}
