using AlbumDownloader.Core;

namespace AlbumDownloader.Extension.Protocols
{
    /// <summary>
    /// Registers the HTTP provider for http and https URLs; its proxy comes from the saved settings.
    /// </summary>
    public class HttpFtpProtocolExtension
    {
        public static Settings parameters = Settings.Default;

        public HttpFtpProtocolExtension()
        {
            ProtocolProviderFactory.RegisterProtocolHandler("http", typeof(HttpProtocolProvider));
            ProtocolProviderFactory.RegisterProtocolHandler("https", typeof(HttpProtocolProvider));
        }
    }
}
