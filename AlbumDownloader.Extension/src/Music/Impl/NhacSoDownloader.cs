/*
 * Scrapes a second music site's album and playlist pages, search results and newest-album listing
 * into Album and Song objects for BaseMusicDownloader. GetAlbumInfo reads the name (trying two
 * page layouts), the cover and the song titles. GetSongInfo finds a feed uid in the page, choosing
 * the pattern by whether the album URL contains "album" or "playlist", then fetches the XML feed.
 * It fills each song's bit rate and size by opening the file through GetFileInfo. SearchAlbum
 * joins the paged album results with the paged playlist results. Each paged search reads its page
 * count from the pager and parses every page with GetAlbum or GetPlayList.
 */
using System;
using System.Collections.Generic;

namespace AlbumDownloader.Extension.Music.Impl
{
    using System.Text.RegularExpressions;
    using System.Xml;

    using AlbumDownloader.Core;
    using AlbumDownloader.Core.Common;
    using AlbumDownloader.Extension.Music.Entities;

    using HtmlAgilityPack;

    public class NhacSoDownloader : BaseMusicDownloader
    {
        public const string SiteName = "nhacso.net";
        /// <summary>
        /// Letters match in either case, and group 1 captures the path segment after the host, for
        /// example "x-y" from "NhacSo.net/x-y/z.html".
        /// </summary>
        public const string UrlPattern = @"(?:[Nn][Hh][Aa][Cc][Ss][Oo]\.[Nn][Ee][Tt]/)(\w[\w|-]*)";

        protected override Album GetAlbumInfo(string url, string pageData)
        {
            HtmlDocument htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(pageData);
            
            Album album = new Album();
            album.Songs = new List<Song>();

            string name = string.Empty;
            string cover = string.Empty;

            HtmlNode nameNode = htmlDoc.DocumentNode.SelectSingleNode("//*[@id='left_col_1']/div[3]/div[2]/strong");

            if (nameNode == null)
            {
                // Second layout, where the name sits inside the first paragraph of the info block.
                nameNode = htmlDoc.DocumentNode.SelectSingleNode("//*[@id='left_col_1']/div[3]/div[2]/p[1]/strong");
            }

            HtmlNode coverNode = htmlDoc.DocumentNode.SelectSingleNode("//*[@id='left_col_1']/div[3]/div[1]/img");
        
            if (nameNode != null)
            {
                name = nameNode.InnerText;
            }

            if (coverNode != null && coverNode.Attributes["src"] != null)
            {
                cover = coverNode.Attributes["src"].Value;
            } 

            album.Name = name;
            album.Cover = cover;

            // Song anchors sit in the third div of each list item.
            HtmlNodeCollection songNodes = htmlDoc.DocumentNode.SelectNodes("//*[@class='list_baihai no_background']/ul/li/div[3]/a");

            if (songNodes != null)
            {
                string title = string.Empty;
                foreach (HtmlNode node in songNodes)
                {
                    Song s = new Song();
                    if (node != null)
                    {
                        title = node.InnerText;
                        // Keeps the link text after its first nine characters; for example, a
                        // 12-character text leaves its last 3.
                        s.SongTitle = title.Substring(9);
                        album.Songs.Add(s);
                    }
                }
            }

            return album;
        }

        protected override List<Song> GetSongInfo(Album album, string pageData)
        {
            List<Song> songs = new List<Song>();

            // An empty page yields an empty list and no request is made.
            if (!string.IsNullOrEmpty(pageData))
            {
                string link = "";
                string pattern = "";
                // "album" is checked first, so a URL containing both words uses the album pattern.
                // Both checks are case-sensitive.
                if (album.Url.IndexOf("album") != -1)
                {
                    // The lazy capture runs to the first '>', so it usually includes trailing
                    // attribute text that is trimmed below.
                    pattern = @"http:\/\/nhacso.net\/flash\/album\/xnl\/1\/uid\/(?<link>.*?)>";
                }
                else if (album.Url.IndexOf("playlist") != -1)
                {
                    pattern = @"http:\/\/nhacso.net\/flash\/playlist\/xnl\/1\/uid\/(?<link>.*?)>";
                }

                // If the URL has neither word, the pattern is empty and no feed is fetched.
                Regex r = new Regex(pattern, RegexOptions.Compiled);

                if (pattern != "" && r.IsMatch(pageData))
                {
                    MatchCollection mc = r.Matches(pageData);
                    if (mc.Count > 0)
                    {
                        foreach (Match m in mc)
                        {
                            // Cuts the capture at its first double quote. For example, the text
                            // 'abc123" /' becomes "abc123".
                            link = m.Groups["link"].Value.Substring(0, m.Groups["link"].Value.IndexOf('"'));
                            break;
                        }
                    }
                }

                if (link != "")
                {
                    // The playlist feed path is requested with the uid for albums and playlists
                    // alike.
                    string albumData = this.GetPageData(ResourceLocation.FromURL("http://nhacso.net/flash/playlist/xnl/1/uid/" + link));

                    if (albumData != "")
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(albumData);
                        XmlNodeList nodes = doc.DocumentElement.SelectNodes("//song");

                        foreach (XmlNode node in nodes)
                        {
                            // Songs without a name element are skipped; the mp3link and artist
                            // elements are read without a check.
                            if (node.SelectSingleNode("name") != null)
                            {
                                string title = node.SelectSingleNode("name").InnerText;
                                string mp3Link = node.SelectSingleNode("mp3link").InnerText;
                                string singer = node.SelectSingleNode("artist").InnerText;

                                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(mp3Link))
                                {
                                    System.IO.Stream s;
                                    // The stream returned by GetFileInfo feeds GetBitRate, so it
                                    // is disposed only after the bit rate is read.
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
            }

            return songs;
        }

        /// <summary>
        /// Album results come first, followed by playlist results, and no duplicates are removed
        /// between the two lists.
        /// </summary>
        protected override List<Album> SearchAlbum(string keyword)
        {
            List<Album> albums = new List<Album>();
            albums.AddRange(this.GetAlbumWithPaging(keyword));
            albums.AddRange(this.GetPlaylistWithPaging(keyword));
            return albums;
            
        }

        protected override List<Album> SearchLatestAlbums()
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(GetPageData(ResourceLocation.FromURL("http://nhacso.net/album-moi.html")));
            // Only one listing page is read, and it is parsed with the album search layout.
            return this.GetAlbum(doc);
        }

        /// <summary>
        /// Fetches the first album search page and reads the page count from the pager. It then
        /// fetches every later page and collects the albums from each one through GetAlbum.
        /// </summary>
        private List<Album> GetAlbumWithPaging(string keyword)
        {
            List<Album> albums = new List<Album>();
            // Page 1 escapes spaces as %20 while later pages replace them with '+', so multi-word
            // searches may form different URLs.
            string url = string.Format("http://nhacso.net/tim-album/trang-1/{0}.html", Uri.EscapeDataString(keyword));

            ResourceLocation loc = ResourceLocation.FromURL(url);
            string pageData = GetPageData(loc);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            // Takes the second-to-last pager item, which is read here as the link to the final
            // page.
            HtmlNode node = doc.DocumentNode.SelectSingleNode("//*[@class='paging']/ul/li[last()-1]/a");

            if (node != null)
            {
                int i = 0;
                string paging = Regex.Match(node.Attributes["href"].Value, @"trang-(\d+)").Groups[1].Value;

                if (!string.IsNullOrEmpty(paging))
                {
                    albums.AddRange(this.GetAlbum(doc));
                    // Page 1 is already parsed, so the loop starts at 2. For example, "trang-4"
                    // fetches pages 2 to 4; a failed parse leaves i at 0, so no further page is
                    // fetched.
                    int.TryParse(paging, out i);

                    for (int j = 2; j <= i; j++)
                    {
                        // Argument {1} is the page number and {0} is the encoded keyword, so the
                        // page number precedes the keyword in the path.
                        url = string.Format("http://nhacso.net/tim-album/trang-{1}/{0}.html", System.Web.HttpUtility.UrlEncode(keyword), j.ToString());
                        loc = ResourceLocation.FromURL(url);
                        pageData = GetPageData(loc);

                        doc = new HtmlDocument();
                        doc.LoadHtml(pageData);

                        albums.AddRange(this.GetAlbum(doc));
                    }
                }
                else
                {
                    // With a pager but no page number in its link, only the first page is used.
                    albums = this.GetAlbum(doc);
                }
            }
            else
            {
                albums = this.GetAlbum(doc);
            }

            return albums;
        }

        /// <summary>
        /// Same paging walk as GetAlbumWithPaging, but over the playlist search URLs, with each
        /// page parsed by GetPlayList.
        /// </summary>
        private List<Album> GetPlaylistWithPaging(string keyword)
        {
            List<Album> albums = new List<Album>();
            string url = string.Format("http://nhacso.net/tim-playlist/trang-1/{0}.html", Uri.EscapeDataString(keyword));

            ResourceLocation loc = ResourceLocation.FromURL(url);
            string pageData = GetPageData(loc);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            HtmlNode node = doc.DocumentNode.SelectSingleNode("//*[@class='paging']/ul/li[last()-1]/a");

            // As in the album search, with no pager the first page is the whole result.
            if (node != null)
            {
                int i = 0;
                string paging = System.Text.RegularExpressions.Regex.Match(node.Attributes["href"].Value, @"trang-(\d+)").Groups[1].Value;

                if (!string.IsNullOrEmpty(paging))
                {
                    albums.AddRange(this.GetPlayList(doc));
                    int.TryParse(paging, out i);

                    for (int j = 2; j <= i; j++)
                    {
                        // Later pages encode the keyword with UrlEncode, while page 1 used
                        // EscapeDataString.
                        url = string.Format("http://nhacso.net/tim-playlist/trang-{1}/{0}.html", System.Web.HttpUtility.UrlEncode(keyword), j.ToString());
                        loc = ResourceLocation.FromURL(url);
                        pageData = GetPageData(loc);

                        doc = new HtmlDocument();
                        doc.LoadHtml(pageData);

                        albums.AddRange(this.GetPlayList(doc));
                    }
                }
                else
                {
                    albums = this.GetPlayList(doc);
                }
            }
            else
            {
                albums = this.GetPlayList(doc);
            }

            return albums;
        }

        /// <summary>
        /// Reads each anchor in the album grid. The cover comes from the image's src, the name from
        /// its alt text and the URL from the anchor's href. Entries with an empty name or URL are
        /// dropped.
        /// </summary>
        private List<Album> GetAlbum(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();

            HtmlNodeCollection searchNode = doc.DocumentNode.SelectNodes("//*[@id='search_album_new']/ul/li/div[@class='bg_album']/a");

            if (searchNode != null)
            {
                foreach (HtmlNode node in searchNode)
                {
                    Album item = new Album();
                    string cover = node.SelectSingleNode("img").Attributes["src"].Value;
                    string name = node.SelectSingleNode("img").Attributes["alt"].Value;
                    string url = node.Attributes["href"].Value;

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
        /// Mirrors GetAlbum for the playlist grid. An item is kept only when both its name and URL
        /// are non-empty.
        /// </summary>
        private List<Album> GetPlayList(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();

            HtmlNodeCollection searchNode = doc.DocumentNode.SelectNodes("//*[@id='search_playlist_new']/ul/li/div[@class='bg_playlist']/a");

            if (searchNode != null)
            {
                foreach (HtmlNode node in searchNode)
                {
                    Album item = new Album();
                    string cover = node.SelectSingleNode("img").Attributes["src"].Value;
                    string name = node.SelectSingleNode("img").Attributes["alt"].Value;
                    string url = node.Attributes["href"].Value;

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
    }
}
