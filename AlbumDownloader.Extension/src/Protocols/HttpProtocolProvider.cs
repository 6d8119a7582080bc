/*
 * Opens HTTP responses through the inherited GetRequest. CreateStream asks for a byte range of the
 * resource. GetFileInfo makes a request with no range to get the size and hands back the body.
 */
using System.IO;
using System.Net;
using AlbumDownloader.Core;

namespace AlbumDownloader.Extension.Protocols
{
    public class HttpProtocolProvider : BaseProtocolProvider, IProtocolProvider
    {
        public virtual Stream CreateStream(ResourceLocation rl, long initialPosition, long endPosition)
        {
            HttpWebRequest request = (HttpWebRequest)this.GetRequest(rl);
            // Both bounds are inclusive, so 100 and 199 ask for 100 bytes. An endPosition of 0 or
            // less reads to the end, and 0 with 0 sends no Range header.
            if (endPosition > 0)
            {
                request.AddRange(initialPosition, endPosition);
            }
            else if (initialPosition > 0)
            {
                request.AddRange(initialPosition);
            }
            return request.GetResponse().GetResponseStream();
        }

        /// <summary>
        /// The stream is the whole resource from byte 0; its Position counts the bytes read.
        /// </summary>
        public RemoteFileInfo GetFileInfo(ResourceLocation rl, out Stream stream)
        {
            WebResponse response = this.GetRequest(rl).GetResponse();
            RemoteFileInfo info = new RemoteFileInfo();
            info.FileSize = response.ContentLength;
            stream = new ReadFullyStream(response.GetResponseStream());
            return info;
        }
    }
}
