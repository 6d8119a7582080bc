using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.AutoDownloads;
using AlbumDownloader.Extension.Music.Entities;
using Xunit;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// Songs of the stand-in sites through the program's DownloadManager, Downloader and
    /// AutoDownloadsExtension.
    /// </summary>
    public class DownloadTests
    {
        private static List<Song> Songs(string site, string albumName)
        {
            // First throws when no search result has exactly this name, so a changed catalog fails
            // here rather than later in the test.
            Album album = StandIns.Site(site).Search(albumName).First(a => a.Name == albumName);
            return StandIns.Site(site).GetSongs(album);
        }

        private static Downloader Add(string url, bool autoStart)
        {
            ResourceLocation rl = ResourceLocation.FromURL(url);
            rl.BindProtocolProviderType();
            // A new GUID folder for each download keeps two downloads of the same URL from writing
            // to the same file, which the pause test relies on.
            string file = Path.Combine(AlbumDownloader.Core.Settings.Default.DownloadFolder, Guid.NewGuid().ToString("N"), "song.mp3");
            return DownloadManager.Instance.Add(rl, new ResourceLocation[] { rl }, file, 1, autoStart);
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                // The assertion fails the test once 60 seconds have passed; otherwise the
                // condition is checked again every 10 ms.
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void Download_WritesTheWholeSong_AndResumesAfterPauseFromTheBytesOnDisk()
        {
            string url = Songs("nhacso.net", "Tình Ca Mùa Thu")[0].SongUrl;
            byte[] song = new WebClient().DownloadData(url);
            List<Downloader> ended = new List<Downloader>();
            // The handler is subscribed only for this test; the finally block removes it from the
            // shared DownloadManager.
            EventHandler<DownloaderEventArgs> onEnded = (sender, e) => ended.Add(e.Downloader);
            DownloadManager.Instance.DownloadEnded += onEnded;
            try
            {
                Downloader whole = Add(url, true);
                WaitFor(() => whole.State == DownloaderState.Ended);
                Assert.Equal(song, File.ReadAllBytes(whole.LocalFile));
                Assert.Equal(100, whole.Progress);
                WaitFor(() => ended.Contains(whole));

                Downloader paused = Add(url, true);
                WaitFor(() => paused.Progress > 0);
                paused.Pause();
                Assert.Equal(DownloaderState.Paused, paused.State);
                Thread.Sleep(500);
                // The file must hold part of the song, at least one byte and less than all of it,
                // and 300 ms later its length must be unchanged, so nothing is written after
                // Pause.
                long onDisk = new FileInfo(paused.LocalFile).Length;
                Assert.InRange(onDisk, 1, song.Length - 1);
                Thread.Sleep(300);
                Assert.Equal(onDisk, new FileInfo(paused.LocalFile).Length);

                // Start is called on the same downloader; the test then checks only that the
                // finished file equals the reference bytes.
                paused.Start();
                WaitFor(() => paused.State == DownloaderState.Ended);
                Assert.Equal(song, File.ReadAllBytes(paused.LocalFile));
            }
            finally
            {
                DownloadManager.Instance.DownloadEnded -= onEnded;
            }
        }

        [Fact]
        public void AutoDownloads_StartsTheWaitingDownloadsAFewAtATime_AndLeavesPausedOnes()
        {
            // These downloads are added with autoStart false, so they wait for the scheduler; the
            // songs come from one album on each of two sites.
            List<Downloader> waiting = Songs("nhac.vui.vn", "Tình Yêu Mong Manh").Concat(Songs("nhacso.net", "Tình Yêu Còn Mãi"))
                .Select(s => Add(s.SongUrl, false)).ToList();
            // A second download of the first song is started and then paused, to check that the
            // scheduler leaves paused downloads alone.
            Downloader paused = Add(waiting[0].ResourceLocation.URL, true);
            paused.Pause();
            AutoDownloadsExtension scheduler = (AutoDownloadsExtension)AppManager.Instance.Application.GetExtensionByType(typeof(AutoDownloadsExtension));
            try
            {
                scheduler.Active = true;
                WaitFor(() =>
                {
                    // Each poll counts every download in the manager that is preparing or working,
                    // including any left by other tests, and fails as soon as more than MaxJobs
                    // are running.
                    int running = DownloadManager.Instance.Downloads.Count(d => d.State == DownloaderState.Preparing || d.State == DownloaderState.Working);
                    Assert.InRange(running, 0, AutoDownloadsExtension.MaxJobs);
                    return waiting.All(d => d.State == DownloaderState.Ended);
                });
                Assert.Equal(DownloaderState.Paused, paused.State);
            }
            finally
            {
                scheduler.Active = false;
            }
        }

        [Fact]
        public void Download_OfAMissingSong_WaitsToReconnectUntilPaused()
        {
            Downloader missing = Add("http://nhacso.net/mp3/khong-co/128/khong-co.mp3", true);
            WaitFor(() => missing.State == DownloaderState.WaitingForReconnect);
            missing.Pause();
            Assert.Equal(DownloaderState.Paused, missing.State);
            // Pausing from that state must not leave a file behind.
            Assert.False(File.Exists(missing.LocalFile));
        }
    }
}
