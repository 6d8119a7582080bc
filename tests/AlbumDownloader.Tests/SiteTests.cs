using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Music.Entities;
using Xunit;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// The four site downloaders, created as the program creates them, reading the stand-in sites.
    /// </summary>
    public class SiteTests
    {
        private static readonly string[] SiteNames = { "nhaccuatui.com", "nhacso.net", "chiasenhac.com", "nhac.vui.vn" };

        private static Album Find(string site, string name)
        {
            return StandIns.Site(site).Search(name).First(a => a.Name == name);
        }

        private static string Size(string url)
        {
            return ByteFormatter.ToString(new WebClient().DownloadData(url).Length);
        }

        /// <summary>
        /// This machine's connections to the stand-in that are open or closed by the stand-in
        /// only, by local address.
        /// </summary>
        private static List<string> Connections()
        {
            // /proc/net lists ports as four upper-case hex digits after a colon, so a proxy port
            // of 8888 becomes ":22B8".
            string port = ":" + AlbumDownloader.Extension.Protocols.Settings.Default.ProxyPort.ToString("X4");
            return new[] { "/proc/net/tcp", "/proc/net/tcp6" }.Where(File.Exists).SelectMany(File.ReadAllLines)
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(cells => cells.Length > 3 && cells[2].EndsWith(port) && (cells[3] == "01" || cells[3] == "08"))
                .Select(cells => cells[1]).ToList();
        }

        /// <summary>
        /// Reads the album's songs, then waits until the connections opened meanwhile are closed.
        /// </summary>
        private static List<Song> GetSongsLeavingNoConnection(string site, Album album)
        {
            // Only connections that appear during GetSongs count, so connections held by earlier
            // tests are ignored; a connection opened and fully closed within the call never shows
            // up.
            List<string> before = Connections();
            List<Song> songs = StandIns.Site(site).GetSongs(album);
            List<string> opened = Connections().Except(before).ToList();
            DateTime end = DateTime.Now.AddSeconds(20);
            // Polls every 100 ms and fails after 20 seconds if any of those connections is still
            // established or still waiting for this side to close.
            while (Connections().Intersect(opened).Any())
            {
                Assert.True(DateTime.Now < end, "a connection to the stand-in stays open");
                Thread.Sleep(100);
            }
            return songs;
        }

        [Fact]
        public void Search_ReadsEveryResultPageOfEachSite()
        {
            MusicDownloadExtension extension = new MusicDownloadExtension();
            // "tình" fills three pages of albums on every site, and two of playlists on nhacso and nhac.vui.vn.
            int[] expected = { 5, 9, 5, 9 };
            for (int i = 0; i < SiteNames.Length; i++)
            {
                List<Album> albums = StandIns.Site(SiteNames[i]).Search("tình");
                // Counting distinct URLs makes an album listed on more than one result page count
                // once; every result URL must also map back to the handler named after its site.
                Assert.Equal(expected[i], albums.Select(a => a.Url).Distinct().Count());
                Assert.All(albums, a => Assert.Equal(SiteNames[i], extension.GetHandlerByURL(a.Url).Name));
            }
            // A term with no match must give an empty list.
            Assert.Empty(StandIns.Site("nhacso.net").Search("rock"));
        }

        [Fact]
        public void LatestAlbums_ListsEachSiteNewestFirst()
        {
            string[] newest = { "Mùa Hè Rực Rỡ", "Đêm Hà Nội", "Sài Gòn Chiều Mưa", "Mưa Trên Phố Huế" };
            for (int i = 0; i < SiteNames.Length; i++)
            {
                List<Album> albums = StandIns.Site(SiteNames[i]).LatestAlbums();
                // Each site's latest list has seven albums, with the newest first.
                Assert.Equal(7, albums.Count);
                Assert.Equal(newest[i], albums[0].Name);
            }
        }

        [Fact]
        public void GetAlbumInfo_ReadsTheAlbumNameFromItsPage()
        {
            string[] names = { "Tình Yêu Màu Nắng", "Tình Ca Mùa Thu", "Tình Đầu Ngây Thơ", "Tình Ca Du Mục" };
            for (int i = 0; i < SiteNames.Length; i++)
            {
                Album found = Find(SiteNames[i], names[i]);
                // The album URL from the search goes back in as a ResourceLocation, so the name is
                // read from the album page itself rather than from the search result.
                Assert.Equal(names[i], StandIns.Site(SiteNames[i]).GetAlbumInfo(ResourceLocation.FromURL(found.Url)).Name);
            }
        }

        [Fact]
        public void GetSongs_NhacCuaTui_FromThePlaylistOrFromTheDownloadKeys()
        {
            Album album = Find("nhaccuatui.com", "Tình Yêu Màu Nắng");
            foreach (bool highQuality in new[] { false, true })
            {
                AlbumDownloader.Core.Settings.Default.NhacCuaTuiQuality = highQuality;
                List<Song> songs = StandIns.Site("nhaccuatui.com").GetSongs(album);
                Assert.Equal(new[] { "Màu Nắng Tháng Ba", "Ngày Em Đến", "Hoa Sữa Cuối Mùa" }, songs.Select(s => s.SongTitle));
                Assert.Equal(new[] { "320kbps", "192kbps", "128kbps" }, songs.Select(s => s.BitRate));
                Assert.All(songs, s => Assert.Equal("Đoàn Thu Hà", s.SongSinger));
                Assert.All(songs, s => Assert.Equal(album.Name, s.AlbumName));
                Assert.Equal(Size(songs[0].SongUrl), songs[0].FileSize);
            }
            // The setting is set back to false after the loop.
            AlbumDownloader.Core.Settings.Default.NhacCuaTuiQuality = false;
        }

        [Fact]
        public void GetSongs_ChiaSeNhac_PicksTheQualityAndLossLessOnlyWhenLoggedIn()
        {
            Album album = Find("chiasenhac.com", "Tình Đầu Ngây Thơ");
            AlbumDownloader.Extension.Music.Settings music = AlbumDownloader.Extension.Music.Settings.Default;
            try
            {
                music.IsLossLess = false;
                music.ChiaSeNhacQuality = "128kbps";
                // GetSongsLeavingNoConnection also checks that reading the songs with these
                // settings leaves no connection open.
                List<Song> songs = GetSongsLeavingNoConnection("chiasenhac.com", album);
                Assert.Equal(new[] { "Ngày Đầu Gặp Gỡ", "Thư Tay" }, songs.Select(s => s.SongTitle));
                Assert.Equal(new[] { "128kbps", "128kbps" }, songs.Select(s => s.BitRate));
                Assert.All(songs, s => Assert.Equal("Hồ Ngọc Diệp", s.SongSinger));
                Assert.Equal(Size(songs[1].SongUrl), songs[1].FileSize);

                music.IsLossLess = true;
                music.ChiaSeNhacQuality = "lossless";
                music.UserName = "nguoinghe";
                music.Password = "saimatkhau";
                // With lossless requested and a wrong password, the site downloader returns no
                // songs at all.
                Assert.Empty(StandIns.Site("chiasenhac.com").GetSongs(album));

                music.Password = "baomat2014";
                songs = StandIns.Site("chiasenhac.com").GetSongs(album);
                // With the right password the same two songs come back at 320kbps.
                Assert.Equal(new[] { "320kbps", "320kbps" }, songs.Select(s => s.BitRate));
            }
            finally
            {
                // The quality settings are reset here; the user name and password keep the values
                // set above.
                music.IsLossLess = false;
                music.ChiaSeNhacQuality = "128kbps";
            }
        }

        [Fact]
        public void GetSongs_NhacSo_OfAnAlbumAndOfAPlaylist()
        {
            List<Song> songs = StandIns.Site("nhacso.net").GetSongs(Find("nhacso.net", "Tình Ca Mùa Thu"));
            Assert.Equal(new[] { "Thu Vàng", "Chiều Thu Họa Bóng Nàng" }, songs.Select(s => s.SongTitle));
            Assert.Equal(new[] { "320kbps", "192kbps" }, songs.Select(s => s.BitRate));
            Assert.Equal(Size(songs[1].SongUrl), songs[1].FileSize);

            // The playlist search fits on one page, which has no pager.
            songs = StandIns.Site("nhacso.net").GetSongs(Find("nhacso.net", "Tình Khúc Chọn Lọc"));
            Assert.Equal(new[] { "Thu Vàng", "Dòng Sông Quê" }, songs.Select(s => s.SongTitle));
            Assert.Equal(new[] { "Ngọc Lan Anh", "Vũ Thanh Vân" }, songs.Select(s => s.SongSinger));
            // Unlike the album, the playlist's songs have different singers and bit rates.
            Assert.Equal(new[] { "320kbps", "256kbps" }, songs.Select(s => s.BitRate));
        }

        [Fact]
        public void GetSongs_NhacVui_FromTheAlbumFeed()
        {
            // The song list comes from the album feed, and the check also requires that no
            // connection stays open afterwards.
            List<Song> songs = GetSongsLeavingNoConnection("nhac.vui.vn", Find("nhac.vui.vn", "Tình Ca Du Mục"));
            Assert.Equal(new[] { "Thảo Nguyên Xanh", "Gió Cao Nguyên" }, songs.Select(s => s.SongTitle));
            Assert.Equal(new[] { "320kbps", "192kbps" }, songs.Select(s => s.BitRate));
            Assert.All(songs, s => Assert.Equal("Trịnh Gia Bảo", s.SongSinger));
            Assert.Equal(Size(songs[0].SongUrl), songs[0].FileSize);
        }
    }
}
