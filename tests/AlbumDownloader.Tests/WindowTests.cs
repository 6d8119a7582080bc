/*
 * Drives the program's main window end to end through the shared Window helper. Each test fills
 * boxes, clicks toolbar buttons and menu items, answers message boxes, then reads the list views,
 * the window's private fields and the record of posts kept by StandIns.Server. The private helpers
 * build on each other: Search waits for the search button's caption to switch away and back, Check
 * and Select set row checkboxes and selection on the UI thread, and GetSongs uses both to load six
 * songs whose Downloader objects come from the window's mapItemToDownload table. All tests share
 * one window and one server, so albums, songs and settings left by one test can be seen by the
 * next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlbumDownloader.App.SingleInstancing;
using AlbumDownloader.App.UI;
using AlbumDownloader.Core;
using AlbumDownloader.Extension.Music.Impl;
using AlbumDownloader.Extension.Music.UI;
using AlbumDownloader.UI;
using Xunit;
using MusicSettings = AlbumDownloader.Extension.Music.Settings;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// The jobs of the program's window, run as a user runs them, against the stand-ins.
    /// </summary>
    public class WindowTests
    {
        // Song rows: 0 checkbox, 1 number, 2 title, 3 singer, 4 album, 5 URL, 6 bit rate, 7 size, 8 ID, 9 progress, 10 status.
        private readonly Window window = Window.Instance;

        /// <summary>
        /// Sets the box on the UI thread before clicking. Waiting first for the stop caption and
        /// then for the normal one makes the helper return only after a whole search has run, not
        /// before it has started.
        /// </summary>
        private void Search(string keyword)
        {
            this.window.Do(() => this.window.Field<ToolStripTextBox>("tbxSearch").Text = keyword);
            this.window.Click("btnSearch");
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnSearch").Text == "Dừng tìm kiếm", "the search to start");
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnSearch").Text == "Tìm kiếm", "the search to end");
        }

        /// <summary>
        /// Sets Checked on every row to the predicate's answer over its cell texts, so rows that
        /// fail are unchecked rather than left as they were.
        /// </summary>
        private void Check(string listView, Func<string[], bool> row)
        {
            this.window.Do(() =>
            {
                foreach (ListViewItem item in this.window.Field<ListView>(listView).Items)
                {
                    item.Checked = row(item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text).ToArray());
                }
            });
        }

        /// <summary>
        /// Lists the six songs of an nhaccuatui and an nhacso album found by "tình yêu".
        /// </summary>
        private List<string[]> GetSongs()
        {
            this.Search("tình yêu");
            // Of the search results, only the two albums with these titles end up checked.
            this.Check("lsvSearch", row => row[2] == "Tình Yêu Màu Nắng" || row[2] == "Tình Yêu Còn Mãi");
            this.window.Click("btnSearchGetLink");
            // The wait also needs waitControl1 hidden, so the list is not read while the loading
            // control still shows.
            this.window.WaitFor(() => this.window.Field<ListView>("lsvDownload").Items.Count == 6 && !this.window.Field<Control>("waitControl1").Visible, "the songs");
            // Rows can appear before the window maps each item to its Downloader. Waiting for
            // every mapping keeps Downloaders from returning nulls for songs that are listed.
            this.window.WaitFor(() => this.window.Field<ListView>("lsvDownload").Items.Cast<ListViewItem>().All(item => this.Downloader(item) != null), "the downloads");
            return this.window.Rows("lsvDownload");
        }

        /// <summary>
        /// The as cast gives null both for an item missing from the window's Hashtable and for a
        /// value of another type. Callers reach it on the UI thread, inside Do or a WaitFor
        /// condition.
        /// </summary>
        private Downloader Downloader(ListViewItem item)
        {
            return this.window.Field<Hashtable>("mapItemToDownload")[item] as Downloader;
        }

        /// <summary>
        /// Gives one entry per row in list order, so index i matches row i of Rows. An entry is
        /// null where a row has no download mapped.
        /// </summary>
        private List<Downloader> Downloaders()
        {
            return this.window.Do(() => this.window.Field<ListView>("lsvDownload").Items.Cast<ListViewItem>().Select(this.Downloader).ToList());
        }

        /// <summary>
        /// Like Check, but it sets Selected on lsvDownload, and every row the predicate rejects is
        /// deselected.
        /// </summary>
        private void Select(Func<ListViewItem, bool> row)
        {
            this.window.Do(() =>
            {
                foreach (ListViewItem item in this.window.Field<ListView>("lsvDownload").Items)
                {
                    item.Selected = row(item);
                }
            });
        }

        /// <summary>
        /// Column 10 is the status cell. There is no Do here, so callers run it inside a WaitFor
        /// condition, which is already on the UI thread. On an empty list All gives true.
        /// </summary>
        private bool AllRowsRead(string status)
        {
            return this.window.Field<ListView>("lsvDownload").Items.Cast<ListViewItem>().All(item => item.SubItems[10].Text == status);
        }

        [Fact]
        public void Search_ListsTheResultsOfEverySite_AndPostsTheKeyword()
        {
            this.Search("tình yêu");

            List<string[]> rows = this.window.Rows("lsvSearch");
            // Three albums a site, and two playlists more on nhacso and nhac.vui.vn.
            Assert.Equal(16, rows.Count);
            // Numbering runs from 1 to 16 across all sites in display order, so it does not
            // restart for each site.
            Assert.Equal(Enumerable.Range(1, 16).Select(n => n.ToString()), rows.Select(r => r[1]));
            Assert.Contains(rows, r => r[2] == "Tình Yêu Màu Nắng" && r[4] == "http://www.nhaccuatui.com");
            Assert.Contains(rows, r => r[4] == "http://hcm.nhac.vui.vn");
            // Posted entries carry the twelve-character prefix "PostSearch: ", which Substring(12)
            // removes before the form is parsed. The keyword must arrive as typed, and a mac field
            // must be present.
            Assert.Contains(StandIns.Server.Posted.Where(p => p.StartsWith("PostSearch: ")).Select(p => StandIn.StandInServer.ParseForm(p.Substring(12))),
                form => StandIn.StandInServer.Value(form, "keywords") == "tình yêu" && form.ContainsKey("mac"));

            // With an empty box the click brings up a message box instead of a search. Answer
            // closes the box and returns its text.
            this.window.Do(() => this.window.Field<ToolStripTextBox>("tbxSearch").Text = "");
            this.window.Click("btnSearch");
            Assert.Equal("Vui lòng nhập từ khóa cần tìm", this.window.Answer(DialogResult.OK));
        }

        [Fact]
        public void LatestAlbums_ListsTheNewAlbumsOfEverySite()
        {
            this.window.Click("btnLatestAlbum");
            // The same two-caption wait as Search: the stop caption first, then the normal one.
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnLatestAlbum").Text == "Dừng Lấy Album Mới", "the reading to start");
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnLatestAlbum").Text == "Album Mới", "the reading to end");

            List<string[]> rows = this.window.Rows("lsvSearch");
            // Checking rows 0 and 21 by title fixes the order in which the sites' lists are
            // joined.
            Assert.Equal(28, rows.Count);
            Assert.Equal("Mùa Hè Rực Rỡ", rows[0][2]);
            Assert.Equal("Mưa Trên Phố Huế", rows[21][2]);
        }

        [Fact]
        public void FilterBySite_ShowsOnlyThatSitesResults_Renumbered()
        {
            this.Search("tình yêu");

            // The filter works on results already held, so the 16 rows shrink to nhacso's five
            // without a new search.
            this.window.Click("btnFilterNhacSo");
            this.window.WaitFor(() => this.window.Field<ListView>("lsvSearch").Items.Count == 5, "the filter");
            List<string[]> rows = this.window.Rows("lsvSearch");
            // In search rows, column 3 holds the album URL.
            Assert.All(rows, r => Assert.StartsWith("http://nhacso.net/", r[3]));
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, rows.Select(r => r[1]));

            this.window.Click("btnFilterSearchAll");
            // Clearing the filter brings all 16 rows back and leaves the list unfiltered.
            this.window.WaitFor(() => this.window.Field<ListView>("lsvSearch").Items.Count == 16, "all results");
        }

        [Fact]
        public void AddCheckedResultsToTheAlbumList()
        {
            this.Search("tình yêu");
            // With nothing checked, the click shows a message box instead of the confirmation.
            this.window.Click("btnAddSearchToAlbum");
            Assert.Equal("Vui lòng chọn những album nào muốn thêm vào", this.window.Answer(DialogResult.OK));

            this.window.Do(() => this.window.Field<CheckBox>("chkSearchCheckAll").Checked = true);
            List<string[]> before = this.window.Rows("lsvAlbum");
            // Only results whose URL (column 3) is not already in the album list are counted.
            // Albums added by earlier tests are not added a second time.
            int added = this.window.Rows("lsvSearch").Count(r => !before.Any(b => b[3] == r[3]));
            this.window.Click("btnAddSearchToAlbum");
            // Yes answers the confirmation. The add then switches to the album tab, and the wait
            // uses that switch as the sign that it finished.
            this.window.Answer(DialogResult.Yes);
            this.window.WaitFor(() => this.window.Field<TabControl>("tabMain").SelectedTab == this.window.Field<TabPage>("tabAlbum"), "the album tab");

            List<string[]> rows = this.window.Rows("lsvAlbum");
            Assert.Equal(before.Count + added, rows.Count);
            // Numbering continues through the new rows, so the last row's number equals the row
            // count.
            Assert.Equal(rows.Count.ToString(), rows.Last()[1]);
            Assert.Contains(rows, r => r[2] == "Tình Yêu Còn Mãi" && r[4] == "http://nhacso.net");

            // The same results added again are already in the list.
            this.window.Do(() => this.window.Field<CheckBox>("chkSearchCheckAll").Checked = true);
            this.window.Click("btnAddSearchToAlbum");
            this.window.Answer(DialogResult.Yes);
            // The row count does not change on a second add, so the wait watches the check-all
            // box, which the finished add clears.
            this.window.WaitFor(() => !this.window.Field<CheckBox>("chkSearchCheckAll").Checked, "the second add");
            Assert.Equal(rows.Count, this.window.Rows("lsvAlbum").Count);

            // "Tìm Album" rebuilds the rows from the albums the window holds, added ones among them.
            this.window.Do(() => this.window.Field<ToolStripTextBox>("tbxAlbumSearch").Text = "tuổi học trò");
            // Setting the text alone filters the rows, without a click. The lower-case keyword
            // matches a mixed-case title.
            Assert.Contains(this.window.Rows("lsvAlbum"), r => r[2] == "Tình Yêu Tuổi Học Trò");
        }

        [Fact]
        public void AlbumList_AddByUrl_Edit_Filter_Delete()
        {
            // The URL comes from the nhac.vui.vn downloader's own search, run through
            // StandIns.Site on this test thread.
            string url = StandIns.Site("nhac.vui.vn").Search("Gió Mùa Về")[0].Url;
            this.window.Click("btnAddAlbum");
            NewAlbum dialog = this.window.OpenForm<NewAlbum>();
            this.window.Do(() =>
            {
                // The dialog's first TextBox and first Button, in control order, are used as the
                // URL box and the confirm button.
                dialog.Controls.OfType<TextBox>().First().Text = url;
                dialog.Controls.OfType<Button>().First().PerformClick();
            });
            this.window.WaitFor(() => this.window.Rows("lsvAlbum").Any(r => r[3] == url), "the new album");
            Assert.Equal("Gió Mùa Về", this.window.Rows("lsvAlbum").First(r => r[3] == url)[2]);

            this.window.Do(() =>
            {
                ListView albums = this.window.Field<ListView>("lsvAlbum");
                albums.Items.Cast<ListViewItem>().First(item => item.SubItems[3].Text == url).Selected = true;
                // Calls the private click handler by reflection with a null MouseEventArgs. The
                // handler copies the selected album into tbxAlbumName and tbxAlbumUrl, as the next
                // asserts check.
                typeof(Main).GetMethod("lsvAlbum_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.window.Main, new object[] { albums, null });
            });
            Assert.Equal("Gió Mùa Về", this.window.Do(() => this.window.Field<TextBox>("tbxAlbumName").Text));
            Assert.Equal(url, this.window.Do(() => this.window.Field<TextBox>("tbxAlbumUrl").Text));
            this.window.Do(() => this.window.Field<TextBox>("tbxAlbumName").Text = "Gió Mùa Về Sớm");
            this.window.Click("btnUpdateAlbum");
            Assert.Equal("Cập nhật thành công", this.window.Answer(DialogResult.OK));
            Assert.Equal("Gió Mùa Về Sớm", this.window.Rows("lsvAlbum").First(r => r[3] == url)[2]);

            this.window.Do(() => this.window.Field<ToolStripTextBox>("tbxAlbumSearch").Text = "gió mùa");
            // The filter leaves only the renamed album, so the search matches the new name.
            Assert.Equal(new[] { url + " Gió Mùa Về Sớm" }, this.window.Rows("lsvAlbum").Select(r => r[3] + " " + r[2]));

            this.Check("lsvAlbum", r => r[3] == url);
            this.window.Click("btnDeleteAlbum");
            this.window.Answer(DialogResult.Yes);
            this.window.WaitFor(() => this.window.Rows("lsvAlbum").All(r => r[3] != url), "the album to go");
            // btnSearchAlbum rebuilds the rows from the albums the window holds. This shows the
            // album is gone from that data and not only from the view.
            this.window.Click("btnSearchAlbum");
            Assert.DoesNotContain(this.window.Rows("lsvAlbum"), r => r[3] == url);
        }

        [Fact]
        public void GetSongs_ListsEachSongAndRegistersItsDownload()
        {
            // Unchecking every album first makes btnGetLink stop at its message box.
            this.window.Do(() => this.window.Field<CheckBox>("chkAlbumCheckAll").Checked = false);
            this.window.Click("btnGetLink");
            Assert.Equal("Vui lòng chọn Album cần lấy bài hát", this.window.Answer(DialogResult.OK));

            List<string[]> rows = this.GetSongs();
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, rows.Select(r => r[1]));
            Assert.Equal(new[] { "Màu Nắng Tháng Ba", "Ngày Em Đến", "Hoa Sữa Cuối Mùa", "Còn Mãi Bên Nhau", "Lời Yêu Thương", "Hẹn Em Kiếp Sau" }, rows.Select(r => r[2]));
            Assert.Equal(new[] { "320kbps", "192kbps", "128kbps", "256kbps", "128kbps", "320kbps" }, rows.Select(r => r[6]));
            // The size cell must equal ByteFormatter's text for the song's real length. WebClient
            // fetches it through the default proxy that StandIns points at its server.
            Assert.Equal(ByteFormatter.ToString(new WebClient().DownloadData(rows[0][5]).Length), rows[0][7]);
            // Skip(9) leaves the progress and status cells, which must hold 0% and the initial
            // status before any transfer starts.
            Assert.All(rows, r => Assert.Equal(new[] { "0%", "Chuẩn bị" }, r.Skip(9)));

            List<Downloader> downloads = this.Downloaders();
            for (int i = 0; i < rows.Count; i++)
            {
                Assert.Equal(rows[i][5], downloads[i].ResourceLocation.URL);
                // The expected local path is built from the album, title, singer and URL cells of
                // the same row.
                Assert.Equal(TextUtil.BuildLocalFolder(rows[i][4], rows[i][2], rows[i][3], rows[i][5]), downloads[i].LocalFile);
                Assert.Equal(DownloaderState.NeedToPrepare, downloads[i].State);
            }
        }

        [Fact]
        public void Download_RunsUntilEverySongIsWholeAndTagged()
        {
            List<string[]> rows = this.GetSongs();
            this.window.Click("btnDownload");
            // Waits both for every status cell to show the finished text and for btnDownload to be
            // enabled again.
            this.window.WaitFor(() => this.AllRowsRead("Tải xong") && this.window.Field<ToolStripButton>("btnDownload").Enabled, "every download");
            Assert.All(this.window.Rows("lsvDownload"), r => Assert.Equal("100%", r[9]));

            List<Downloader> downloads = this.Downloaders();
            for (int i = 0; i < rows.Count; i++)
            {
                int songLength = new WebClient().DownloadData(rows[i][5]).Length;
                // Tagging can end after the status changes, so ReadTag is retried until TagLib
                // opens the file and finds a title.
                this.window.WaitFor(() => this.ReadTag(downloads[i].LocalFile) != null, "the tag");
                using (TagLib.File file = TagLib.File.Create(downloads[i].LocalFile))
                {
                    // The span between InvariantStartPosition and InvariantEndPosition is the
                    // audio outside the tags, so equal lengths show the whole song was written and
                    // the tags did not cut into it.
                    Assert.Equal(songLength, file.InvariantEndPosition - file.InvariantStartPosition);
                    Assert.Equal(rows[i][2], file.Tag.Title);
                    Assert.Equal(rows[i][4], file.Tag.Album);
                    Assert.Equal(new[] { rows[i][3] }, file.Tag.Performers);
                }
            }
        }

        /// <summary>
        /// Any exception while the file opens, such as while it is still being written, counts as
        /// not tagged yet. A file with no title also gives null.
        /// </summary>
        private string ReadTag(string path)
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    return file.Tag.Title;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        [Fact]
        public void PauseAll_StopsTheTransfers_AndTaiAlbumResumesTheSelectedOnes()
        {
            this.GetSongs();
            List<Downloader> downloads = this.Downloaders();
            this.window.Click("btnDownload");
            // The list taken before the click holds the same Downloader objects the window uses,
            // so polling their State needs no UI thread.
            this.window.WaitFor(() => downloads.Any(d => d.State == DownloaderState.Working), "a transfer");
            this.window.Click("btnPause");
            this.window.WaitFor(() => this.window.Rows("lsvDownload").Any(r => r[10] == "Tạm dừng"), "a paused row");
            // Once a row shows the paused status, no download may still be working or preparing.
            Assert.DoesNotContain(downloads, d => d.State == DownloaderState.Working || d.State == DownloaderState.Preparing);
            Downloader paused = downloads.First(d => d.State == DownloaderState.Paused);
            // Two sizes read 500 ms apart must match, so nothing is written to the paused file
            // after the pause.
            Thread.Sleep(500);
            long onDisk = new FileInfo(paused.LocalFile).Length;
            Thread.Sleep(500);
            Assert.Equal(onDisk, new FileInfo(paused.LocalFile).Length);

            // Selecting every row and clicking btnDownload resumes the transfers, and the check is
            // that all rows finish.
            this.Select(item => true);
            this.window.Click("btnDownload");
            this.window.WaitFor(() => this.AllRowsRead("Tải xong"), "every download");
        }

        [Fact]
        public void SongList_DeleteFilterAndContextMenu()
        {
            List<string[]> rows = this.GetSongs();

            this.Check("lsvDownload", r => r[2] == "Ngày Em Đến");
            this.window.Click("btnDeleteSong");
            this.window.Answer(DialogResult.Yes);
            this.window.WaitFor(() => this.window.Rows("lsvDownload").Count == 5, "the song to go");

            // The singer filter lists three songs, and the deleted one is among them. The filter
            // works from songs the window holds, not from the rows left in the list.
            this.window.Do(() => this.window.Field<ToolStripTextBox>("tbxSongSearch").Text = "đoàn thu hà");
            Assert.Equal(new[] { "Màu Nắng Tháng Ba", "Ngày Em Đến", "Hoa Sữa Cuối Mùa" }, this.window.Rows("lsvDownload").Select(r => r[2]));

            // The listed songs keep their downloads, which the context menu acts on.
            rows = this.window.Rows("lsvDownload");
            List<Downloader> downloads = this.Downloaders();
            // Each shown row's URL must match its Downloader, with a null mapping compared as
            // null.
            Assert.Equal(rows.Select(r => r[5]), downloads.Select(d => d == null ? null : d.ResourceLocation.URL));
            this.Select(item => item.Index == 1);
            this.window.Click("startToolStripMenuItem");
            // Ended is also accepted, since a short song can finish before its state is polled.
            this.window.WaitFor(() => downloads[1].State == DownloaderState.Working || downloads[1].State == DownloaderState.Ended, "the start");
            this.window.Click("pauseToolStripMenuItem");
            this.window.WaitFor(() => downloads[1].State == DownloaderState.Paused || downloads[1].State == DownloaderState.Ended, "the pause");

            this.window.Click("copyURLToClipboardToolStripMenuItem");
            // WaitFor runs the condition through Do on the window's STA thread, which Clipboard
            // requires.
            this.window.WaitFor(() => Clipboard.GetText() == rows[1][5], "the clipboard");

            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("STANDIN_CALLS_LOG", log);
            // Puts the stubs bin folder first on PATH, using ':' as the separator. The explorer
            // started by the menu item then resolves to the stub, which is expected to log its
            // call to STANDIN_CALLS_LOG as tab-separated fields.
            Environment.SetEnvironmentVariable("PATH", StandIns.StubsFolder("bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            this.window.Click("showInExplorerToolStripMenuItem");
            this.window.WaitFor(() => File.ReadAllText(log).Length > 0, "explorer");
            // Mono splits the unquoted argument at its spaces and drops its backslashes.
            Assert.StartsWith("explorer\t/select," + AlbumDownloader.Core.Settings.Default.DownloadFolder.TrimEnd('\\'), File.ReadAllText(log));
            // After the filter, row 1 is "Ngày Em Đến", and the test expects its file name to end
            // in Den.mp3.
            Assert.EndsWith("Den.mp3", File.ReadAllText(log).Trim());

            this.window.Click("removeToolStripMenuItem");
            this.window.Answer(DialogResult.Yes);
            // Removing row 1 of the three leaves two rows.
            this.window.WaitFor(() => this.window.Rows("lsvDownload").Count == 2, "the row to go");
            Assert.DoesNotContain(downloads[1], DownloadManager.Instance.Downloads);
            Assert.DoesNotContain(this.window.Rows("lsvDownload"), r => r[2] == rows[1][2]);
        }

        [Fact]
        public void SendToIdm_RunsIdmOncePerCheckedSong_ThenStartsItsQueue()
        {
            // With IDMPath set to a path the test never creates, the send must stop at the message
            // box.
            MusicSettings.Default.IDMPath = "/khong/co/IDMan.exe";
            this.GetSongs();
            this.window.Click("btnSendIDM");
            Assert.Equal("Bạn chưa cài đặt IDM hoặc đường dẫn chưa đúng", this.window.Answer(DialogResult.OK));

            string idm = Path.Combine(StandIns.StubsFolder("bin"), "IDMan.exe");
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("STANDIN_CALLS_LOG", log);
            MusicSettings.Default.IDMPath = idm;
            // Only the songs of this album (column 4) are checked. They are kept in list order so
            // that song i matches log line i.
            this.Check("lsvDownload", r => r[4] == "Tình Yêu Còn Mãi");
            List<string[]> songs = this.window.Rows("lsvDownload").Where(r => r[4] == "Tình Yêu Còn Mãi").ToList();
            this.window.Click("btnSendIDM");
            // Four lines are expected: one for each song of that album, then one that starts the
            // queue.
            this.window.WaitFor(() => File.ReadAllLines(log).Length == 4, "four calls");

            string folder = AlbumDownloader.Core.Settings.Default.DownloadFolder;
            string[] calls = File.ReadAllLines(log);
            for (int i = 0; i < songs.Count; i++)
            {
                string path = TextUtil.BuildLocalFolder(songs[i][4], songs[i][2], songs[i][3], songs[i][5]);
                // Each line holds the name, the program path, then IDM's switches. /p gets the
                // download folder without its last character, and /f gets the rest of the built
                // path after the folder.
                Assert.Equal(string.Join("\t", "IDMan", idm, "/a", "/n", "/q", "/d", songs[i][5], "/p", folder.Substring(0, folder.Length - 1), "/f", path.Substring(folder.Length)), calls[i]);
            }
            Assert.Equal("IDMan\t/s", calls[3]);
            // The wait ends when the button's caption returns to "Gửi IDM", marking the end of the
            // send.
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnSendIDM").Text == "Gửi IDM", "the button");
        }

        [Fact]
        public void Listen_PlaysTheSelectedSong_AndStops()
        {
            List<string[]> rows = this.GetSongs();
            // Two selected rows make btnListening answer with a message box instead of playing.
            this.Select(item => item.Index < 2);
            this.window.Click("btnListening");
            Assert.Equal("Vui lòng chỉ chọn một bài hát để nghe.", this.window.Answer(DialogResult.OK));
            // A second click with the same two rows selected, after which the test waits for the
            // caption to read "Nghe" before selecting one row.
            this.window.Click("btnListening");

            this.Select(item => item.Index == 2);
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnListening").Text == "Nghe", "the button");
            this.window.Click("btnListening");
            // playbackState is a private field read by reflection, and its ToString is compared so
            // the test needs no access to its type.
            this.window.WaitFor(() => this.window.Field<object>("playbackState").ToString() == "Playing", "the song to play");
            Assert.Equal("Bạn đang nghe bài hát: " + rows[2][2], this.window.Do(() => this.window.Field<ToolStripStatusLabel>("lblStatus").Text));

            this.window.Click("btnListening");
            this.window.WaitFor(() => this.window.Field<object>("playbackState").ToString() == "Stopped", "the song to stop");
            Assert.Equal("Nghe", this.window.Do(() => this.window.Field<ToolStripButton>("btnListening").Text));

            // Over a slow line the song keeps buffering: it is neither taken as ended nor skipped.
            this.window.Do(() => this.window.Field<ListView>("lsvDownload").Items[2].SubItems[5].Text = Serve(StandIn.Mp3.Frames(128), 418, 100));
            this.window.Click("btnListening");
            // A non-null waveOut shows that the player has opened its output.
            this.window.WaitFor(() => this.window.Field<object>("waveOut") != null, "the song to buffer");
            Thread.Sleep(1000);
            // After one second the state must still be Buffering, and the status label still names
            // the song.
            Assert.Equal("Buffering", this.window.Field<object>("playbackState").ToString());
            Assert.Equal("Bạn đang nghe bài hát: " + rows[2][2], this.window.Do(() => this.window.Field<ToolStripStatusLabel>("lblStatus").Text));
            this.window.Click("btnListening");
            this.window.WaitFor(() => this.window.Field<object>("playbackState").ToString() == "Stopped", "the song to stop");

            // An answer that holds no MP3 frame ends the stream; nothing plays until "Dừng".
            this.window.Do(() => this.window.Field<ListView>("lsvDownload").Items[2].SubItems[5].Text = Serve(Encoding.UTF8.GetBytes("<html><body>Không tìm thấy</body></html>"), 1024, 0));
            this.window.Click("btnListening");
            // fullyDownloaded turns true once the stream has ended.
            this.window.WaitFor(() => this.window.Field<bool>("fullyDownloaded"), "the end of the stream");
            this.window.Click("btnListening");
            this.window.WaitFor(() => this.window.Field<object>("playbackState").ToString() == "Stopped", "the song to stop");
        }

        /// <summary>
        /// Answers one request from this machine with the body, a chunk every delay ms as over a
        /// slow line, and returns its URL.
        /// </summary>
        private static string Serve(byte[] body, int chunk, int delay)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the URL.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        // Stops listening once a client is accepted, so only the first request is
                        // answered.
                        listener.Stop();
                        NetworkStream stream = client.GetStream();
                        StreamReader request = new StreamReader(stream);
                        // Reads request lines until the blank line that ends the headers. A null
                        // at end of stream also ends the loop.
                        while (!string.IsNullOrEmpty(request.ReadLine()))
                        {
                        }
                        // Content-Length equals the body size, and Connection: close is sent, so
                        // the client knows where the body ends.
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        // For example, a 1000-byte body with chunk 418 is written as 418, 418 and
                        // 164 bytes.
                        for (int sent = 0; sent < body.Length; sent += chunk)
                        {
                            stream.Write(body, sent, Math.Min(chunk, body.Length - sent));
                            // The delay also follows the last chunk, just before the connection
                            // closes.
                            Thread.Sleep(delay);
                        }
                    }
                }
                catch (IOException)
                {
                    // the player stopped listening
                }
            }) { IsBackground = true }.Start();
            // Returns while the thread waits for a client. The listener has already started, so
            // the URL works at once.
            return "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/song.mp3";
        }

        [Fact]
        public void LoginLogoutAndRegister_ThroughTheAlbumService()
        {
            this.window.Click("btnRegister");
            frmRegister register = this.window.OpenForm<frmRegister>();
            // Fill posts the form without waiting, so Answer can then close the message box that
            // the form's button opens.
            this.Fill(register, "nguoimoi@example.com", "matkhaumoi");
            Assert.Equal("Đăng ký thành công", this.window.Answer(DialogResult.OK));
            this.window.Do(() => register.Close());

            this.window.Click("btnLogin");
            frmLogin login = this.window.OpenForm<frmLogin>();
            // A wrong password gives a message box and leaves the login form open, so Fill is used
            // on it again.
            this.Fill(login, "nguoimoi@example.com", "sai");
            Assert.Equal("Email hoặc mật khẩu không đúng", this.window.Answer(DialogResult.OK));
            this.Fill(login, "nguoimoi@example.com", "matkhaumoi");
            // A successful login turns btnLogin's caption into the logout text and hides
            // btnRegister.
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnLogin").Text == "Đăng xuất", "the login");
            Assert.False(this.window.Do(() => this.window.Field<ToolStripButton>("btnRegister").Visible));
            Assert.Equal("nguoimoi@example.com", MusicSettings.Default.Email);

            this.window.Click("btnLogin");
            this.window.WaitFor(() => this.window.Field<ToolStripButton>("btnLogin").Text == "Đăng nhập", "the logout");
            // Logging out leaves the saved Email as an empty string.
            Assert.Equal("", MusicSettings.Default.Email);
        }

        /// <summary>
        /// BeginInvoke is used rather than Invoke because the button can open a modal message box,
        /// which would block Invoke until it is answered. The first two TextBoxes in control order
        /// are taken as email and password.
        /// </summary>
        private void Fill(Form form, string email, string password)
        {
            this.window.Main.BeginInvoke((MethodInvoker)(() =>
            {
                TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = email;
                boxes[1].Text = password;
                form.Controls.OfType<Button>().First().PerformClick();
            }));
        }

        [Fact]
        public void Options_SavesTheSettingsTheNextJobUses()
        {
            string folder = AlbumDownloader.Core.Settings.Default.DownloadFolder;
            try
            {
                this.window.Click("btnOption");
                OptionsForm options = this.window.OpenForm<OptionsForm>();
                this.window.Do(() =>
                {
                    // Fields are taken by control order in the form's first container: index 1 is
                    // the folder box and index 3 the split-folder check box.
                    Control[] fields = options.Controls[0].Controls.Cast<Control>().ToArray();
                    fields[1].Text = Path.Combine(folder, "Khac");
                    ((CheckBox)fields[3]).Checked = false;
                    fields.OfType<Button>().First().PerformClick();
                });
                // Saving appends a backslash to the folder.
                Assert.Equal(Path.Combine(folder, "Khac") + "\\", AlbumDownloader.Core.Settings.Default.DownloadFolder);
                Assert.False(MusicSettings.Default.IsSplitFolder);
                // With split folders off, the path is the folder plus a file name built from the
                // title, not from the URL's file name.
                Assert.Equal(Path.Combine(folder, "Khac") + "\\Dem dong.mp3", TextUtil.BuildLocalFolder("Tình ca", "Đêm đông", "", "http://nhacso.net/dem-dong.mp3"));
            }
            finally
            {
                // Restores the folder and the split setting so later tests build the same paths as
                // before.
                AlbumDownloader.Core.Settings.Default.DownloadFolder = folder;
                MusicSettings.Default.IsSplitFolder = true;
            }
        }

        [Fact]
        public void SupportedSites_ListsTheFourSites()
        {
            this.window.Click("toolStripDropDownButton1");
            SupportedMusicSitesForm form = this.window.OpenForm<SupportedMusicSitesForm>();
            // The order of the four sites is part of the check.
            Assert.Equal(new[] { "nhaccuatui.com", "nhacso.net", "chiasenhac.com", "nhac.vui.vn" },
                this.window.Do(() => ((ListView)form.Controls[0]).Items.Cast<ListViewItem>().Select(item => item.Text).ToArray()));
            this.window.Do(() => form.Close());
        }

        [Fact]
        public void SecondStart_IsHandedToTheFirstWindow_AndExits()
        {
            List<string[]> messages = new List<string[]>();
            // The tracker is created and disposed on the UI thread through Do.
            SingleInstanceTracker tracker = this.window.Do(() => new SingleInstanceTracker("AlbumDownloader"));
            try
            {
                // The test's tracker must be the first instance under this name, so the started
                // process finds it and becomes the second instance.
                Assert.True(tracker.IsFirstInstance);
                this.window.Do(() => tracker.Listen(new Recorder(this.window.Main, messages)));
                // Starts the program's exe under mono with the arguments /sw album. Standard error
                // is read to the end before the wait, so the child cannot stall on a full pipe.
                Process second = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlbumDownloader.exe") + "\" /sw album") { UseShellExecute = false, RedirectStandardError = true });
                string errors = second.StandardError.ReadToEnd();
                Assert.True(second.WaitForExit(60000));
                // Exit code 0 is required, and the captured errors serve as the failure message.
                Assert.True(second.ExitCode == 0, errors);
                this.window.WaitFor(() => messages.Count > 0, "the message");
                // Last is used because earlier messages may also have been recorded.
                Assert.Equal(new[] { "/sw", "album" }, messages.Last());
                Assert.True(this.window.Do(() => this.window.Main.Visible));
            }
            finally
            {
                // Disposing frees the name even when an assert fails.
                this.window.Do(() => tracker.Dispose());
            }
        }

        /// <summary>
        /// Hands the messages on to the window, as Program's tracker does, and keeps them.
        /// </summary>
        private class Recorder : ISingleInstanceEnforcer
        {
            private readonly Main main;
            private readonly List<string[]> messages;

            public Recorder(Main main, List<string[]> messages)
            {
                this.main = main;
                this.messages = messages;
            }

            public void OnMessageReceived(MessageEventArgs e)
            {
                // Hands the message to the window first and then records it, so a message is
                // recorded only after the window has handled it.
                this.main.OnMessageReceived(e);
                this.messages.Add((string[])e.Message);
            }

            public void OnNewInstanceCreated(EventArgs e)
            {
                // Only passed on to the window; nothing is recorded for new instances.
                this.main.OnNewInstanceCreated(e);
            }
        }
    }
}
