/*
 * Builds web requests with a 30-second timeout and proxy settings read from the shared
 * HttpFtpProtocolExtension.parameters, and lifts the per-host connection limit once for the whole
 * process.
 */
using System.IO;
using AlbumDownloader.Core;
using System.Net;
using AlbumDownloader.Core.Common;
using AlbumDownloader.Extension.Music.Entities;

namespace AlbumDownloader.Extension.Protocols
{
    public class BaseProtocolProvider
    {
        protected WebRequest GetRequest(ResourceLocation location)
        {
            WebRequest request = WebRequest.Create(location.URL);
            // Timeout is in milliseconds, so 30000 is 30 seconds.
            request.Timeout = 30000;
            this.SetProxy(request);
            return request;
        }

        /// <summary>
        /// Credentials are attached only when a proxy user name is set. With the proxy off, Proxy
        /// is set to null, so no proxy is used, not even a system default.
        /// </summary>
        protected void SetProxy(WebRequest request)
        {
            if (HttpFtpProtocolExtension.parameters.UseProxy)
            {
                WebProxy proxy = new WebProxy(HttpFtpProtocolExtension.parameters.ProxyAddress, HttpFtpProtocolExtension.parameters.ProxyPort);
                proxy.BypassProxyOnLocal = HttpFtpProtocolExtension.parameters.ProxyByPassOnLocal;
                request.Proxy = proxy;
                if (!string.IsNullOrEmpty(HttpFtpProtocolExtension.parameters.ProxyUserName))
                {
                    request.Proxy.Credentials = new NetworkCredential(HttpFtpProtocolExtension.parameters.ProxyUserName
                            , HttpFtpProtocolExtension.parameters.ProxyPassword
                            , HttpFtpProtocolExtension.parameters.ProxyDomain);
                }
            }
            else
                request.Proxy = null;
        }


        /// <summary>
        /// Runs once before the class is first used and raises the process-wide limit on concurrent
        /// connections per host, so parallel downloads are not held to the default.
        /// </summary>
        static BaseProtocolProvider()
        {
            ServicePointManager.DefaultConnectionLimit = int.MaxValue;
        }
    }
}
