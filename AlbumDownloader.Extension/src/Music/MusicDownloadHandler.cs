using System;

namespace AlbumDownloader.Extension.Music
{
    /// <summary>
    /// One supported music site: its name, the pattern its album URLs match and its downloader.
    /// </summary>
    public class MusicDownloadHandler
    {
        public MusicDownloadHandler(string name, string urlPattern, Type type)
        {
            this.Name = name;
            this.UrlPattern = urlPattern;
            this.Type = type;
        }

        public string Name { get; private set; }

        public string UrlPattern { get; private set; }

        public Type Type { get; private set; }
    }
}
