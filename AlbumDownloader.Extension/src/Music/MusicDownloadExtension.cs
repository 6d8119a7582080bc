using System.Collections.Generic;
using System.Text.RegularExpressions;
using AlbumDownloader.Extension.Music.Impl;

namespace AlbumDownloader.Extension.Music
{
    public class MusicDownloadExtension
    {
        private readonly List<MusicDownloadHandler> handlers = new List<MusicDownloadHandler>();

        public MusicDownloadExtension()
        {
            this.handlers.Add(new MusicDownloadHandler(NhacCuaTuiDownloader.SiteName, NhacCuaTuiDownloader.UrlPattern, typeof(NhacCuaTuiDownloader)));
            this.handlers.Add(new MusicDownloadHandler(NhacSoDownloader.SiteName, NhacSoDownloader.UrlPattern, typeof(NhacSoDownloader)));
            this.handlers.Add(new MusicDownloadHandler(ChiaSeNhacDownloader.SiteName, ChiaSeNhacDownloader.UrlPattern, typeof(ChiaSeNhacDownloader)));
            this.handlers.Add(new MusicDownloadHandler(NhacVuiDownloader.SiteName, NhacVuiDownloader.UrlPattern, typeof(NhacVuiDownloader)));
        }

        public List<MusicDownloadHandler> Handlers
        {
            get { return this.handlers; }
        }

        /// <summary>
        /// The first site whose pattern the URL matches, or null.
        /// </summary>
        public MusicDownloadHandler GetHandlerByURL(string url)
        {
            return this.handlers.Find(handler => Regex.IsMatch(url, handler.UrlPattern));
        }
    }
}
