using System;
using System.IO;
using System.Net;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Music.Impl;
using StandIn;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// Starts, once for all tests, the stand-in sites and album service, points the program's
    /// proxy settings and the default proxy (what http_proxy gives the program) at them, and
    /// starts the program's extensions as Program does.
    /// </summary>
    public static class StandIns
    {
        private static readonly object startLock = new object();
        private static StandInServer server;

        public static StandInServer Server
        {
            get
            {
                lock (startLock)
                {
                    if (server == null)
                    {
                        server = new StandInServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.xml"));
                        int port = server.Start(0);
                        AlbumDownloader.Extension.Protocols.Settings proxy = AlbumDownloader.Extension.Protocols.Settings.Default;
                        proxy.UseProxy = true;
                        proxy.ProxyAddress = "localhost";
                        proxy.ProxyPort = port;
                        WebRequest.DefaultWebProxy = new WebProxy("localhost", port);
                        AlbumDownloader.Core.Settings.Default.DownloadFolder = Path.Combine(Path.GetTempPath(), "AlbumDownloaderTests", Guid.NewGuid().ToString("N"));
                        Program.Start("http://service.example");
                    }
                    return server;
                }
            }
        }

        /// <summary>
        /// A folder of stubs/, found up from the test's output folder.
        /// </summary>
        public static string StubsFolder(string name)
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", name);
        }

        /// <summary>
        /// The site's downloader, created as the program creates it.
        /// </summary>
        public static BaseMusicDownloader Site(string siteName)
        {
            Server.ToString();
            MusicDownloadExtension extension = (MusicDownloadExtension)AppManager.Instance.Application.GetExtensionByType(typeof(MusicDownloadExtension));
            return (BaseMusicDownloader)Activator.CreateInstance(extension.Handlers.Find(h => h.Name == siteName).Type);
        }
    }
}
