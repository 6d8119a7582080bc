// Stand-in for the music sites: builds the pages, feeds and files of www.nhaccuatui.com,
// nhacso.net, chiasenhac.com, search.chiasenhac.com and hcm.nhac.vui.vn from the catalog. Each
// layout is written from the XPath or regex in the program's scraper that reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace StandIn
{
    /// <summary>
    /// Routes each request for one of four music sites by its path to builders that render HTML
    /// pages, XML, JSON or RSS feeds, or MP3 file responses from the shared catalog, and falls back
    /// to Response.NotFound when nothing matches. Search results are cut into pages of two entries
    /// by PageOf and Pages, and pager links carry the keyword re-encoded by PlusEncode. Album and
    /// song pages look their entry up by the key that KeyOf or a regex takes from the path. Song
    /// links come from SongUrl and are answered by SongFile, which checks the requested quality,
    /// generates frames with Mp3.Frames and returns 206 or 416 for a single byte range. On one
    /// site, a POST to the login form with the catalog account sets a cookie, and song pages then
    /// show different markup and a working Lossless link.
    /// </summary>
    public class Sites
    {
        private const int PageSize = 2;
        private const string LoginCookie = "csn_user";

        private readonly Catalog catalog;

        public Sites(Catalog catalog)
        {
            this.catalog = catalog;
        }

        // ---------------------------------------------------------------- nhaccuatui

        public Response NhacCuaTui(Request req)
        {
            const string site = "nhaccuatui";
            var query = StandInServer.ParseForm(req.Query);
            string path = req.Path;

            if (path.StartsWith("/mp3/"))
            {
                return SongFile(req, site);
            }
            if (path == "/tim-kiem/playlist")
            {
                string keyword = StandInServer.Value(query, "q");
                List<Entry> found = catalog.Search(site, false, keyword);
                int page = Number(StandInServer.Value(query, "page"), 1);
                return Response.Html(NctList("Tìm kiếm: " + keyword, PageOf(found, page), keyword, Pages(found.Count)));
            }
            if (path == "/playlist/moi-nhat.html")
            {
                return Response.Html(NctList("Playlist mới nhất", catalog.Latest(site), null, 0));
            }
            if (path.StartsWith("/playlist/") && path.EndsWith(".html"))
            {
                Entry album = catalog.Find(site, KeyOf(path));
                if (album != null)
                {
                    return Response.Html(NctAlbum(album));
                }
            }
            if (path == "/flash/xml")
            {
                Entry album = catalog.Find(site, StandInServer.Value(query, "key2"));
                if (album != null)
                {
                    var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><tracklist>");
                    foreach (Song s in album.Songs)
                    {
                        sb.Append("<track><title>").Append(H(s.Title)).Append("</title>")
                          .Append("<creator>").Append(H(s.Singer)).Append("</creator>")
                          .Append("<location>").Append(H(SongUrl("www.nhaccuatui.com", s, s.Bitrate.ToString()))).Append("</location>")
                          .Append("<info>").Append(H(NctAlbumUrl(album))).Append("</info></track>");
                    }
                    sb.Append("</tracklist>");
                    return Response.Text(sb.ToString(), "text/xml; charset=utf-8");
                }
            }
            if (path.StartsWith("/download/song/"))
            {
                Entry owner;
                Song song = catalog.FindSong(site, StandInServer.UrlDecode(path.Substring("/download/song/".Length)), out owner);
                if (song != null)
                {
                    string url = SongUrl("www.nhaccuatui.com", song, song.Bitrate.ToString());
                    return Response.Text("{\"error_message\":\"Success\",\"data\":{\"stream_url\":\"" + url
                        + "\",\"is_charge\":\"false\"}}", "application/json; charset=utf-8");
                }
            }
            return Response.NotFound();
        }

        private static string NctAlbumUrl(Entry e)
        {
            return "http://www.nhaccuatui.com/playlist/" + Catalog.Slug(e.Name) + "." + e.Key + ".html";
        }

        // Search results and the latest page: ul.search_returns_list, pager div.box_pageview
        // whose last link has page=N of the last page.
        private string NctList(string title, List<Entry> entries, string keyword, int pages)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"box_search\"><ul class=\"search_returns_list\">\n");
            foreach (Entry e in entries)
            {
                string url = NctAlbumUrl(e);
                sb.Append("<li>")
                  .Append("<div class=\"box_left\"><a href=\"").Append(H(url)).Append("\"><span><img src=\"")
                  .Append(H(CoverUrl("www.nhaccuatui.com", e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" /></span></a></div>")
                  .Append("<div class=\"box_right\"><h3><a href=\"").Append(H(url)).Append("\" title=\"").Append(H(e.Name)).Append("\">")
                  .Append(H(e.Name)).Append("</a></h3>")
                  .Append("<div class=\"box_list_singer\">").Append(H(e.Singer)).Append("</div>")
                  .Append("<div class=\"box_info_upload_export\"><span class=\"export_date\">").Append(e.Date.ToString("dd/MM/yyyy"))
                  .Append("</span><span class=\"export_listen\">").Append(e.Songs.Count * 1000 + e.Date.DayOfYear).Append("</span></div>")
                  .Append("</div></li>\n");
            }
            sb.Append("</ul></div>\n");
            if (keyword != null && pages > 0)
            {
                string kw = PlusEncode(keyword);
                sb.Append("<div class=\"box_pageview\">");
                for (int i = 1; i <= pages; i++)
                {
                    sb.Append("<a href=\"http://www.nhaccuatui.com/tim-kiem/playlist?q=").Append(kw).Append("&amp;page=").Append(i)
                      .Append("\">").Append(i).Append("</a>");
                }
                sb.Append("<a href=\"http://www.nhaccuatui.com/tim-kiem/playlist?q=").Append(kw).Append("&amp;page=").Append(pages)
                  .Append("\">Trang cuối</a></div>\n");
            }
            return Page(title, sb.ToString());
        }

        // Album page: name, cover, song list, the flash XML link and the HQ download rows.
        private string NctAlbum(Entry e)
        {
            var sb = new StringBuilder();
            sb.Append("<div id=\"info_name_song\"><h1>").Append(H(e.Name)).Append("</h1><h2>").Append(H(e.Singer)).Append("</h2></div>\n");
            sb.Append("<div class=\"rotate_album\"><img src=\"").Append(H(CoverUrl("www.nhaccuatui.com", e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" /></div>\n");
            sb.Append("<div id=\"flashPlayer\"><object width=\"300\" height=\"300\"><param name=\"movie\" value=\"http://www.nhaccuatui.com/m/player.swf\" />")
              .Append("<param name=\"flashvars\" value=\"http://www.nhaccuatui.com/flash/xml?key2=").Append(e.Key).Append("\" /></object></div>\n");
            sb.Append("<ul id=\"idScrllSongInAlbum\">\n");
            foreach (Song s in e.Songs)
            {
                sb.Append("<li><div><a href=\"#\">").Append(H(s.Title)).Append("</a></div><div><span>").Append(H(s.Singer)).Append("</span></div></li>\n");
            }
            sb.Append("</ul>\n<ul class=\"list_song_in_album\">\n");
            foreach (Song s in e.Songs)
            {
                sb.Append("<div><li><div><a href=\"#\">").Append(H(s.Title)).Append("</a><a href=\"#\">").Append(H(s.Singer)).Append("</a></div>")
                  .Append("<div><a class=\"btn_play\" href=\"#\">Nghe</a><a class=\"btn_download\" href=\"#\" key=\"").Append(s.Key)
                  .Append("\" title=\"Tải bài hát ").Append(H(s.Title)).Append("\">Tải</a></div></li></div>\n");
            }
            sb.Append("</ul>\n");
            return Page(e.Name, sb.ToString());
        }

        // ---------------------------------------------------------------- nhacso

        public Response NhacSo(Request req)
        {
            const string site = "nhacso";
            string path = req.Path;

            if (path.StartsWith("/mp3/"))
            {
                return SongFile(req, site);
            }
            Match m = Regex.Match(path, @"^/tim-(album|playlist)/trang-(\d+)/(.*)\.html$");
            if (m.Success)
            {
                bool playlists = m.Groups[1].Value == "playlist";
                string keyword = StandInServer.UrlDecode(m.Groups[3].Value);
                List<Entry> found = catalog.Search(site, playlists, keyword);
                int page = Number(m.Groups[2].Value, 1);
                return Response.Html(NsList("Tìm kiếm: " + keyword, PageOf(found, page), playlists, keyword, page, Pages(found.Count)));
            }
            if (path == "/album-moi.html")
            {
                return Response.Html(NsList("Album mới", catalog.Latest(site), false, null, 1, 0));
            }
            if (path.StartsWith("/nghe-album/") || path.StartsWith("/nghe-playlist/"))
            {
                Entry e = catalog.Find(site, KeyOf(path));
                if (e != null && e.IsPlaylist == path.StartsWith("/nghe-playlist/"))
                {
                    return Response.Html(NsAlbum(e));
                }
            }
            m = Regex.Match(path, @"^/flash/(album|playlist)/xnl/1/uid/([^/]+)$");
            if (m.Success)
            {
                // The program asks the playlist feed for albums too, so both feeds know both.
                Entry e = catalog.Find(site, StandInServer.UrlDecode(m.Groups[2].Value));
                if (e != null)
                {
                    var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><mainPlaylist>");
                    foreach (Song s in e.Songs)
                    {
                        sb.Append("<song><name>").Append(H(s.Title)).Append("</name><artist>").Append(H(s.Singer))
                          .Append("</artist><mp3link>").Append(H(SongUrl("nhacso.net", s, s.Bitrate.ToString())))
                          .Append("</mp3link></song>");
                    }
                    sb.Append("</mainPlaylist>");
                    return Response.Text(sb.ToString(), "text/xml; charset=utf-8");
                }
            }
            return Response.NotFound();
        }

        private static string NsUrl(Entry e)
        {
            return "http://nhacso.net/" + (e.IsPlaylist ? "nghe-playlist/" : "nghe-album/") + Catalog.Slug(e.Name) + "." + e.Key + ".html";
        }

        // Search results and the latest page: #search_album_new or #search_playlist_new, and, when
        // there is more than one page, a pager whose next-to-last item links trang-N of the last
        // page (the last item is "next").
        private string NsList(string title, List<Entry> entries, bool playlists, string keyword, int page, int pages)
        {
            string kind = playlists ? "playlist" : "album";
            var sb = new StringBuilder();
            sb.Append("<div id=\"search_").Append(kind).Append("_new\"><ul>\n");
            foreach (Entry e in entries)
            {
                sb.Append("<li><div class=\"bg_").Append(kind).Append("\"><a href=\"").Append(H(NsUrl(e))).Append("\" title=\"").Append(H(e.Name))
                  .Append("\"><img src=\"").Append(H(CoverUrl("nhacso.net", e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" /></a></div>")
                  .Append("<p class=\"singer\">").Append(H(e.Singer)).Append("</p></li>\n");
            }
            sb.Append("</ul></div>\n");
            if (keyword != null && pages > 1)
            {
                string kw = PlusEncode(keyword);
                string link = "http://nhacso.net/tim-" + kind + "/trang-{0}/" + kw + ".html";
                sb.Append("<div class=\"paging\"><ul>");
                for (int i = 1; i <= pages; i++)
                {
                    sb.Append("<li><a href=\"").Append(string.Format(link, i)).Append("\">").Append(i).Append("</a></li>");
                }
                sb.Append("<li><a href=\"").Append(string.Format(link, Math.Min(page + 1, pages))).Append("\">Sau</a></li></ul></div>\n");
            }
            return Page(title, sb.ToString());
        }

        // Album or playlist page: name and cover in #left_col_1/div[3], song titles with a
        // 9-character prefix, and the flash feed link.
        private string NsAlbum(Entry e)
        {
            string kind = e.IsPlaylist ? "playlist" : "album";
            var sb = new StringBuilder();
            sb.Append("<div id=\"left_col_1\">\n");
            sb.Append("<div class=\"breadcrumb\"><a href=\"http://nhacso.net/\">Nhạc Số</a></div>\n");
            sb.Append("<div class=\"title_box\"><h2>").Append(e.IsPlaylist ? "Playlist" : "Album").Append("</h2></div>\n");
            sb.Append("<div class=\"info_box\"><div class=\"cover\"><img src=\"").Append(H(CoverUrl("nhacso.net", e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" /></div>")
              .Append("<div class=\"info\"><strong>").Append(H(e.Name)).Append("</strong><p>Ca sĩ: ").Append(H(e.Singer))
              .Append("</p><p>Ngày đăng: ").Append(e.Date.ToString("dd/MM/yyyy")).Append("</p></div></div>\n");
            sb.Append("<div class=\"list_baihai no_background\"><ul>\n");
            int n = 1;
            foreach (Song s in e.Songs)
            {
                // "Bài hát: " is the 9-character prefix that the scraper cuts off.
                sb.Append("<li><div>").Append(n++).Append("</div><div>").Append(s.Bitrate).Append("kbps</div><div><a href=\"#\">")
                  .Append("B\u00e0i h\u00e1t: ").Append(H(s.Title)).Append("</a></div><div>").Append(H(s.Singer)).Append("</div></li>\n");
            }
            sb.Append("</ul></div>\n");
            sb.Append("<div class=\"player\"><object width=\"300\" height=\"60\"><param name=\"movie\" value=\"http://nhacso.net/flash/")
              .Append(kind).Append("/xnl/1/uid/").Append(e.Key).Append("\"></object></div>\n");
            sb.Append("</div>\n");
            return Page(e.Name, sb.ToString());
        }

        // ---------------------------------------------------------------- chiasenhac

        public Response ChiaSeNhacSearch(Request req)
        {
            if (req.Path != "/search.php")
            {
                return Response.NotFound();
            }
            var query = StandInServer.ParseForm(req.Query);
            string keyword = StandInServer.Value(query, "s");
            List<Entry> found = catalog.Search("chiasenhac", false, keyword);
            int page = Number(StandInServer.Value(query, "page"), 1);
            string next = null;
            if (page < Pages(found.Count))
            {
                next = "http://search.chiasenhac.com/search.php?s=" + PlusEncode(keyword) + "&amp;mode=album&amp;page=" + (page + 1);
            }
            return Response.Html(CsnList("Tìm kiếm: " + keyword, PageOf(found, page), next));
        }

        public Response ChiaSeNhac(Request req)
        {
            const string site = "chiasenhac";
            string path = req.Path;

            if (path.StartsWith("/mp3/"))
            {
                return SongFile(req, site);
            }
            if (path == "/album-moi.html")
            {
                return Response.Html(CsnList("Album mới", catalog.Latest(site), null));
            }
            if (path == "/login.php")
            {
                return CsnLogin(req);
            }
            if (path.StartsWith("/nghe-album/") && path.EndsWith(".html"))
            {
                Entry e = catalog.Find(site, KeyOf(path));
                if (e != null)
                {
                    return Response.Html(CsnAlbum(e));
                }
            }
            if (path.StartsWith("/bai-hat/") && path.EndsWith(".html"))
            {
                Entry owner;
                Song song = catalog.FindSong(site, KeyOf(path), out owner);
                if (song != null)
                {
                    bool loggedIn = req.Header("Cookie").Contains(LoginCookie + "=" + catalog.AccountUser);
                    return Response.Html(CsnSong(owner, song, loggedIn));
                }
            }
            return Response.NotFound();
        }

        private static string CsnAlbumUrl(Entry e)
        {
            return "http://chiasenhac.com/nghe-album/" + Catalog.Slug(e.Name) + "." + e.Key + ".html";
        }

        private static string CsnSongUrl(Song s)
        {
            return "http://chiasenhac.com/bai-hat/" + Catalog.Slug(s.Title) + "." + s.Key + ".html";
        }

        // Qualities offered for a song: 128 kbps, its own bit rate and 320 kbps.
        private static List<int> CsnQualities(Song s)
        {
            return new[] { 128, s.Bitrate, 320 }.Distinct().OrderBy(x => x).ToList();
        }

        // Search results and the latest page: class gen, first link = album; a class xt link
        // to the next page while there is one.
        private string CsnList(string title, List<Entry> entries, string next)
        {
            var sb = new StringBuilder();
            sb.Append("<table class=\"tbtable\">\n");
            foreach (Entry e in entries)
            {
                sb.Append("<tr><td><span class=\"gen\"><a href=\"").Append(H(CsnAlbumUrl(e))).Append("\">").Append(H(e.Name))
                  .Append("</a><br />").Append(H(e.Singer)).Append("</span></td><td>").Append(e.Songs.Count).Append(" bài</td></tr>\n");
            }
            sb.Append("</table>\n");
            if (next != null)
            {
                sb.Append("<div class=\"padding\"><a class=\"xt\" href=\"").Append(next).Append("\">Trang sau</a></div>\n");
            }
            return Page(title, sb.ToString());
        }

        // Album page: #fulllyric with cover and name, div.playlist_prv with one table row per
        // song; td[2]/span/a[1] has title "Download " + song title and links the song page.
        private string CsnAlbum(Entry e)
        {
            var sb = new StringBuilder();
            sb.Append("<div id=\"fulllyric\"><img src=\"").Append(H(CoverUrl("chiasenhac.com", e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" />")
              .Append("<p><span><strong><a href=\"").Append(H(CsnAlbumUrl(e))).Append("\">").Append(H(e.Name)).Append("</a></strong></span></p>")
              .Append("<p>Ca sĩ: ").Append(H(e.Singer)).Append("</p></div>\n");
            sb.Append("<div class=\"playlist_prv\"><table>\n");
            int n = 1;
            foreach (Song s in e.Songs)
            {
                sb.Append("<tr><td>").Append(n++).Append(".</td><td><span><a href=\"").Append(H(CsnSongUrl(s))).Append("\" title=\"Download ")
                  .Append(H(s.Title)).Append("\">").Append(H(s.Title)).Append("</a> - ").Append(H(s.Singer)).Append("</span></td><td>")
                  .Append(s.Bitrate).Append("kbps</td></tr>\n");
            }
            sb.Append("</table></div>\n");
            return Page(e.Name, sb.ToString());
        }

        // Song page: #downloadlink. Without the login cookie: span/a per MP3 quality and a
        // Lossless link to the login page. With it: b/a for every quality and a real Lossless file.
        private string CsnSong(Entry album, Song s, bool loggedIn)
        {
            var sb = new StringBuilder();
            sb.Append("<div id=\"fulllyric\"><p><span><strong>").Append(H(s.Title)).Append("</strong></span></p><p>")
              .Append(H(s.Singer)).Append(" (").Append(H(album.Name)).Append(")</p></div>\n");
            sb.Append("<div id=\"downloadlink\">");
            string tag = loggedIn ? "b" : "span";
            foreach (int kbps in CsnQualities(s))
            {
                sb.Append("<").Append(tag).Append("><a href=\"").Append(H(SongUrl("chiasenhac.com", s, kbps.ToString()))).Append("\">")
                  .Append(kbps).Append("kbps</a></").Append(tag).Append("> ");
            }
            string lossless = loggedIn ? SongUrl("chiasenhac.com", s, "lossless") : "http://chiasenhac.com/login.php";
            sb.Append("<").Append(tag).Append("><a href=\"").Append(H(lossless)).Append("\">Lossless</a></").Append(tag).Append(">");
            sb.Append("</div>\n");
            return Page(s.Title, sb.ToString());
        }

        // GET shows the form; POST username/password (windows-1252 form data) sets the login
        // cookie only for the catalog account. 200 either way.
        private Response CsnLogin(Request req)
        {
            if (req.Method != "POST")
            {
                return Response.Html(Page("Đăng nhập", "<form method=\"post\" action=\"http://chiasenhac.com/login.php\">"
                    + "<input name=\"username\" /><input name=\"password\" type=\"password\" /><input type=\"submit\" name=\"login\" value=\"Đăng nhập\" /></form>"));
            }
            // Latin-1 gives the same characters as windows-1252 for the account's ASCII text.
            var form = StandInServer.ParseForm(System.Text.Encoding.GetEncoding("iso-8859-1").GetString(req.Body));
            bool ok = StandInServer.Value(form, "username") == catalog.AccountUser
                && StandInServer.Value(form, "password") == catalog.AccountPassword;
            if (!ok)
            {
                return Response.Html(Page("Đăng nhập", "<p>Sai tên đăng nhập hoặc mật khẩu</p>"));
            }
            Response r = Response.Html(Page("Đăng nhập", "<p>Đăng nhập thành công</p>"));
            r.ExtraHeaders.Add("Set-Cookie: " + LoginCookie + "=" + catalog.AccountUser + "; path=/");
            return r;
        }

        // ---------------------------------------------------------------- nhac.vui.vn

        public Response NhacVui(Request req)
        {
            const string site = "nhacvui";
            var query = StandInServer.ParseForm(req.Query);
            string path = req.Path;

            if (path.StartsWith("/mp3/"))
            {
                return SongFile(req, site);
            }
            if (path.StartsWith("/tim-nhac/"))
            {
                string keyword = StandInServer.UrlDecode(path.Substring("/tim-nhac/".Length));
                bool playlists = StandInServer.Value(query, "type") == "4";
                List<Entry> found = catalog.Search(site, playlists, keyword);
                int page = Number(StandInServer.Value(query, "page"), 1);
                return Response.Html(NvList("Tìm kiếm: " + keyword, PageOf(found, page), playlists, keyword, Pages(found.Count)));
            }
            if (path == "/album-moi.html")
            {
                return Response.Html(NvList("Album mới", catalog.Latest(site), false, null, 0));
            }
            Match m = Regex.Match(path, @"^/album/[a-z-]*-a(\d+)p1\.html$");
            if (!m.Success)
            {
                m = Regex.Match(path, @"^/playlist/[a-z-]*-playlist(\d+)\.html$");
            }
            if (m.Success)
            {
                Entry e = catalog.Find(site, m.Groups[1].Value);
                if (e != null && e.IsPlaylist == path.StartsWith("/playlist/"))
                {
                    return Response.Html(NvAlbum(e));
                }
            }
            if (path == "/asx2.php")
            {
                Entry e = catalog.Find(site, StandInServer.Value(query, "id"));
                string type = StandInServer.Value(query, "type");
                if (e != null && type == (e.IsPlaylist ? "4" : "3"))
                {
                    return Response.Text(NvFeed(e), "text/xml; charset=utf-8");
                }
            }
            return Response.NotFound();
        }

        // Album hrefs are site-relative and carry "a<id>p"; playlist hrefs are absolute and end
        // in "playlist<id>.html". Slugs have letters only, so no "a<digit>" comes earlier.
        private static string NvHref(Entry e)
        {
            return e.IsPlaylist
                ? "http://hcm.nhac.vui.vn/playlist/" + Catalog.Slug(e.Name) + "-playlist" + e.Key + ".html"
                : "/album/" + Catalog.Slug(e.Name) + "-a" + e.Key + "p1.html";
        }

        private static string NvCover(Entry e)
        {
            return "/images/" + (e.IsPlaylist ? "playlist/" : "album/") + e.Key + ".jpg";
        }

        // Search results and the latest page: div.albumGroup/span.albumItem/span.albumItem-img/a
        // (title = album name, img alt = playlist name); pager .pageList, last link page=N.
        private string NvList(string title, List<Entry> entries, bool playlists, string keyword, int pages)
        {
            var sb = new StringBuilder();
            sb.Append("<div class=\"albumGroup\">\n");
            foreach (Entry e in entries)
            {
                sb.Append("<span class=\"albumItem\"><span class=\"albumItem-img\"><a href=\"").Append(H(NvHref(e))).Append("\" title=\"")
                  .Append(H(e.Name)).Append("\"><img src=\"").Append(H(NvCover(e))).Append("\" alt=\"").Append(H(e.Name)).Append("\" /></a></span>")
                  .Append("<span class=\"albumItem-name\">").Append(H(e.Name)).Append("</span><span class=\"albumItem-singer\">")
                  .Append(H(e.Singer)).Append("</span></span>\n");
            }
            sb.Append("</div>\n");
            if (keyword != null && pages > 0)
            {
                string link = "/tim-nhac/" + PlusEncode(keyword) + "?type=" + (playlists ? "4" : "3") + "&amp;page=";
                sb.Append("<div class=\"pageList\">");
                for (int i = 1; i <= pages; i++)
                {
                    sb.Append("<a href=\"").Append(link).Append(i).Append("\">").Append(i).Append("</a>");
                }
                sb.Append("<a href=\"").Append(link).Append(pages).Append("\">Cuối</a></div>\n");
            }
            return Page(title, sb.ToString());
        }

        // Album or playlist page. The cover sits at /html/body/div[1]/div[7]/div[2]/div[3]/div[1]/span/img.
        private string NvAlbum(Entry e)
        {
            var sb = new StringBuilder();
            sb.Append("<div id=\"wrapper\">\n");
            string[] top = { "logo", "search", "menu", "submenu", "banner", "breadcrumb" };
            foreach (string t in top)
            {
                sb.Append("<div class=\"").Append(t).Append("\"></div>\n");
            }
            sb.Append("<div class=\"main\">\n<div class=\"left\"></div>\n<div class=\"content\">\n<div class=\"tabs\"></div>\n<div class=\"title\"></div>\n")
              .Append("<div class=\"album-info\"><div class=\"album-cover\"><span><img src=\"http://hcm.nhac.vui.vn").Append(H(NvCover(e)))
              .Append("\" alt=\"").Append(H(e.Name)).Append("\" /></span></div><div class=\"nghenhac-baihat\">").Append(H(e.Name))
              .Append("</div><div class=\"album-singer\">").Append(H(e.Singer)).Append("</div></div>\n");
            sb.Append("<div class=\"playListAlbum\">\n");
            foreach (Song s in e.Songs)
            {
                sb.Append("<div><a href=\"#\">").Append(H(s.Title)).Append("</a> <a href=\"#\">").Append(H(s.Singer)).Append("</a></div>\n");
            }
            sb.Append("</div>\n</div>\n</div>\n</div>\n");
            return Page(e.Name, sb.ToString());
        }

        // RSS feed: rss/channel/item with title, description ("Thể hiện: " is the 10-character
        // label before the singer) and jwplayer:file as the last, non-empty child.
        private string NvFeed(Entry e)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<rss version=\"2.0\" xmlns:jwplayer=\"http://rss.jwpcdn.com/\"><channel><title>").Append(H(e.Name)).Append("</title>");
            foreach (Song s in e.Songs)
            {
                sb.Append("<item><title>").Append(H(s.Title)).Append("</title><description>Th\u1ec3 hi\u1ec7n: ").Append(H(s.Singer))
                  .Append("</description><jwplayer:image>http://hcm.nhac.vui.vn").Append(H(NvCover(e))).Append("</jwplayer:image>")
                  .Append("<jwplayer:file>").Append(H(SongUrl("hcm.nhac.vui.vn", s, s.Bitrate.ToString()))).Append("</jwplayer:file></item>");
            }
            sb.Append("</channel></rss>");
            return sb.ToString();
        }

        // ---------------------------------------------------------------- shared

        private static string SongUrl(string host, Song s, string quality)
        {
            return "http://" + host + "/mp3/" + s.Key + "/" + quality + "/" + Catalog.Slug(s.Title) + ".mp3";
        }

        private static string CoverUrl(string host, Entry e)
        {
            return "http://" + host + "/images/" + e.Key + ".jpg";
        }

        // /mp3/<song key>/<quality>/<name>.mp3: MP3 frames at the song's bit rate (chiasenhac
        // also has 128, 320 and "lossless", served at 320 kbps). Range requests get 206.
        private Response SongFile(Request req, string site)
        {
            string[] parts = req.Path.Split('/');
            if (parts.Length != 5 || !parts[4].EndsWith(".mp3"))
            {
                return Response.NotFound();
            }
            Entry owner;
            Song song = catalog.FindSong(site, StandInServer.UrlDecode(parts[2]), out owner);
            if (song == null)
            {
                return Response.NotFound();
            }
            List<int> offered = site == "chiasenhac" ? CsnQualities(song) : new List<int> { song.Bitrate };
            int kbps = Number(parts[3], 0);
            if (site == "chiasenhac" && parts[3] == "lossless")
            {
                kbps = 320;
            }
            else if (!offered.Contains(kbps))
            {
                return Response.NotFound();
            }

            byte[] data = Mp3.Frames(kbps);
            var r = new Response();
            r.ContentType = "audio/mpeg";
            r.Body = data;
            r.ExtraHeaders.Add("Accept-Ranges: bytes");

            Match m = Regex.Match(req.Header("Range"), @"^bytes=(\d*)-(\d*)$");
            if (m.Success && (m.Groups[1].Value != "" || m.Groups[2].Value != ""))
            {
                long total = data.Length;
                long start, end;
                if (m.Groups[1].Value == "")
                {
                    start = Math.Max(0, total - long.Parse(m.Groups[2].Value)); // bytes=-N: the last N bytes
                    end = total - 1;
                }
                else
                {
                    start = long.Parse(m.Groups[1].Value);
                    end = m.Groups[2].Value == "" ? total - 1 : Math.Min(long.Parse(m.Groups[2].Value), total - 1);
                }
                if (start >= total || end < start)
                {
                    r.Status = 416;
                    r.Body = new byte[0];
                    r.ExtraHeaders.Add("Content-Range: bytes */" + total);
                    return r;
                }
                r.Status = 206;
                r.Body = new byte[end - start + 1];
                Array.Copy(data, start, r.Body, 0, r.Body.Length);
                r.ExtraHeaders.Add("Content-Range: bytes " + start + "-" + end + "/" + total);
            }
            return r;
        }

        private static List<Entry> PageOf(List<Entry> all, int page)
        {
            return all.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).ToList();
        }

        private static int Pages(int count)
        {
            return (count + PageSize - 1) / PageSize;
        }

        private static int Number(string text, int fallback)
        {
            int n;
            return int.TryParse(text, out n) ? n : fallback;
        }

        // "/x/slug.KEY.html" gives "KEY".
        private static string KeyOf(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            name = name.Substring(0, name.Length - ".html".Length);
            return StandInServer.UrlDecode(name.Substring(name.LastIndexOf('.') + 1));
        }

        // Keyword for generated links: UTF-8 percent-encoded words joined by '+'.
        private static string PlusEncode(string keyword)
        {
            return string.Join("+", keyword.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString));
        }

        private static string H(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        private static string Page(string title, string body)
        {
            return "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\" /><title>" + H(title) + "</title></head>\n<body>\n"
                + body + "</body>\n</html>\n";
        }
    }
}
