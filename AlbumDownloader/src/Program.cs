/*
 * Runs the application once per user. A later launch forwards its command-line arguments to the
 * running instance and exits. The first launch sets up the album service addresses and the
 * extensions, then runs the main window, which receives the forwarded arguments.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using AlbumDownloader.App.SingleInstancing;
using AlbumDownloader.Code;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.AutoDownloads;
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Protocols;

namespace AlbumDownloader
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            using (SingleInstanceTracker tracker = new SingleInstanceTracker("AlbumDownloader"))
            {
                // A second instance quits as soon as it has left its arguments for the first,
                // without creating any window.
                if (!tracker.IsFirstInstance)
                {
                    tracker.SendMessageToFirstInstance(args);
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Start runs before any form is created, because forms such as NewAlbum look up
                // extensions through AppManager.Instance, which Start initializes.
                Start(ConfigurationManager.AppSettings["AlbumServiceHost"]);
                Main main = new Main();
                // Listen comes before Application.Run; its timer ticks only once the message loop
                // is running, so messages are handled on the UI thread.
                tracker.Listen(main);
                Application.Run(main);
            }
        }

        /// <summary>
        /// Creates the extensions, and points the album service at host (the AlbumServiceHost
        /// setting of the .config) when one is given.
        /// </summary>
        public static void Start(string host)
        {
            // With no host configured, the addresses in DataConfiguration keep their built-in
            // values.
            if (!string.IsNullOrEmpty(host))
            {
                foreach (FieldInfo field in typeof(DataConfiguration).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    field.SetValue(null, new Uri(new Uri(host), new Uri((string)field.GetValue(null)).PathAndQuery).ToString());
                }
            }

            // Creating HttpFtpProtocolExtension here also registers the HTTP provider for http and
            // https, as a side effect of its constructor.
            AppManager.Instance.Initialize(new AppInstance(
                new HttpFtpProtocolExtension(),
                new MusicDownloadExtension(),
                new AutoDownloadsExtension()));
        }
    }
}
