/*
 * Scrapes a music site's HTML with HtmlAgilityPack to build the albums and songs the base
 * downloader returns. Every page comes in through GetPageData. Album pages give the name, cover
 * and song titles. Song lists go one level deeper: they open each song's page, then each download
 * link, to read its bitrate and size. Searches and the new-albums page go through
 * GetAlbumWithPaging, which follows next-page links recursively. A login cookie set is fetched
 * once, kept in the instance and reused for every later lossless lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbumDownloader.Core;
using System.Net;
using HtmlAgilityPack;
using AlbumDownloader.Extension.Music.Entities;
using System.IO;
using System.Web;
namespace AlbumDownloader.Extension.Music.Impl
{
    public class ChiaSeNhacDownloader : BaseMusicDownloader
    {
        /// <summary>
        /// Site name
        /// </summary>
        public const string SiteName = "chiasenhac.com";
        /// <summary>
        /// Matches the site's domain in any letter case followed by a slash, and captures the path
        /// segment that comes after it.
        /// </summary>
        public const string UrlPattern = @"(?:[Cc][Hh][Ii][Aa][Ss][Ee][Nn][Hh][Aa][Cc]\.[Cc][Oo][Mm]/)(\w[\w|-]*)";

        /// <summary>
        /// Null until the first GetSongInfo call that reaches a song link; from then on it holds
        /// the login cookies, so later songs and calls skip logging in again.
        /// </summary>
        private CookieCollection cookies = null;
        /// <summary>
        /// Get Album
        /// </summary>
        /// <param name="url"></param>
        /// <param name="pageData"></param>
        /// <returns></returns>
        protected override Album GetAlbumInfo(string url, string pageData)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageData);

            Album album = new Album();
            album.Songs = new List<Song>();
            string albumName = string.Empty;
            string cover = string.Empty;
            // A missing name or cover node leaves the empty string in place rather than failing.
            HtmlNode node = doc.DocumentNode.SelectSingleNode("//*[@id='fulllyric']/p[1]/span/strong/a");
            HtmlNode nodeCover = doc.DocumentNode.SelectSingleNode("//*[@id='fulllyric']/img");
            if (node != null)
            {
                albumName = node.InnerText;
            }
            if(nodeCover != null && nodeCover.Attributes["src"] != null)
            {
                cover = nodeCover.Attributes["src"].Value;
            }
            
            album.Name = albumName;
            album.Cover = cover;
            // The playlist markup is looked up under two class values, with the plain one tried
            // first.
            node = doc.DocumentNode.SelectSingleNode("//div[@class='playlist_prv']");

            if (node == null)
            {
                node = doc.DocumentNode.SelectSingleNode("//div[@class='playlist_prv page-dsms']");
            }
          
            if (node != null)
            {
                string tmp = node.InnerHtml;
                // The playlist's inner HTML is loaded as its own document, so the '//table' query
                // below only sees rows inside the playlist and not tables elsewhere on the page.
                doc = new HtmlDocument();
                doc.LoadHtml(tmp);

                // Picks the first link in the second cell of each playlist row; each such link is
                // one song.
                HtmlNodeCollection listNode = doc.DocumentNode.SelectNodes("//table/tr/td[2]/span/a[1]");
                string tmpTitle = string.Empty;

                if (listNode != null)
                {
                    foreach (HtmlNode currentNode in listNode)
                    {
                        Song song = new Song();
                        if (currentNode != null && currentNode.Attributes["title"] != null)
                        {
                            tmpTitle = currentNode.Attributes["title"].Value.Trim();
                            // Only the title is filled here. The first nine characters of the
                            // trimmed title attribute are dropped, so a 20-character attribute
                            // gives an 11-character title. Links without a title attribute add no
                            // song.
                            song.SongTitle = tmpTitle.Substring(9);
                            album.Songs.Add(song);
                        }

                    }
                }
            }

            return album;
        }

        /// <summary>
        /// Get songs list 
        /// </summary>
        /// <param name="album"></param>
        /// <param name="pageData"></param>
        /// <returns></returns>
        protected override List<Song> GetSongInfo(Album album, string pageData)
        {
            List<Song> songs = new List<Song>();
            // An empty page gives an empty list without making any requests.
            if (!string.IsNullOrEmpty(pageData))
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(pageData);

                HtmlNode node = doc.DocumentNode.SelectSingleNode("//div[@class='playlist_prv']");

                if (node == null)
                {
                    node = doc.DocumentNode.SelectSingleNode("//div[@class='playlist_prv page-dsms']");
                }

                if (node != null)
                {
                    string tmpData = node.InnerHtml;
                    doc = new HtmlDocument();
                    doc.LoadHtml(tmpData);

                    HtmlNodeCollection listNode = doc.DocumentNode.SelectNodes("//table/tr/td[2]/span/a[1]");

                    if (listNode != null)
                    {
                        foreach (HtmlNode currentNode in listNode)
                        {
                            if (currentNode != null)
                            {

                                string tmpTitle = currentNode.GetAttributeValue("title", "");
                                string url = currentNode.Attributes["href"].Value;

                                Stream stream;
                                if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(tmpTitle))
                                {
                                    HtmlDocument html = new HtmlDocument();
                                    HtmlNodeCollection linkList = null;
                                    // Logs in with the configured user name and password only once
                                    // per instance; the cookies are reused for the lossless pages
                                    // below.
                                    if (cookies == null)
                                        cookies = TextUtil.Login("http://chiasenhac.com/login.php"
                                            , "username=" + HttpUtility.UrlEncode(Music.Settings.Default.UserName)
                                            + "&password=" + HttpUtility.UrlEncode(Music.Settings.Default.Password)
                                            + "&autologin=on&redirect=&login=%C4%90%C4%83ng+nh%E1%BA%ADp");
                                    // Lossless mode reads the song page with the login cookies and
                                    // takes the links under a bold element. Otherwise the page is
                                    // fetched without cookies and the links under a span are used.
                                    if (Music.Settings.Default.IsLossLess)
                                    {
                                        string strUrl = TextUtil.DownloadString(url, cookies);
                                        html.LoadHtml(strUrl);
                                        linkList = html.DocumentNode.SelectNodes("//*[@id='downloadlink']/b/a");
                                    }
                                    else
                                    {
                                        html.LoadHtml(GetPageData(ResourceLocation.FromURL(url)));
                                        linkList = html.DocumentNode.SelectNodes("//*[@id='downloadlink']/span/a");
                                    }


                                    if (linkList != null)
                                    {
                                        foreach (HtmlNode subNode in linkList)
                                        {

                                            // Links that are empty or that point to a login page
                                            // are skipped.
                                            if (!string.IsNullOrEmpty(subNode.Attributes["href"].Value)
                                                && !(subNode.Attributes["href"].Value.Contains("login")))
                                            {

                                                // Each remaining link is opened to get its size and
                                                // a stream, even when its quality does not match and
                                                // the song is later dropped.
                                                RemoteFileInfo info = GetFileInfo(
                                                ResourceLocation.FromURL(subNode.Attributes["href"].Value), out stream);
                                                Song song = new Song();
                                                song.AlbumName = album.Name;
                                                song.AlbumCover = album.Cover;
                                                // The title drops its first eight characters, then
                                                // is trimmed and HTML-decoded.
                                                song.SongTitle = System.Web.HttpUtility.HtmlDecode(tmpTitle.Remove(0, 8).Trim());
                                                song.SongUrl = subNode.Attributes["href"].Value;
                                                // The singer is the text after the first hyphen in
                                                // the link's container, e.g. 'Song - Artist' gives
                                                // 'Artist'. With no hyphen the singer stays unset.
                                                string strSinger = currentNode.ParentNode.InnerText;
                                                if (strSinger.IndexOf('-') != -1)
                                                    song.SongSinger = strSinger.Remove(0, strSinger.IndexOf('-') + 1).Trim();
                                                // The stream is needed only to read the bitrate and
                                                // is disposed right after.
                                                song.BitRate = TextUtil.GetBitRate(stream);
                                                stream.Dispose();
                                                song.FileSize = ByteFormatter.ToString(info.FileSize);
                                                // The link text is lowercased before the check, so
                                                // only a lowercase quality setting can match. If
                                                // several links of one song match, the song is added
                                                // once for each of them.
                                                if (subNode.InnerText.ToLower().Contains(Music.Settings.Default.ChiaSeNhacQuality))
                                                    songs.Add(song);
                                            }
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

        protected override List<Album> SearchAlbum(String keyword)
        {

                 List<Album> albums = new List<Album>();
                 // The keyword is URL-encoded and the search is limited to albums; all result
                 // pages are collected through the paging helper.
                 String url = "http://search.chiasenhac.com/search.php?s=" + HttpUtility.UrlEncode(keyword) + "&mode=album";
                 ResourceLocation rl = ResourceLocation.FromURL(url);
                 string pageData = GetPageData(rl);

                 HtmlDocument doc = new HtmlDocument();
                 doc.LoadHtml(pageData);
                 albums = GetAlbumWithPaging(doc);
            return albums;
        }
        protected override List<Album> SearchLatestAlbums()
        {
            HtmlDocument doc = new HtmlDocument();
            // Reads the new-albums listing together with all the pages that follow it.
            doc.LoadHtml(GetPageData(ResourceLocation.FromURL("http://chiasenhac.com/album-moi.html")));
            return GetAlbumWithPaging(doc);
        }
        /// <summary>
        /// This works by recursion. A page with an element of class 'xt' has its own albums added
        /// first; then the page that element's href points to is loaded and handled the same way.
        /// The chain ends at the first page without such an element, and that page's albums close
        /// the list. Three pages give their albums in page order 1, 2, 3.
        /// </summary>
        private List<Album> GetAlbumWithPaging(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();
            
            HtmlNode nodeNext =  doc.DocumentNode.SelectSingleNode("//*[@class='xt']");
            if (nodeNext != null)
            {
                albums.AddRange(GetAlbumData(doc));

                string strUrl = nodeNext.Attributes["href"].Value;
                // The href is taken as written in the markup, so escaped ampersands are turned
                // back into '&' before the request.
                ResourceLocation rl = ResourceLocation.FromURL(strUrl.Replace("&amp;","&"));
                string pageData = GetPageData(rl);

                HtmlDocument htmlNew = new HtmlDocument();
                htmlNew.LoadHtml(pageData);
                albums.AddRange(GetAlbumWithPaging(htmlNew));

                
                
            }
            else
            {
                albums = GetAlbumData(doc);
            }
        
            return albums;
        }
        private List<Album> GetAlbumData(HtmlDocument doc)
        {
            List<Album> albums = new List<Album>();
           
            // Each album is the first link inside an element of class 'gen'; the link's text is
            // the name and its href is the url.
            HtmlNodeCollection nodeList = doc.DocumentNode.SelectNodes("//*[@class='gen']/a[1]");
            if (nodeList != null)
            {
                foreach (HtmlNode currentNode in nodeList)
                {
                    Album album = new Album();
                    album.Songs = new List<Song>();
                    // Listing pages give no cover, so the cover stays empty.
                    string cover = "";
                    string name = currentNode.InnerText;
                    string url = currentNode.Attributes["href"].Value;

                    album.Cover = cover;
                    album.Name = name;
                    album.Url = url;
                    // Entries missing a name or url are left out.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(url))
                        albums.Add(album);
                }
            }
            return albums;
        }          
    }
}
