using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace AlbumDownloader.Code
{
    /// <summary>
    /// Talks to the album service at the addresses of DataConfiguration.
    /// </summary>
    class ConnectServer
    {
        /// <summary>
        /// True when the service answers GetConfig.
        /// </summary>
        public static bool CheckServer()
        {
            try
            {
                return !string.IsNullOrEmpty(PostData(DataConfiguration.GetConfigUrl, string.Empty));
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the form data (name=value&amp;...) and returns the service's answer.
        /// </summary>
        public static string PostData(string url, string data)
        {
            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = 10000;
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] body = Encoding.UTF8.GetBytes(data);
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The address of the first network card that is up, other than the loopback.
        /// </summary>
        public static string GetMACAddress()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(
                n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
        }
    }
}
