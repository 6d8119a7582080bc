/*
 * Scrapes a music site's album pages, search results and newest-playlist listing with
 * HtmlAgilityPack, and turns them into Album and Song objects for the BaseMusicDownloader
 * overrides. GetAlbumInfo reads the album name, cover and song titles from the page HTML.
 * GetSongInfo then uses the NhacCuaTuiQuality setting to pick one of two paths. GetHQSongs
 * resolves each song's key through a JSON download endpoint, while GetNormalSongs pulls an id from
 * the page script and reads an XML track feed. Both song paths open every file through GetFileInfo
 * to fill in bit rate and formatted size.
 */
using System;
using System.Collections.Generic;

namespace AlbumDownloader.Extension.Music.Impl
{
    using System.Text.RegularExpressions;
    using System.Xml;

    using HtmlAgilityPack;

    using AlbumDownloader.Core;
    using AlbumDownloader.Core.Common;
    using AlbumDownloader.Extension.Music.Entities;

    using Newtonsoft.Json;

    public class NhacCuaTuiDownloader : BaseMusicDownloader
    {
        public const string SiteName = "nhaccuatui.com";
        /// <summary>
        /// Case is ignored through per-letter character classes, and group 1 captures the path
        /// segment after the host, for example "x-y" from "NhacCuaTui.com/x-y/z".
        /// </summary>
        public const string UrlPattern = @"(?:[Nn][Hh][Aa][Cc][Cc][Uu][Aa][Tt][Uu][Ii]\.[Cc][Oo][Mm]/)(\w[\w|-]*)";

        /// <summary>
        /// A missing name or cover node leaves an empty string rather than null. The songs built
        /// here carry only a title, taken from each anchor's text.
        /// </summary>
        protected override Album GetAlbumInfo(string url, string pageData)
        {
            HtmlDocument htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(pageData);


            Album album = new Album();
            album.Songs = new List<Song>();

            string name = string.Empty;
            string cover = string.Empty;

            HtmlNode nameNode = htmlDoc.DocumentNode.SelectSingleNode("//*[@id='info_name_song']/h1");
            HtmlNode coverNode = htmlDoc.DocumentNode.SelectSingleNode("//div[@class='rotate_album']/img");
            // Takes the first anchor of the first div in each item of the album's song list.
            HtmlNodeCollection songListNode = htmlDoc.DocumentNode.SelectNodes("//*[@id='idScrllSongInAlbum']/li/div[1]/a[1]");
        
            if (nameNode != null)
            {
                name = nameNode.InnerText;
            }

            // The attribute indexer yields null for an absent attribute, so src is checked before
            // its Value is read.
            if (coverNode != null && coverNode.Attributes["src"] != null)
            {
                cover = coverNode.Attributes["src"].Value;
            } 

            album.Name = name;
            album.Cover = cover;

            // SelectNodes returns null rather than an empty collection when nothing matches, so
            // the album keeps an empty Songs list.
            if (songListNode != null)
            {
                foreach (HtmlNode songNode in songListNode)
                {
                    Song song = new Song();
                    song.SongTitle = songNode.InnerText;
                    album.Songs.Add(song);
                }
            }

            return album;
        }

        protected override List<Song> GetSongInfo(Album album, string pageData)
        {
            List<Song> songs = new List<Song>();

            // The setting is read on every call, so changing it affects the next album fetched.
            if (Settings.Default.NhacCuaTuiQuality)
            {
                songs = this.GetHQSongs(album, pageData);
            }
            else
            {
                songs = this.GetNormalSongs(album, pageData);
            }

            return songs;
        }

        protected override List<Album> SearchAlbum(string keyword)
        {
            List<Album> albums = new List<Album>();
            // The keyword is URL-encoded into the query string, spaces as '+'.
            string url = string.Format("http://www.nhaccuatui.com/tim-kiem/playlist?q={0}", System.Web.HttpUtility.UrlEncode(keyword));

            ResourceLocation loc = ResourceLocation.FromURL(url);
            string pageData = GetPageData(loc);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            // The last pager link is taken to point at the final page, so its page number is the
            // total page count.
            HtmlNode node = doc.DocumentNode.SelectSingleNode("//*[@class='box_pageview']/a[last()]");

            if (node != null)
            {
                int i = 0;
                // Groups[1].Value is an empty string when the href has no "page=" part, which
                // leads to the single-page branch below.
                string paging = Regex.Match(node.Attributes["href"].Value, @"page=(\d+)").Groups[1].Value;

                if (!string.IsNullOrEmpty(paging))
                {
                    albums.AddRange(this.SearchWithPaging(doc));
                    // Page 1 is already parsed above, so the loop starts at 2. For example,
                    // "page=5" fetches pages 2 to 5; a failed parse sets i to 0 and skips the
                    // loop.
                    int.TryParse(paging, out i);

                    for (int j = 2; j <= i; j++)
                    {
                        url = string.Format("http://www.nhaccuatui.com/tim-kiem/playlist?q={0}&page={1}", System.Web.HttpUtility.UrlEncode(keyword), j.ToString());
                        loc = ResourceLocation.FromURL(url);
                        pageData = GetPageData(loc);

                        doc = new HtmlDocument();
                        doc.LoadHtml(pageData);

                        albums.AddRange(this.SearchWithPaging(doc));
                    }
                }
                else
                {
                    // Without a usable page number, only the results on the first page are
                    // returned.
                    albums = this.SearchWithPaging(doc);
                }
            }
            else
            {
                albums = this.SearchWithPaging(doc);
            }

            return albums;
        }

        protected override List<Album> SearchLatestAlbums()
        {
            HtmlDocument doc = new HtmlDocument();
            // Only one page is read, and it is parsed with the same result-list layout as a search
            // page.
            doc.LoadHtml(GetPageData(ResourceLocation.FromURL("http://www.nhaccuatui.com/playlist/moi-nhat.html")));
            return this.SearchWithPaging(doc);
        }

        /// <summary>
        /// Despite its name, this parses the results of one already-loaded page. Items whose title
        /// or href is empty are dropped.
        /// </summary>
        private List<Album> SearchWithPaging(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();

            HtmlNodeCollection searchNode = doc.DocumentNode.SelectNodes("//ul[@class='search_returns_list']/li");

            if (searchNode != null)
            {
                foreach (HtmlNode node in searchNode)
                {
                    Album item = new Album();
                    string cover = node.SelectSingleNode("div[@class='box_left']/a/span/img").Attributes["src"].Value;
                    string name = node.SelectSingleNode("div[@class='box_right']/h3/a").Attributes["title"].Value;
                    string url = node.SelectSingleNode("div[@class='box_right']/h3/a").Attributes["href"].Value;
                    string singer = node.SelectSingleNode("div/div[@class='box_list_singer']").InnerText;
                    string listen = node.SelectSingleNode("div/div[@class='box_info_upload_export']/span[@class='export_listen']").InnerText;

                    item.Cover = cover;
                    item.Name = name;
                    item.Url = url;

                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(url))
                    {
                        albums.Add(item);
                    }
                }
            }

            return albums;
        }

        /// <summary>
        /// Tries the XML-feed link form first and the player-call form second, then returns the
        /// first captured value. If neither pattern matches, it returns "", which GetNormalSongs
        /// treats as no album.
        /// </summary>
        private string GetAlbumID(string rawData)
        {
            string albumId = "";

            // Captures the key2 value lazily, up to the first double quote that is followed by a
            // space.
            Regex r = new Regex(@"http:\/\/www.nhaccuatui.com\/flash\/xml\?key2=(?<link>.*?)"" ", RegexOptions.Compiled);
            if (r.IsMatch(rawData))
            {
                MatchCollection mc = r.Matches(rawData);
                if (mc.Count > 0)
                {
                    foreach (Match m in mc)
                    {
                        albumId = m.Groups["link"].Value;
                        // Only the first match is used.
                        break;
                    }
                }
            }
            else
            {
                // The fallback captures the third quoted argument of the flash player
                // initialisation call.
                r = new Regex(@"NCTNowPlaying.intFlashPlayer\(""flashPlayer"", ""playlist"", ""(?<link>.*?)"",", RegexOptions.Compiled);

                if (r.IsMatch(rawData))
                {
                    MatchCollection mc = r.Matches(rawData);
                    if (mc.Count > 0)
                    {
                        foreach (Match m in mc)
                        {
                            albumId = m.Groups["link"].Value;
                            break;
                        }
                    }
                }
            }

            return albumId;
        }

        /// <summary>
        /// Returns an empty list without any request when no id is found in the page.
        /// </summary>
        private List<Song> GetNormalSongs(Album album, string pageData)
        {
            List<Song> songs = new List<Song>();
            string albumId = this.GetAlbumID(pageData);

            if (albumId != "")
            {
                string albumData = this.GetPageData(ResourceLocation.FromURL("http://www.nhaccuatui.com/flash/xml?key2=" + albumId));

                if (albumData != "")
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(albumData);
                    // "//track" searches the whole feed document, not just the children of the
                    // root.
                    XmlNodeList nodes = doc.DocumentElement.SelectNodes("//track");

                    foreach (XmlNode node in nodes)
                    {
                        // A track is skipped when it has no title element; the location and
                        // creator elements are read without a check.
                        if (node.SelectSingleNode("title") != null)
                        {
                            string title = node.SelectSingleNode("title").InnerText;
                            string mp3Link = node.SelectSingleNode("location").InnerText;
                            string singer = node.SelectSingleNode("creator").InnerText;

                            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(mp3Link))
                            {
                                System.IO.Stream s;
                                // GetFileInfo also returns an open stream. The bit rate is read
                                // from that stream before it is disposed, so the two calls must
                                // stay in this order.
                                var info = GetFileInfo(ResourceLocation.FromURL(mp3Link), out s);

                                Song song = new Song();
                                song.AlbumName = album.Name;
                                song.AlbumCover = album.Cover;
                                song.SongTitle = title;
                                song.SongUrl = mp3Link;
                                song.SongSinger = singer;
                                song.BitRate = TextUtil.GetBitRate(s);
                                s.Dispose();
                                song.FileSize = ByteFormatter.ToString(info.FileSize);  

                                songs.Add(song);
                            }
                        }
                    }
                }
            }

            return songs;
        }

        /// <summary>
        /// Reads the song list straight from the album page HTML, then makes two requests per song:
        /// one to resolve the stream URL and one to probe the file.
        /// </summary>
        private List<Song> GetHQSongs(Album album, string pageData)
        {
            List<Song> songs = new List<Song>();

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            HtmlNodeCollection songNodes = doc.DocumentNode.SelectNodes("//ul[@class='list_song_in_album']/div/li/div[2]/a[2]");

            if (songNodes != null)
            {
                foreach (HtmlNode node in songNodes)
                {
                    // Only anchors that carry both a key and a title attribute are treated as
                    // songs.
                    if (node != null && node.Attributes["key"] != null && node.Attributes["title"] != null)
                    {
                        string key = node.Attributes["key"].Value;
                        // The title and singer come from the first and second anchors under the
                        // list item two levels up from the key anchor.
                        string title = node.ParentNode.ParentNode.SelectSingleNode("div/a[1]").InnerText;
                        string singer = node.ParentNode.ParentNode.SelectSingleNode("div/a[2]").InnerText;

                        string songUrl = this.GetSongFromKey(key);

                        System.IO.Stream s;
                        var info = GetFileInfo(ResourceLocation.FromURL(songUrl), out s);

                        Song song = new Song();
                        song.AlbumName = album.Name;
                        song.AlbumCover = album.Cover;
                        song.SongTitle = title;
                        song.SongUrl = songUrl;
                        song.SongSinger = singer;
                        song.BitRate = TextUtil.GetBitRate(s);
                        s.Dispose();
                        song.FileSize = ByteFormatter.ToString(info.FileSize);
 
                        songs.Add(song);
                    }
                }
            }

            return songs;
        }

        /// <summary>
        /// An empty key returns an empty string without a request. Otherwise the JSON response is
        /// read dynamically and its data.stream_url value is returned.
        /// </summary>
        private string GetSongFromKey(string key)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(key))
            {
                var data = GetPageData(ResourceLocation.FromURL("http://www.nhaccuatui.com/download/song/" + key));
                dynamic dynObj = JsonConvert.DeserializeObject(data);
                result = dynObj.data.stream_url;
            }

            return result;
        }
    }
}
