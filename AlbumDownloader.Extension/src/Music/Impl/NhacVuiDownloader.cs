/*
 * Scrapes nhac.vui.vn for the BaseMusicDownloader workflow. GetAlbumInfo reads an album page's
 * HTML for its name, cover and track titles. GetSongInfo takes a numeric id from the album URL,
 * fetches an RSS feed from the site's asx2.php service and builds one Song per usable item, adding
 * bitrate and size from the audio file. SearchAlbum and SearchLatestAlbums scrape listing pages
 * into Album objects, and the Url set on each can later be passed to GetSongInfo. All network
 * reads go through the inherited GetPageData and GetFileInfo.
 */
using AlbumDownloader.Core.Common;
using AlbumDownloader.Extension.Music.Entities;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Cache;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

using AlbumDownloader.Core;
using NAudio.Wave;
using Newtonsoft.Json.Linq;

namespace AlbumDownloader.Extension.Music.Impl
{
    public class NhacVuiDownloader : BaseMusicDownloader
    {
        public const string SiteName = "nhac.vui.vn";
        /// <summary>
        /// The host is matched letter by letter in either case, and group 1 captures the first path
        /// segment: a word character followed by word characters, '|' or '-' ('|' is literal inside
        /// the class). For example, "nhac.vui.vn/tinh-ca-a123p1.html" captures "tinh-ca-a123p1",
        /// stopping at the dot.
        /// </summary>
        public const string UrlPattern = @"(?:[Nn][Hh][Aa][Cc]\.[Vv][Uu][Ii]\.[Vv][Nn]/)(\w[\w|-]*)";

        /// <summary>
        /// Reads only the already-downloaded pageData. A missing name or cover node leaves an empty
        /// string rather than null, and the songs built here carry only a title.
        /// </summary>
        protected override Album GetAlbumInfo(string url, string pageData)
        {
            // Creates an HTML document.
            var doc = new HtmlDocument();

            // Loads the HTML into the document.
            doc.LoadHtml(pageData);

            Album album = new Album();
            album.Songs = new List<Song>();

            string albumName = string.Empty;
            string cover = string.Empty;

            // Parses the document for the NODES you need:
            HtmlNode albumNameNode = doc.DocumentNode.SelectSingleNode("//div[@class='nghenhac-baihat']");
            // This absolute path depends on the exact div nesting of the page, so any layout shift
            // returns null and the cover stays empty.
            HtmlNode coverNode = doc.DocumentNode.SelectSingleNode("/html/body/div[1]/div[7]/div[2]/div[3]/div[1]/span/img");

            if (albumNameNode != null)
            {
                albumName = albumNameNode.InnerText;
            }
            if (coverNode != null && coverNode.Attributes["src"] != null)
            {
                cover = coverNode.Attributes["src"].Value;
            }
            album.Name = albumName;
            album.Cover = cover;

            // Song in album
            HtmlNodeCollection songNodes = doc.DocumentNode.SelectNodes("//*[@class='playListAlbum']/div/a[1]");
            // HtmlAgilityPack's SelectNodes returns null, not an empty collection, when nothing
            // matches, so the null check prevents a NullReferenceException in the loop.
            if (songNodes != null)
            {
                string title = string.Empty;
                foreach (HtmlNode songNode in songNodes)
                {
                    Song newSong = new Song();
                    if (songNode != null)
                    {
                        title = songNode.InnerText;
                        newSong.SongTitle = title;
                        album.Songs.Add(newSong);
                    }
                }
            }

            return album;
        }

        protected override List<Song> GetSongInfo(Album album, string pageData)
        {
            var songs = new List<Song>();
            String pattern = "";
            String type = "";

            // "album" is tested before "playlist", so a URL containing both words is handled as an
            // album, and any other URL falls back to the album pattern and type.
            if (album.Url.IndexOf("album") != -1)
            {
                // Example: ".../tinh-ca-a123p1.html" gives id "123". The 'a' in "ca" is followed
                // by '-', so matching starts at "a123", and backtracking leaves "123" before the
                // 'p'.
                pattern = "a(?<id>\\d+[^/].*?)p";
                type = "3";
            }
            else if (album.Url.IndexOf("playlist") != -1)
            {
                // Example: ".../playlist456.html" gives id "456", because the unescaped '.' before
                // "html" matches the literal dot.
                pattern = "playlist(?<id>\\d+[^/].*?).html";
                type = "4";
            }
            else
            {
                pattern = "a(?<id>\\d+[^/].*?)p";
                type = "3";                
            }
            Regex r = new Regex(pattern, RegexOptions.Compiled);
            if (r.IsMatch(album.Url))
            {
                MatchCollection mc = r.Matches(album.Url);
                if (mc.Count > 0)
                {
                    String albumId = "";
                    // Only the first match is used, so a later "a…p" run in the URL is ignored.
                    foreach (Match item in mc)
                    {
                        albumId = item.Groups["id"].Value;
                        break;
                    }  

                    if (albumId != "")
                    {
                        // type is "3" for albums and "4" for playlists, matching the values chosen
                        // above.
                        String urlService = "http://hcm.nhac.vui.vn/asx2.php?type=" + type + "&id=" + albumId;

                        ResourceLocation connection = ResourceLocation.FromURL(urlService);
                        String feed = GetPageData(connection);

                        String songTitle = "";
                        String songUrl = "";
                        String singer = "";

                        // An empty response skips all parsing, and the method returns an empty
                        // list.
                        if (feed != "")
                        {
                            var xmlDoc = new XmlDocument();
                            // Setting the resolver to null stops LoadXml from fetching any
                            // external DTD or entity the feed refers to.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(feed);

                            // Although it is called on DocumentElement, the leading '/' makes this
                            // XPath start from the document root, so the feed must be an
                            // rss/channel/item tree.
                            XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("/rss/channel/item");

                            foreach (XmlNode node in nodes)
                            {
                                if (node.SelectSingleNode("title") != null)
                                {
                                    // An item is used only when its last child element has text,
                                    // whatever that element is.
                                    if (!string.IsNullOrEmpty(node.LastChild.InnerText))
                                    {
                                        songTitle = node.SelectSingleNode("title").InnerText;
                                        // The song URL comes from the first child named exactly
                                        // "jwplayer:file", compared with its prefixed name.
                                        foreach (XmlNode item in node.ChildNodes)
                                        {
                                            if (item.Name == "jwplayer:file")
                                            {
                                                songUrl = item.InnerText;
                                                break;
                                            }
                                        }
                                        // This drops the first 10 characters of the description to
                                        // leave the singer. A missing or shorter description
                                        // leaves the singer empty.
                                        XmlNode description = node.SelectSingleNode("description");
                                        singer = description != null && description.InnerText.Length >= 10 ? description.InnerText.Remove(0, 10) : string.Empty;
                                        if (!string.IsNullOrEmpty(songTitle) && !string.IsNullOrEmpty(songUrl))
                                        {
                                            Stream songStream;
                                            // GetFileInfo also hands back an open stream on the
                                            // song. This method reads the bitrate from that stream
                                            // and disposes it.
                                            RemoteFileInfo fileInfo = GetFileInfo(ResourceLocation.FromURL(songUrl), out songStream);

                                            Song song = new Song();
                                            song.AlbumName = album.Name;
                                            song.AlbumCover = album.Cover;
                                            song.SongTitle = songTitle;
                                            song.SongUrl = songUrl;
                                            song.SongSinger = singer;

                                            if (songStream != null)
                                            {
                                                // TextUtil.GetBitRate reads one MP3 frame header
                                                // from the start of the stream.
                                                song.BitRate = TextUtil.GetBitRate(songStream);
                                                songStream.Dispose();
                                            }
                                            // The size is formatted only when the server reported
                                            // a positive length; otherwise FileSize is left unset.
                                            if (fileInfo.FileSize > 0)
                                            {
                                                song.FileSize = ByteFormatter.ToString(fileInfo.FileSize);
                                            }
                                            songs.Add(song);
                                        }
                                    }
                                }
                            }
                        }
                    }                  
                }    
            }            
            return songs;
        }

        protected override List<Album> SearchAlbum(string keyword)
        {
            List<Album> result = new List<Album>();
            // Album results come first, then playlist results, with no removal of duplicates
            // between the two.
            result.AddRange(GetAlbumWithPaging(keyword));
            result.AddRange(GetPlaylistWithPaging(keyword));
            return result;
        }

        protected override List<Album> SearchLatestAlbums()
        {
            HtmlDocument doc = new HtmlDocument();
            // Only this one listing page is read, and it is parsed with the same selectors as
            // album search results.
            doc.LoadHtml(GetPageData(ResourceLocation.FromURL("http://hcm.nhac.vui.vn/album-moi.html")));
            return GetAlbum(doc);
        }

        /// <summary>
        /// Fetches page 1 of the album search, then reads the page count from the pager's last link
        /// and fetches pages 2 through that count. Without a pager or a page number, only page 1 is
        /// returned.
        /// </summary>
        private List<Album> GetAlbumWithPaging(string keyword)
        {
            List<Album> albums = new List<Album>();

            // The keyword is URL-encoded (spaces become '+'), and type=3 asks the site for albums.
            string url = string.Format("http://hcm.nhac.vui.vn/tim-nhac/{0}?type=3", HttpUtility.UrlEncode(keyword));
            ResourceLocation location = ResourceLocation.FromURL(url);
            string pageData = GetPageData(location);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            // Get the next paging
            HtmlNode pageNextNode = doc.DocumentNode.SelectSingleNode("//*[@class='pageList']/a[last()]");
            if (pageNextNode != null)
            {
                int totalPage = 0;
                // Example: a last link of "...?type=3&page=5" yields "5", so pages 2 to 5 are
                // requested after page 1.
                string pageTotal = Regex.Match(pageNextNode.Attributes["href"].Value, @"page=(\d+)").Groups[1].Value;
                if (!string.IsNullOrEmpty(pageTotal))
                {
                    // Do the next page data
                    albums.AddRange(GetAlbum(doc));
                    // If parsing fails, totalPage stays 0, the loop does not run, and only page
                    // 1's albums are kept.
                    int.TryParse(pageTotal, out totalPage);
                    for (int i = 2; i <= totalPage; i++)
                    {
                        // Build url
                        location = ResourceLocation.FromURL(url + "&page=" + i);
                        pageData = GetPageData(location);
                        doc = new HtmlDocument();
                        doc.LoadHtml(pageData);
                        albums.AddRange(GetAlbum(doc));
                    }
                }
                else
                {
                    // The pager exists but its last link has no page number, so the first page is
                    // the whole result.
                    albums = GetAlbum(doc);
                }
            }
            else
            {
                albums = GetAlbum(doc);
            }

            return albums;
        }

        /// <summary>
        /// Mirrors GetAlbumWithPaging, but with type=4 in the search URL and each page parsed by
        /// GetPlayList.
        /// </summary>
        private List<Album> GetPlaylistWithPaging(string keyword)
        {
            List<Album> playlists = new List<Album>();
            string url = string.Format("http://hcm.nhac.vui.vn/tim-nhac/{0}?type=4", HttpUtility.UrlEncode(keyword));
            ResourceLocation location = ResourceLocation.FromURL(url);
            string pageData = GetPageData(location);

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            // Get the next paging
            HtmlNode pageNextNode = doc.DocumentNode.SelectSingleNode("//*[@class='pageList']/a[last()]");
            if (pageNextNode != null)
            {
                int totalPage = 0;
                string pageTotal = Regex.Match(pageNextNode.Attributes["href"].Value, @"page=(\d+)").Groups[1].Value;
                if (!string.IsNullOrEmpty(pageTotal))
                {
                    // Do the next page data
                    playlists.AddRange(GetPlayList(doc));
                    int.TryParse(pageTotal, out totalPage);
                    for (int i = 2; i <= totalPage; i++)
                    {
                        // Build url
                        location = ResourceLocation.FromURL(url + "&page=" + i);
                        pageData = GetPageData(location);
                        doc = new HtmlDocument();
                        doc.LoadHtml(pageData);
                        playlists.AddRange(GetPlayList(doc));
                    }
                }
                else
                {
                    playlists = GetPlayList(doc);
                }
            }
            else
            {
                playlists = GetPlayList(doc);
            }
            return playlists;
        }

        /// <summary>
        /// Parses album tiles into Album objects. The cover src and link href are treated as
        /// site-relative and prefixed with the host; the name comes from the link's title
        /// attribute.
        /// </summary>
        private List<Album> GetAlbum(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();
            HtmlNodeCollection albumNodes = doc.DocumentNode.SelectNodes("//div[@class='albumGroup']/span[@class='albumItem']/span[@class='albumItem-img']/a");
            if (albumNodes != null)
            {
                foreach (HtmlNode albumNode in albumNodes)
                {
                    Album album = new Album();
                    string cover = "http://hcm.nhac.vui.vn" + albumNode.SelectSingleNode("img").Attributes["src"].Value;
                    string name = albumNode.Attributes["title"].Value;
                    string urlDownload = "http://hcm.nhac.vui.vn" + albumNode.Attributes["href"].Value;
                    album.Cover = cover;
                    album.Name = name;
                    album.Url = urlDownload;
                    // urlDownload always includes the host prefix here, so in practice only an
                    // empty title drops an entry.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(urlDownload))
                    {
                        albums.Add(album);
                    }
                }
            }
            return albums;
        }

        private List<Album> GetPlayList(HtmlDocument doc)
        {
            List<Album> playlists = new List<Album>();
            HtmlNodeCollection playlistNodes = doc.DocumentNode.SelectNodes("//div[@class='albumGroup']/span[@class='albumItem']/span[@class='albumItem-img']/a");
            if (playlistNodes != null)
            {
                foreach (HtmlNode albumNode in playlistNodes)
                {
                    Album playlist = new Album();
                    string name = albumNode.SelectSingleNode("img").Attributes["alt"].Value;
                    string urlDownload = albumNode.Attributes["href"].Value;
                    string cover = albumNode.SelectSingleNode("img").Attributes["src"].Value;

                    playlist.Cover = !cover.StartsWith("http://") ? "http://hcm.nhac.vui.vn" + cover : cover;
                    playlist.Url = !urlDownload.StartsWith("http://") ? "http://hcm.nhac.vui.vn" + urlDownload : urlDownload;                    
                    playlist.Name = name;
                    // The emptiness test uses the raw href, before the host prefix is added.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(urlDownload))
                    {
                        playlists.Add(playlist);
                    }
                }
            }
            return playlists;
        }
    }
}
