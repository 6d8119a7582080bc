using System;
using System.Collections.Generic;
using System.IO;

namespace AlbumDownloader.Core
{
    /// <summary>
    /// Reads a resource for the Downloader. The providers live in the extensions.
    /// </summary>
    public interface IProtocolProvider
    {
        /// <summary>
        /// Opens the resource from initialPosition; 0 and 0 ask for the whole resource.
        /// </summary>
        Stream CreateStream(ResourceLocation rl, long initialPosition, long endPosition);

        /// <summary>
        /// Reads the size of the resource and hands back its stream, open at byte 0.
        /// </summary>
        RemoteFileInfo GetFileInfo(ResourceLocation rl, out Stream stream);
    }

    /// <summary>
    /// The provider types the extensions register, by URL scheme (http, https...).
    /// </summary>
    public static class ProtocolProviderFactory
    {
        private static readonly Dictionary<string, Type> providers = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterProtocolHandler(string scheme, Type providerType)
        {
            lock (providers)
            {
                providers[scheme] = providerType;
            }
        }

        /// <summary>
        /// Returns null for a URL without a scheme or with a scheme nobody registered.
        /// </summary>
        public static Type GetProviderType(string url)
        {
            int index = string.IsNullOrEmpty(url) ? -1 : url.IndexOf(':');
            Type type = null;
            if (index > 0)
            {
                lock (providers)
                {
                    providers.TryGetValue(url.Substring(0, index), out type);
                }
            }
            return type;
        }
    }

    public class RemoteFileInfo
    {
        /// <summary>
        /// Size in bytes, -1 when the server does not say.
        /// </summary>
        public long FileSize { get; set; }
    }
}
