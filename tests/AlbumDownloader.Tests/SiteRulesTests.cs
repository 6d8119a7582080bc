/*
 * Checks two rules that need no network. One is which site downloader
 * MusicDownloadExtension.GetHandlerByURL picks for a URL. The other is the local path that
 * TextUtil.BuildLocalFolder builds from the album and song names under the folder settings.
 */
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Music.Impl;
using Xunit;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// Rules that need no site: which downloader takes a URL, and where a song is saved.
    /// </summary>
    public class SiteRulesTests
    {
        [Fact]
        public void GetHandlerByURL_PicksTheSiteOfTheAlbum()
        {
            MusicDownloadExtension extension = new MusicDownloadExtension();

            Assert.Equal(typeof(NhacCuaTuiDownloader), extension.GetHandlerByURL("http://www.nhaccuatui.com/playlist/tinh-ca.html").Type);
            // The mixed-case host shows that host matching ignores case; the host of the last URL
            // is unknown and gives null.
            Assert.Equal(typeof(NhacSoDownloader), extension.GetHandlerByURL("http://NhacSo.net/nghe-album/tinh-ca.html").Type);
            Assert.Equal(typeof(ChiaSeNhacDownloader), extension.GetHandlerByURL("http://chiasenhac.com/nghe-album/tinh-ca.html").Type);
            Assert.Equal(typeof(NhacVuiDownloader), extension.GetHandlerByURL("http://hcm.nhac.vui.vn/tinh-ca-album-a12p1.html").Type);
            Assert.Null(extension.GetHandlerByURL("http://mp3.example.com/album/tinh-ca.html"));
        }

        [Fact]
        public void BuildLocalFolder_FollowsTheFolderSettings()
        {
            string folder = AlbumDownloader.Core.Settings.Default.DownloadFolder;
            try
            {
                AlbumDownloader.Core.Settings.Default.DownloadFolder = @"D:\Music";
                Settings.Default.IsSplitFolder = true;
                Settings.Default.IsVietFolder = false;
                // With split folders on and Vietnamese folders off, the album becomes a subfolder
                // and both names lose their diacritics and the characters ':' and '?'; neither the
                // singer nor the URL appears in the path.
                Assert.Equal(@"D:\Music\Tinh ca mua dong\Dem dong.mp3", TextUtil.BuildLocalFolder("Tình ca: mùa đông", "Đêm đông?", "Hà Anh", "http://nhacso.net/nghe/dem-dong.mp3"));

                Settings.Default.IsVietFolder = true;
                // With Vietnamese folders on, the diacritics stay and only the '/' is dropped from
                // the album name.
                Assert.Equal(@"D:\Music\Tình ca mùa đông\Đêm đông.mp3", TextUtil.BuildLocalFolder("Tình ca/ mùa đông", "Đêm đông", "Hà Anh", "http://nhacso.net/nghe/dem-dong.mp3"));

                Settings.Default.IsSplitFolder = false;
                // Without split folders the song goes directly into the download folder.
                Assert.Equal(@"D:\Music\Đêm đông.mp3", TextUtil.BuildLocalFolder("Tình ca", "Đêm đông", "Hà Anh", "http://nhacso.net/nghe/dem-dong.mp3"));
            }
            finally
            {
                // The download folder gets its saved value back, and the two flags are set to
                // split on and Vietnamese off.
                AlbumDownloader.Core.Settings.Default.DownloadFolder = folder;
                Settings.Default.IsSplitFolder = true;
                Settings.Default.IsVietFolder = false;
            }
        }
    }
}
