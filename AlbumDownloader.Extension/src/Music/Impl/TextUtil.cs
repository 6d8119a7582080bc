/*
 * Shared helpers for the music downloaders: reading an MP3 bitrate from a stream, logging in with
 * a form POST and reusing the returned cookies for later downloads, stripping Vietnamese
 * diacritics, and building the local file path for a song. Login's CookieCollection is meant to
 * feed the DownloadString overload that takes cookies. BuildLocalFolder uses
 * ConvertTVCoDauSangKhongDau and ToPathSegment to clean names according to the Settings flags
 * before joining them under the download folder.
 */
using AlbumDownloader.Core.Common;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;

namespace AlbumDownloader.Extension.Music.Impl
{
    public class TextUtil
    {
        /// <summary>
        /// Gets the bit rate.
        /// </summary>
        /// <param name="mp3Stream">The MP3 stream.</param>
        /// <returns>KBPS</returns>
        public static string GetBitRate(Stream mp3Stream)
        {
            string result = string.Empty;
            Mp3Frame frame = null;

            try
            {
                // LoadFromStream returns the first MP3 frame it finds. End-of-stream and web
                // errors are swallowed and leave an empty result, while any other exception
                // propagates.
                frame = Mp3Frame.LoadFromStream(mp3Stream);
            }
            catch (EndOfStreamException)
            {

            }
            catch (WebException)
            {
                
            }
          
            if (frame != null)
            {
                int bitRate = frame.BitRate;
                // Integer division truncates: 128000 gives "128kbps", and 127999 gives "127kbps".
                result = (bitRate / 1000).ToString() + "kbps";
            }
            return result;
        }

        /// <summary>
        /// Simulates the Login of a browser.
        /// </summary>
        /// <returns>CookieCollection after successful login</returns>
        /// <param name="urlLogin">URL login</param>
        /// <param name="postData">PostData should be in the format</param>
        public static CookieCollection Login(string urlLogin, string postData)
        {
            // Sends a form POST with browser-like headers. The fresh CookieContainer collects
            // whatever cookies the server sets.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(urlLogin);
            httpWebRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-GB; rv:1.9.1.8) Gecko/20100202 Firefox/3.5.8 GTBDFff GTB7.0";
            httpWebRequest.CookieContainer = new CookieContainer();
            httpWebRequest.Method = "POST";
            httpWebRequest.Accept = " text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8, */*";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            CookieCollection cookies = new CookieCollection();
            if (cookies != null && cookies.Count > 0)
                httpWebRequest.CookieContainer.Add(cookies);
            try
            {
                string postdata = String.Format(postData);
                // The body is encoded as windows-1252. Any failure while formatting or writing it
                // is swallowed, and the response is still requested.
                byte[] postBytes = Encoding.GetEncoding("windows-1252").GetBytes(postdata);
                httpWebRequest.ContentLength = postBytes.Length;
                Stream postStream = httpWebRequest.GetRequestStream();
                postStream.Write(postBytes, 0, postBytes.Length);
                postStream.Close();
            }
            catch { }

            HttpWebResponse response = null;
            try
            {
                // A failed request leaves response null, and the method then returns an empty
                // collection.
                response = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch { }

            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                // Cookies are read from the container for the request URI, since that is where the
                // Set-Cookie headers were stored.
                response.Cookies = httpWebRequest.CookieContainer.GetCookies(httpWebRequest.RequestUri);
                if (response.Cookies.Count > 0)
                {
                    if (cookies == null)
                    {
                        cookies = response.Cookies;
                    }
                    else
                    {
                        // Merges by name: an existing cookie takes the new value, and an unknown
                        // name is appended.
                        foreach (Cookie cookie in response.Cookies)
                        {
                            bool exists = false;
                            foreach (Cookie oldCookie in cookies)
                            {
                                if (oldCookie.Name == cookie.Name)
                                {
                                    oldCookie.Value = cookie.Value;
                                    exists = true;
                                    break;
                                }
                            }
                            if (!exists)
                            {
                                cookies.Add(cookie);
                            }
                        }
                    }
                }
            }
            if (response != null)
                response.Close();
            return cookies;
        }

        /// <summary>
        /// Each cookie is copied into a new container, so cookies must not be null. Errors from
        /// GetResponse propagate to the caller.
        /// </summary>
        public static string DownloadString(string url, CookieCollection cookies)
        {
            string result = "";
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpWebRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-GB; rv:1.9.1.8) Gecko/20100202 Firefox/3.5.8 GTBDFff GTB7.0";
            httpWebRequest.CookieContainer = new CookieContainer();
            foreach (Cookie item in cookies)
            {
                httpWebRequest.CookieContainer.Add(item);
            }
            httpWebRequest.Accept = " text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8, */*";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";

            // StreamReader's default encoding is UTF-8, with detection from a byte-order mark.
            using (Stream responseStream = httpWebRequest.GetResponse().GetResponseStream())
            {
                using (TextReader textReader = new StreamReader(responseStream))
                {
                    result = textReader.ReadToEnd();
                }
            }
            return result;
        }

        /// <summary>
        /// The cookie string is sent as a raw Cookie header. Any exception yields an empty string
        /// instead of propagating.
        /// </summary>
        public static string DownloadString(string url, string cookies)
        {
            string result = "";
            try
            {
                WebRequest wr = WebRequest.Create(url);
                wr.Headers.Add("Cookie", cookies);
                WebResponse resp = wr.GetResponse();
                using (StreamReader streamReader = new StreamReader(resp.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Turns Vietnamese text into plain ASCII-like letters. Example: "Tình Yêu" becomes "Tinh
        /// Yeu".
        /// </summary>
        public static string ConvertTVCoDauSangKhongDau(string accented)
        {
            string nonAccented = "";
            if (!string.IsNullOrEmpty(accented))
            {
                Regex regexObj = new Regex(@"\p{IsCombiningDiacriticalMarks}");                
                // Characters that are invalid in Windows file names are removed first.
                string withoutInvalidChars = Regex.Replace(accented, @"[\/:*?""<>|]", "");                
                // FormD splits each accented letter into its base letter plus combining marks, and
                // the regex above then deletes those marks.
                string formD = withoutInvalidChars.Normalize(System.Text.NormalizationForm.FormD);
                string newString = HttpUtility.HtmlDecode(formD);
                // 'đ' and 'Đ' are separate letters, not letter-plus-mark, so they are mapped by
                // hand. Each run of exactly three spaces becomes one, and the result is trimmed.
                nonAccented = regexObj.Replace(newString, String.Empty).Replace('đ', 'd').Replace('Đ', 'D').Replace("   ", " ").Trim();
            }
            return nonAccented;
        }

        /// <summary>
        /// Builds the local folder.
        /// </summary>
        /// <param name="albumName">Name of the album.</param>
        /// <param name="songTitle">The song title.</param>
        /// <param name="songSinger">The song singer, not part of the path.</param>
        /// <param name="songUrl">The song URL.</param>
        /// <returns>The loca path</returns>
        public static string BuildLocalFolder(string albumName, string songTitle, string songSinger, string songUrl)
        {
            string localFolder = string.Empty;
           
            // The extension comes from the URL, so the local file keeps the server's extension,
            // such as ".mp3".
            string fileExtension = Path.GetExtension(songUrl);
            
            // Diacritics are stripped only when Vietnamese folder names are turned off.
            if (!Settings.Default.IsVietFolder)
            {
                albumName = ConvertTVCoDauSangKhongDau(albumName);
                songTitle = ConvertTVCoDauSangKhongDau(songTitle);
            }
            albumName = ToPathSegment(albumName);
            songTitle = ToPathSegment(songTitle);
            if (Settings.Default.IsSplitFolder)
            {
                localFolder = PathHelper.GetWithBackslash(AlbumDownloader.Core.Settings.Default.DownloadFolder) + albumName + "\\" + songTitle + fileExtension;
            }
            else
            {
                localFolder = PathHelper.GetWithBackslash(AlbumDownloader.Core.Settings.Default.DownloadFolder) + songTitle + fileExtension;
            }

            return localFolder;
        }

        /// <summary>
        /// Removes every invalid file-name character and trims the result. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string ToPathSegment(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c.ToString(), string.Empty);
            }
            name = name.Trim();
            // A name made only of dots would become "." or "..", which mean the current or parent
            // folder, so it is cleared instead.
            if (name.Trim('.').Length == 0)
            {
                name = string.Empty;
            }
            return name;
        }
    }
}
