/*
 * Runs the main window. Albums found by search or by each handler's latest-album list go into
 * lsvSearch. Albums chosen from there, or added by hand, go into lsvAlbum. Checked albums are read
 * into songs, which fill lsvDownload and are registered with DownloadManager. Each song row is
 * paired with its Downloader in two Hashtables by matching the row's URL column, and tmrRefresh
 * polls UpdateList to show progress. Network work runs on the single musicReaderThread slot and
 * posts each result back through BeginInvoke, so ListView changes stay on the UI thread. Any
 * button that needs musicExtension or scheduler relies on Main_Load having run InitApp first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;

using AlbumDownloader.App.SingleInstancing;
using AlbumDownloader.App.UI;
using AlbumDownloader.Code;
using AlbumDownloader.Core;
using AlbumDownloader.Core.UI;
using AlbumDownloader.Extension.Music;
using AlbumDownloader.Extension.Music.Entities;
using AlbumDownloader.Extension.Music.Impl;
using AlbumDownloader.Extension.Music.UI;
using AlbumDownloader.Extension.AutoDownloads;
using AlbumDownloader.UI;
using AlbumDownloader.Properties;

using System.Net;
using NAudio.Wave;

namespace AlbumDownloader
{
    public partial class Main : Form, ISingleInstanceEnforcer
    {
        /// <summary>
        /// InitApp joins this with the product name and version to build the window title.
        /// </summary>
        private const string EMAIL = "contact@mail.example";

        /// <summary>
        /// The song-reading worker sets this for each album, using the handler that GetHandlerByURL
        /// matches to the album URL; its Type is created right after.
        /// </summary>
        private MusicDownloadHandler musicHandler;
        /// <summary>
        /// Set in InitApp. Its Handlers list drives search and latest-album fetches, and
        /// GetHandlerByURL picks the reader for each album, so these features need Load to have
        /// happened.
        /// </summary>
        private MusicDownloadExtension musicExtension;
        /// <summary>
        /// One slot shared by song reading, search, latest albums and sending. ReleaseMusicThread
        /// aborts whichever job is in it, and starting a new job overwrites the reference.
        /// </summary>
        private Thread musicReaderThread;

        /// <summary>
        /// listAlbums backs AlbumSearch, listSongs backs SongSearch, and lstSearchAlbums backs
        /// FilterAlbums. lstSearchAlbums is appended from worker threads, listSongs on the UI thread.
        /// </summary>
        private List<Album> listAlbums = new List<Album>();
        private List<Song> listSongs = new List<Song>();
        private List<Album> lstSearchAlbums = new List<Album>();
        /// <summary>
        /// Maps a row to its Downloader for selection actions, UpdateList and SelectedDownloaders.
        /// UpdateStatusText fills it together with mapDownloadToItem, and Instance_DownloadRemoved
        /// nulls the entry instead of removing the key, so lookups through "as" then give null.
        /// </summary>
        private Hashtable mapItemToDownload = new Hashtable();
        /// <summary>
        /// Maps the other way, so DownloadManager event handlers can find the row of a download.
        /// </summary>
        private Hashtable mapDownloadToItem = new Hashtable();

        /// <summary>
        /// GetSongFromAlbums turns this off while songs are fetched, and StartSelections turns it
        /// back on when downloads begin.
        /// </summary>
        private AutoDownloadsExtension scheduler;

        #region OON Variables

        #region Declaration
        /// <summary>
        /// The streaming thread creates this from the first frame's format, and timerMain_Tick
        /// reads it. PlayMusic nulls it before each new stream, so the timer waits for the new one
        /// instead of replaying old data.
        /// </summary>
        private BufferedWaveProvider bufferedWaveProvider;
        /// <summary>
        /// Written on the UI thread and polled by the streaming loop, which exits once it reads
        /// Stopped. Volatile keeps each read current across the two threads.
        /// </summary>
        private volatile StreamingPlaybackState playbackState;
        /// <summary>
        /// Set by the streaming thread when the stream ends. timerMain_Tick uses it to tell a
        /// finished track from an empty buffer, and StopPlayback uses it to skip aborting a request
        /// that is already done.
        /// </summary>
        private volatile bool fullyDownloaded;
        /// <summary>
        /// Kept so StopPlayback can abort a stream still downloading. The abort makes the pending
        /// frame read throw WebException, which breaks the streaming loop.
        /// </summary>
        private HttpWebRequest webRequest;
        /// <summary>
        /// Created lazily in timerMain_Tick once buffered audio exists; StopPlayback stops it,
        /// disposes it and sets it back to null.
        /// </summary>
        private IWavePlayer waveOut;
        private VolumeWaveProvider16 volumeProvider;
        /// <summary>
        /// Row index in lsvDownload of the track now playing; PlayNext advances it.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// PlayMusic moves Stopped to Buffering and Paused to Buffering, timerMain_Tick moves
        /// between Buffering and Playing, PauseMusic moves Playing or Buffering to Paused, and
        /// StopPlayback moves any state to Stopped.
        /// </summary>
        private enum StreamingPlaybackState
        {
            Stopped,
            Playing,
            Buffering,
            Paused
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// The controls must exist before InitDownloader sets the image list and pairs rows.
        /// Extension lookups wait for InitApp on Load.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            this.InitBrowser();
            this.InitDownloader();
        }

        /// <summary>
        /// Drops the taskbar button as well as hiding the window.
        /// </summary>
        public void HideForm()
        {
            this.ShowInTaskbar = false;
            this.Visible = false;
        }
        #endregion
        #region Method

        public void InitBrowser()
        {
            EmbbedWebControl emw = new EmbbedWebControl();
            emw.InitWebBrowser(this);
        }

        /// <summary>
        /// Main_Load calls this. It fetches both extensions before any toolbar handler can use
        /// them, and turns off tmrRefresh, which the designer leaves enabled at 1.5 s, until
        /// btnDownload_Click turns it on.
        /// </summary>
        public void InitApp()
        {
            musicExtension = (MusicDownloadExtension)AppManager.Instance.Application.GetExtensionByType(typeof(MusicDownloadExtension));
            scheduler = (AutoDownloadsExtension)AppManager.Instance.Application.GetExtensionByType(typeof(AutoDownloadsExtension));

            // UpdateUI raises this form's own SelectionChange, so this handler runs after every
            // context-menu refresh.
            this.SelectionChange += new EventHandler(Main_SelectionChange);

            tmrRefresh.Enabled = false;

            // Also sets btnLogin.Text to one of the two values btnLogin_Click compares against.
            ShowHideLoginRegisterButton();

            tbxSearch.Focus();

            this.Text = EMAIL + " - " + "Album Downloader" + " - " + "Phiên bản" + " " + Application.ProductVersion;
        }

        /// <summary>
        /// Remove needs at least one selected row and copy needs exactly one. With two rows
        /// selected, remove is enabled and copy is disabled.
        /// </summary>
        private void Main_SelectionChange(object sender, EventArgs e)
        {
            int count = this.SelectedCount;
            bool selectionMade = count > 0;
            bool singleSelection = count == 1;

            removeToolStripMenuItem.Enabled = selectionMade;

            copyURLToClipboardToolStripMenuItem.Enabled = singleSelection;
        }
        #endregion
        #region Event

        #region Init App
        /// <summary>
        /// Subscribes to DownloadManager's add, remove and end events, then pairs each download
        /// that already exists with a row. Pairing works only by URL, so a download whose row is
        /// not there yet stays unpaired until SongSearch runs this loop again.
        /// </summary>
        private void InitDownloader()
        {
            DownloadManager.Instance.DownloadAdded += Instance_DownloadAdded;
            DownloadManager.Instance.DownloadRemoved += Instance_DownloadRemoved;
            DownloadManager.Instance.DownloadEnded += Instance_DownloadEnded;
            for (int i = 0; i < DownloadManager.Instance.Downloads.Count; ++i)
                AddDownload(DownloadManager.Instance.Downloads[i]);

            // Song rows take their small icons from the shared file-type image list.
            lsvDownload.SmallImageList = FileTypeImageList.GetSharedInstance();
        }
        #endregion

        #region Form Control Events
        private void Main_Load(object sender, EventArgs e)
        {
            InitApp();
        }

        /// <summary>
        /// Minimizing sends the app to the tray: the icon is shown, a balloon tip shows for 500 ms
        /// and the window is hidden. Returning to Normal hides the icon again. Maximized leaves the
        /// icon as it is.
        /// </summary>
        private void Main_Resize(object sender, EventArgs e)
        {
            this.notifyIcon.BalloonTipTitle = "Album Downloader";
            this.notifyIcon.BalloonTipText = "Album Downloader đang ẩn dưới khai hệ thống.";
            if (FormWindowState.Minimized == this.WindowState)
            {
                notifyIcon.Visible = true;
                notifyIcon.ShowBalloonTip(500);
                this.Hide();
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                notifyIcon.Visible = false;
            }

        }

        /// <summary>
        /// The window comes back maximized, matching the designer's starting state.
        /// </summary>
        private void notifyIcon_Click(object sender, EventArgs e)
        {
            Show();
            this.WindowState = FormWindowState.Maximized;
            this.Activate();
        }

        private void btnGo_Click(object sender, EventArgs e)
        {
        }

        private void btnAddAlbum_Click(object sender, EventArgs e)
        {
            ShowNewAlbumDialog(null, true);
        }

        /// <summary>
        /// A modal dialog is disposed by the using block after it closes. A modeless one stays
        /// open, gets its own taskbar button and is kept above other windows. Both callers here
        /// pass modal = true.
        /// </summary>
        private void ShowNewAlbumDialog(string url, bool modal)
        {
            if (modal)
            {
                using (NewAlbum albumDialog = new NewAlbum())
                {
                    albumDialog.ShowDialog();
                }
            }
            else
            {
                NewAlbum albumDialog = new NewAlbum();
                albumDialog.ShowInTaskbar = true;
                albumDialog.MinimizeBox = true;
                albumDialog.Show();
                albumDialog.Focus();
                // TopMost is set after Show, so the dialog is brought in front once it exists.
                albumDialog.TopMost = true;
            }
        }

        private void supportMenuItem_Click(object sender, EventArgs e)
        {
            using (SupportedMusicSitesForm form = new SupportedMusicSitesForm())
            {
                form.ShowDialog();
            }
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // Starting a folder path through the shell opens it in Explorer.
            System.Diagnostics.Process.Start(AlbumDownloader.Core.Settings.Default.DownloadFolder);
        }

        public void OnMessageReceived(MessageEventArgs e)
        {
            string[] arr = (string[])e.Message;
            if (arr.Length == 2 && arr[0] == "/sw")
            {
                this.BeginInvoke((MethodInvoker)(() => { }));
            }
        }

        public void OnNewInstanceCreated(EventArgs e)
        {
            this.Focus();
        }

        private void btnOption_Click(object sender, EventArgs e)
        {
            OptionsForm frm = new OptionsForm();
            frm.ShowDialog();
        }
        #endregion

        #region Album Events

        private void btnGetLink_Click(object sender, EventArgs e)
        {
            GetSongFromAlbums(this.lsvAlbum);
        }

        /// <summary>
        /// Works for lsvSearch and lsvAlbum because both keep the album name in column 2 and the
        /// URL in column 3. It stops any running job, clears the song list, records the checked
        /// albums and starts a worker. For each album, the worker reads the songs off the UI
        /// thread, then posts one delegate that adds the rows, registers downloads and switches to
        /// the song tab.
        /// </summary>
        private void GetSongFromAlbums(ListView lsv)
        {
            ReleaseMusicThread();
            if (lsv.CheckedItems.Count > 0)
            {
                // Kept off while the song list is rebuilt; StartSelections turns it back on.
                scheduler.Active = false;
                this.lsvDownload.Items.Clear();
                // The old list is replaced rather than appended to, so SongSearch only filters
                // songs from this fetch.
                this.listSongs = new List<Song>();
                // Turned back on by each album's UI delegate, so it is usable again once the first
                // album's songs are shown.
                this.btnGetLink.Enabled = false;

                this.waitControl1.Text = "Đang lấy bài hát...";

                List<Album> lList = new List<Album>();

                foreach (ListViewItem item in lsv.CheckedItems)
                {
                    // AddAlbum ignores empty and already-listed URLs, so reading songs from search
                    // results also saves those albums to the album list once.
                    this.AddAlbum(item.SubItems[2].Text, item.SubItems[3].Text);

                    // The worker gets plain Album copies, so it never reads ListViewItems from its
                    // own thread.
                    lList.Add(
                        new Album()
                        {
                            Name = item.SubItems[2].Text,
                            Url = item.SubItems[3].Text,
                            Songs = new List<Song>()
                        });
                }

                this.musicReaderThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(
                        (state) =>
                        {
                            List<Album> albums = ((object[])state)[0] as List<Album>;

                            // Shared across albums. It is only incremented inside the UI
                            // delegates, which run in the order they were posted, so numbering
                            // runs on: if the first album has 3 songs, the second starts at 4.
                            int counter = 1;
                            foreach (var album in albums)
                            {
                                this.musicHandler = this.musicExtension.GetHandlerByURL(album.Url);
                                // A new downloader instance is made per album from the handler's
                                // Type, which needs a public parameterless constructor.
                                BaseMusicDownloader downloader = (BaseMusicDownloader)Activator.CreateInstance(this.musicHandler.Type);

                                // The network fetch runs here on the worker; only the results
                                // cross to the UI thread.
                                List<Song> songs = downloader.GetSongs(album);

                                // Queued and not waited for; the worker goes straight on to the
                                // next album while this runs later.
                                this.BeginInvoke((MethodInvoker)delegate
                                {
                                    // Added on the UI thread, where SongSearch reads the list.
                                    listSongs.AddRange(songs);
                                    this.waitControl1.Text = "Đang tìm bài hát trong album: " + album.Name;
                                    this.waitControl1.Visible = true;
                                    foreach (var song in songs)
                                    {
                                        // Column layout that later code indexes by number: 2
                                        // title, 3 singer, 4 album, 5 URL, 8 ID, 9 progress, 10
                                        // state. The empty first cell sits under the checkbox
                                        // column.
                                        ListViewItem row = new ListViewItem();
                                        row.SubItems.Add(counter.ToString());
                                        row.SubItems.Add(song.SongTitle);
                                        row.SubItems.Add(song.SongSinger);
                                        row.SubItems.Add(song.AlbumName);
                                        row.SubItems.Add(song.SongUrl);
                                        row.SubItems.Add(song.BitRate);
                                        row.SubItems.Add(song.FileSize);
                                        // Empty ID cell, then the starting progress and the
                                        // preparing label, which UpdateList overwrites at indexes
                                        // 9 and 10.
                                        row.SubItems.Add("");
                                        row.SubItems.Add("0%");
                                        row.SubItems.Add("Chuẩn bị");
                                        this.lsvDownload.Items.Add(row);

                                        // Each song becomes a download with its own URL as the
                                        // only location. btnSendIDM_Click rebuilds the same local
                                        // path from the row's album, title, singer and URL
                                        // columns. The row is added before the download is
                                        // registered, so the URL pairing done for DownloadAdded
                                        // can find it.
                                        ResourceLocation rl = ResourceLocation.FromURL(song.SongUrl);
                                        rl.BindProtocolProviderType();
                                        string localFile = TextUtil.BuildLocalFolder(album.Name, song.SongTitle, song.SongSinger, song.SongUrl);
                                        DownloadManager.Instance.Add(rl, new ResourceLocation[] { rl }, localFile, 1, false);
                                        ++counter;
                                    }

                                    if (this.lsvDownload.Items.Count > 0)
                                    {
                                        // Scrolls to the newest row.
                                        this.lsvDownload.Items[this.lsvDownload.Items.Count - 1].EnsureVisible();
                                    }
                                    this.btnGetLink.Enabled = true;
                                    this.tabMain.SelectedTab = this.tabAlbumDownload;

                                    ShowHideDownloadButtons(true, "Download");
                                });
                            }

                            // Posted after every album delegate, so it runs last and hides the
                            // wait text once all albums are shown.
                            this.BeginInvoke((MethodInvoker)(() =>
                            {
                                this.waitControl1.Visible = false;
                            }));
                        }))
                {
                    // A background thread does not keep the process alive after the form closes.
                    Name = "read_songs_thread",
                    IsBackground = true
                };
                this.waitControl1.Visible = true;
                this.musicReaderThread.Start(new object[] { lList });

            }
            else
            {
                MessageBox.Show("Vui lòng chọn Album cần lấy bài hát", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion
        #region Search Events

        /// <summary>
        /// Skips an empty URL and any URL already in lsvAlbum. The number column is one past the
        /// current row count: with 3 rows, the new one shows 4.
        /// </summary>
        public void AddAlbum(string title, string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (!IsAlbumExists(url))
                {
                    int id = this.lsvAlbum.Items.Count;
                    id++;

                    Album album = new Album();
                    album.Name = title;
                    album.Url = url;
                    this.listAlbums.Add(album);

                    ListViewItem item = new ListViewItem(new string[] {
                        "",
                        id.ToString(),
                        album.Name,
                        album.Url,
                        album.Source
                    });

                    this.lsvAlbum.Items.Add(item);
                    this.tabMain.SelectTab(this.tabAlbum);
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against column 3, so URLs differing only in case or a
        /// trailing slash count as different albums.
        /// </summary>
        private bool IsAlbumExists(string url)
        {
            bool flag = false;

            foreach (ListViewItem item in lsvAlbum.Items)
            {
                if (url == item.SubItems[3].Text)
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// Does nothing unless CheckServer passes. It first posts the MAC address, then the album
        /// fields as name=value pairs joined by '&amp;'.
        /// </summary>
        private void PostAlbum(Album album)
        {
            if (ConnectServer.CheckServer())
            {
                ConnectServer.PostData(DataConfiguration.PostMacAddress, "mac=" + ConnectServer.GetMACAddress());
                string url = DataConfiguration.PostAlbumUrl;
                string data = "";

                data += "title=" + album.Name + "&";
                data += "description=" + string.Empty + "&";
                data += "cover=" + album.Cover + "&";
                data += "url=" + album.Url + "&";
                data += "singer=\"\"";

                ConnectServer.PostData(url, data);
            }
        }

        /// <summary>
        /// The keyword is URL-encoded so spaces or '&amp;' in it cannot break the form fields; the
        /// MAC address rides along in the same post.
        /// </summary>
        private void PostSearch(string keyword)
        {
            if (ConnectServer.CheckServer())
            {
                string url = DataConfiguration.PostSearch;
                string data = "";

                data += "keywords=" + System.Web.HttpUtility.UrlEncode(keyword) + "&";
                data += "mac=" + AlbumDownloader.Code.ConnectServer.GetMACAddress();
                AlbumDownloader.Code.ConnectServer.PostData(url, data);
            }
        }

        private void btnSearchGetLink_Click(object sender, EventArgs e)
        {
            GetSongFromAlbums(this.lsvSearch);
        }

        /// <summary>
        /// The button's text is its state. "Tìm kiếm" starts a search and switches the text so the
        /// next click stops it; any other text aborts the worker and restores the controls. An
        /// empty box only shows a message.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Clearing the check-all box also unchecks the old rows through its CheckedChanged
            // handler, before they are cleared.
            chkSearchCheckAll.Checked = false;
            // Reset so the filter buttons only see albums from this run.
            this.lstSearchAlbums = new List<Album>();
            if (!string.IsNullOrEmpty(this.tbxSearch.Text))
            {
                if (this.btnSearch.Text == "Tìm kiếm")
                {
                    this.btnSearch.Text = "Dừng tìm kiếm";
                    // Disables every search control except this button, which must stay usable for
                    // stopping.
                    ShowHideSearchButton("search", false);
                    this.waitControl1.Text = "Đang lấy thông tin album...";
                    this.lsvSearch.Items.Clear();

                    this.musicReaderThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(
                        (state) =>
                        {
                            object[] arr = (object[])state;

                            List<MusicDownloadHandler> handlers = arr[0] as List<MusicDownloadHandler>;
                            string keyword = (string)arr[1];

                            // Sent from the worker, so a slow server does not stall the window.
                            PostSearch(keyword);
                            int counter = 1;
                            foreach (var handler in handlers)
                            {
                                // Posted before the search, so the status names the site being
                                // searched while it runs.
                                this.BeginInvoke((MethodInvoker)delegate
                                {
                                    this.waitControl1.Text = "Đang tìm album: " + handler.Name;
                                });
                                BaseMusicDownloader downloader = (BaseMusicDownloader)Activator.CreateInstance(handler.Type);
                                // This local variable hides the listAlbums field; it holds one
                                // handler's results only.
                                List<Album> listAlbums = downloader.Search(keyword);

                                lstSearchAlbums.AddRange(listAlbums);

                                // The counter carries across handlers: if the first returns 5
                                // albums, the second handler's rows start at 6.
                                this.BeginInvoke((MethodInvoker)delegate
                                {
                                    foreach (var item in listAlbums)
                                    {
                                        ListViewItem row = new ListViewItem();
                                        row.SubItems.Add(counter.ToString());
                                        row.SubItems.Add(item.Name);
                                        row.SubItems.Add(item.Url);
                                        row.SubItems.Add(item.Source);
                                        this.lsvSearch.Items.Add(row);
                                        ++counter;
                                    }

                                    if (this.lsvSearch.Items.Count > 0)
                                    {
                                        this.lsvSearch.Items[this.lsvSearch.Items.Count - 1].EnsureVisible();
                                    }
                                });
                            }

                            // Posted after every handler's rows, so controls come back only when
                            // all handlers are done.
                            this.BeginInvoke((MethodInvoker)delegate
                            {
                                this.waitControl1.Visible = false;
                                ShowHideSearchButton("search", true);
                                this.btnSearch.Text = "Tìm kiếm";
                            });
                        }))
                    {
                        IsBackground = true
                    };
                    this.waitControl1.Visible = true;
                    // The handler list and a snapshot of the keyword are passed in, so typing
                    // during the search does not change what is searched.
                    this.musicReaderThread.Start(new object[] { this.musicExtension.Handlers, this.tbxSearch.Text });

                }
                else
                {
                    // Stops the running job. The finishing delegate of an aborted worker is never
                    // posted, so the controls are restored here.
                    ReleaseMusicThread();
                    ShowHideSearchButton("search", true);
                    this.btnSearch.Text = "Tìm kiếm";
                }
            }
            else
            {
                MessageBox.Show("Vui lòng nhập từ khóa cần tìm", "Album Downloader");
            }
        }

        /// <summary>
        /// Same start/stop toggle as btnSearch_Click, keyed on this button's text, but it asks each
        /// handler for its latest albums and sends no search post.
        /// </summary>
        private void btnLatestAlbum_Click(object sender, EventArgs e)
        {
            chkSearchCheckAll.Checked = false;
            this.lstSearchAlbums = new List<Album>();
            if (btnLatestAlbum.Text == "Album Mới")
            {
                this.btnLatestAlbum.Text = "Dừng Lấy Album Mới";
                ShowHideSearchButton("newalbum", false);
                this.waitControl1.Text = "Đang lấy thông tin album...";
                this.lsvSearch.Items.Clear();

                this.musicReaderThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(
                        (state) =>
                        {
                            List<MusicDownloadHandler> handlers = ((object[])state)[0] as List<MusicDownloadHandler>;

                            int counter = 1;
                            foreach (var handler in handlers)
                            {
                                BaseMusicDownloader downloader = (BaseMusicDownloader)Activator.CreateInstance(handler.Type);
                                // Fetched on the worker; the status text naming this handler is
                                // posted only with its results.
                                List<Album> listAlbums = downloader.LatestAlbums();

                                lstSearchAlbums.AddRange(listAlbums);

                                this.BeginInvoke((MethodInvoker)delegate
                                {
                                    this.waitControl1.Text = "Đang tìm album: " + handler.Name;
                                    foreach (var item in listAlbums)
                                    {
                                        ListViewItem row = new ListViewItem();
                                        row.SubItems.Add(counter.ToString());
                                        row.SubItems.Add(item.Name);
                                        row.SubItems.Add(item.Url);
                                        row.SubItems.Add(item.Source);
                                        this.lsvSearch.Items.Add(row);
                                        ++counter;
                                    }

                                    if (this.lsvSearch.Items.Count > 0)
                                    {
                                        this.lsvSearch.Items[this.lsvSearch.Items.Count - 1].EnsureVisible();
                                    }
                                });
                            }

                            this.BeginInvoke((MethodInvoker)delegate
                            {
                                this.waitControl1.Visible = false; ShowHideSearchButton("newalbum", true);
                                this.btnLatestAlbum.Text = "Album Mới";

                            });
                        }))
                {
                    Name = "latest_album_thread",
                    IsBackground = true
                };
                this.waitControl1.Visible = true;
                this.musicReaderThread.Start(new object[] { this.musicExtension.Handlers });

            }
            else
            {
                // Aborting skips the worker's finishing delegate, so text and buttons are reset
                // here.
                ReleaseMusicThread();
                ShowHideSearchButton("newalbum", true);
                this.btnLatestAlbum.Text = "Album Mới";
            }
        }

        /// <summary>
        /// Aborts only a thread that is still alive; Thread.Abort raises ThreadAbortException
        /// inside it. The wait text is hidden either way. Button labels are left for the caller to
        /// reset.
        /// </summary>
        private void ReleaseMusicThread()
        {
            if (this.musicReaderThread != null && this.musicReaderThread.IsAlive)
            {
                this.musicReaderThread.Abort();
                this.musicReaderThread = null;
            }
            this.waitControl1.Visible = false;
        }
        #endregion

        #region Search Events
        /// <summary>
        /// Every search row is set to the box's state, including rows hidden by nothing but
        /// scrolling.
        /// </summary>
        private void chkSearchCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.lsvSearch.Items)
            {
                item.Checked = chkSearchCheckAll.Checked;
            }
        }

        /// <summary>
        /// Copies checked search results into the album list after a Yes/No prompt, numbering new
        /// rows on from the current count.
        /// </summary>
        private void btnAddSearchToAlbum_Click(object sender, EventArgs e)
        {
            ListView.CheckedListViewItemCollection listItems = this.lsvSearch.CheckedItems;
            if (listItems.Count > 0)
            {
                DialogResult confirm = MessageBox.Show("Bạn có muốn thêm những album này vào danh sách album không?", "Thông Báo", MessageBoxButtons.YesNo);
                if (confirm == DialogResult.Yes)
                {
                    // Starts one past the current count and is only advanced for albums actually
                    // added: with 2 rows and 3 new, non-duplicate albums, they get 3, 4 and 5.
                    int id = this.lsvAlbum.Items.Count;
                    id++;
                    foreach (ListViewItem item in listItems)
                    {
                        // As in AddAlbum, a URL already in the album list is skipped.
                        if (IsAlbumExists(item.SubItems[3].Text))
                            continue;
                        Album album = new Album();
                        album.Name = item.SubItems[2].Text;
                        album.Url = item.SubItems[3].Text;
                        this.listAlbums.Add(album);

                        this.lsvAlbum.Items.Add(new ListViewItem(new string[] { 
                            "", 
                            id.ToString(),
                            album.Name,
                            album.Url,
                            album.Source
                        }));

                        id++;
                    }
                    // Switches to the album tab and clears the check-all box, which also unchecks
                    // the search rows.
                    this.tabMain.SelectedTab = this.tabAlbum;
                    chkSearchCheckAll.Checked = false;
                }
            }
            else
            {
                MessageBox.Show("Vui lòng chọn những album nào muốn thêm vào", "Thông báo");
            }
        }

        private void tbxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box works like clicking the search button, including stopping a
            // running search.
            if (e.KeyCode == Keys.Return)
            {
                btnSearch_Click(sender, e);
            }
        }

        /// <summary>
        /// Switches the shared search controls together. "search" also switches the latest-album
        /// button and "newalbum" switches the search button, so whichever job is running keeps its
        /// own button as a stop button while the other cannot start.
        /// </summary>
        private void ShowHideSearchButton(string type, bool isShow)
        {
            if (isShow == true)
            {
                this.tbxSearch.Enabled = true;

                this.btnFilterSearch.Enabled = true;
                this.btnSearchGetLink.Enabled = true;
                this.btnAddSearchToAlbum.Enabled = true;

                if (type == "search")
                {
                    btnLatestAlbum.Enabled = true;
                }
                else if (type == "newalbum")
                {
                    btnSearch.Enabled = true;
                }
            }
            else
            {
                this.tbxSearch.Enabled = false;

                this.btnFilterSearch.Enabled = false;
                this.btnSearchGetLink.Enabled = false;
                this.btnAddSearchToAlbum.Enabled = false;

                if (type == "search")
                {
                    btnLatestAlbum.Enabled = false;
                }
                else if (type == "newalbum")
                {
                    btnSearch.Enabled = false;
                }
            }
        }

        private void btnFilterSearchAll_Click(object sender, EventArgs e)
        {
            // No host matches the empty string in FilterAlbums, so the default branch shows every
            // result.
            this.FilterAlbums("");
        }

        private void btnFilterNhacCuaTui_Click(object sender, EventArgs e)
        {
            this.FilterAlbums("nhaccuatui.com");
        }

        private void btnFilterZing_Click(object sender, EventArgs e)
        {
            this.FilterAlbums("mp3.zing.vn");
        }

        private void btnFilterNhacSo_Click(object sender, EventArgs e)
        {
            this.FilterAlbums("nhacso.net");
        }

        private void btnFilterChiaSeNhac_Click(object sender, EventArgs e)
        {
            this.FilterAlbums("chiasenhac.com");
        }

        private void btnFilterNhacVui_Click(object sender, EventArgs e)
        {
            this.FilterAlbums("nhac.vui.vn");
        }

        /// <summary>
        /// Rebuilds lsvSearch from lstSearchAlbums, keeping only albums whose URL contains the
        /// given host, and numbers the rows again from 1. Example: of 5 results, 2 whose URLs
        /// contain the host become rows 1 and 2.
        /// </summary>
        private void FilterAlbums(string type)
        {
            this.lsvSearch.Items.Clear();
            // The "search" mode also switches btnLatestAlbum, and the call at the end of this
            // method switches it back.
            this.ShowHideSearchButton("search", false);

            List<Album> listFilters = new List<Album>();
            switch (type)
            {
                case "nhaccuatui.com":
                    // Ordinal, case-sensitive substring match anywhere in the URL.
                    listFilters = (from l in this.lstSearchAlbums where l.Url.Contains("nhaccuatui.com") select l).ToList();
                    break;
                case "mp3.zing.vn":
                    listFilters = (from l in this.lstSearchAlbums where l.Url.Contains("mp3.zing.vn") select l).ToList();
                    break;
                case "chiasenhac.com":
                    listFilters = (from l in this.lstSearchAlbums where l.Url.Contains("chiasenhac.com") select l).ToList();
                    break;
                case "nhac.vui.vn":
                    listFilters = (from l in this.lstSearchAlbums where l.Url.Contains("nhac.vui.vn") select l).ToList();
                    break;
                case "nhacso.net":
                    listFilters = (from l in this.lstSearchAlbums where l.Url.Contains("nhacso.net") select l).ToList();
                    break;
                default:
                    // The full list itself is used, not a copy.
                    listFilters = this.lstSearchAlbums;
                    break;
            }

            int counter = 1;
            foreach (var item in listFilters)
            {
                ListViewItem row = new ListViewItem(new string[] { "", counter.ToString(), item.Name, item.Url, item.Source });
                this.lsvSearch.Items.Add(row);
                ++counter;
            }
            ShowHideSearchButton("search", true);
        }

        #endregion

        #region Download Events
        /// <summary>
        /// Pairing by URL is all that happens when a download appears.
        /// </summary>
        private void AddDownload(Downloader d)
        {
            UpdateStatusText(d);
        }

        /// <summary>
        /// Pairs the download with the first row whose URL column equals its URL. If two rows share
        /// a URL, only the first is paired and the second has no Downloader.
        /// </summary>
        private void UpdateStatusText(Downloader d)
        {
            foreach (ListViewItem item in this.lsvDownload.Items)
            {
                if (item.SubItems[5].Text == d.ResourceLocation.URL)
                {
                    mapDownloadToItem[d] = item;
                    mapItemToDownload[item] = d;
                    break;
                }
            }
        }

        private void Instance_DownloadAdded(object sender, DownloaderEventArgs e)
        {
            // BeginInvoke needs the window handle. Before the handle exists, this runs directly on
            // the calling thread.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke((MethodInvoker)delegate
                {
                    AddDownload(e.Downloader);
                });
            }
            else
            {
                AddDownload(e.Downloader);
            }
        }

        /// <summary>
        /// Marshalled to the UI thread. The pair is nulled and the row removed only when the
        /// download had a row.
        /// </summary>
        private void Instance_DownloadRemoved(object sender, DownloaderEventArgs e)
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                ListViewItem item = mapDownloadToItem[e.Downloader] as ListViewItem;
                if (item != null)
                {
                    mapDownloadToItem[e.Downloader] = null;
                    mapItemToDownload[item] = null;
                    item.Remove();
                }
            });
        }

        /// <summary>
        /// Runs on whichever thread raises the event. It tags the finished file from the paired
        /// row's title, singer and album; an unpaired download gives null, and Mp3Tag then does
        /// nothing.
        /// </summary>
        private void Instance_DownloadEnded(object sender, DownloaderEventArgs e)
        {
            var item = mapDownloadToItem[e.Downloader] as ListViewItem;
            Mp3Tag(item, e.Downloader.LocalFile);
        }

        private void UpdateDownloadStatus()
        {
            try
            {
                this.lsvDownload.BeginUpdate();

                if (this.lsvDownload.SelectedItems.Count == 1)
                {
                    ListViewItem item = this.lsvDownload.SelectedItems[0];
                    Downloader d = mapItemToDownload[item] as Downloader;
                }
            }
            finally
            {
                this.lsvDownload.EndUpdate();
            }
        }

        private delegate void ActionDownloader(Downloader d, ListViewItem item);

        /// <summary>
        /// Applies an action to each selected row and its Downloader. It walks the selection from
        /// last to first, so removing a row by index inside the action does not shift rows not yet
        /// visited. The selection handler is detached during the loop and called once at the end.
        /// </summary>
        private void DownloadsAction(ActionDownloader action)
        {
            if (this.lsvDownload.SelectedItems.Count > 0)
            {
                try
                {
                    this.lsvDownload.BeginUpdate();
                    this.lsvDownload.ItemSelectionChanged -= this.lsvDownload_ItemSelectionChanged;
                    for (int i = this.lsvDownload.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        ListViewItem item = this.lsvDownload.SelectedItems[i];
                        action((Downloader)mapItemToDownload[item], item);
                    }
                    this.lsvDownload.ItemSelectionChanged += this.lsvDownload_ItemSelectionChanged;
                    this.lsvDownload_ItemSelectionChanged(null, null);
                }
                finally
                {
                    this.lsvDownload.EndUpdate();
                }
            }
        }

        private void lsvDownload_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateDownloadStatus();
        }

        /// <summary>
        /// Polled by tmrRefresh. A row's Tag holds the state seen on its last update; an empty Tag
        /// counts as Working. A row is refreshed when its state changed or is still Working or
        /// WaitingForReconnect. When every row's state before this pass was Ended, the timer stops
        /// and the download buttons are re-enabled.
        /// </summary>
        public void UpdateList()
        {
            bool isCompleted = true;
            for (int i = 0; i < this.lsvDownload.Items.Count; i++)
            {
                ListViewItem item = this.lsvDownload.Items[i];
                if (item == null)
                {
                    // Ends the whole pass, including the completion check, at the first missing
                    // row.
                    return;
                }

                Downloader d = mapItemToDownload[item] as Downloader;
                if (d == null)
                {
                    // A row with no paired download also ends the pass early.
                    return;
                }

                DownloaderState state = item.Tag == null ? DownloaderState.Working : (DownloaderState)item.Tag;
                if (state != d.State || state == DownloaderState.Working || state == DownloaderState.WaitingForReconnect) // The later to update speed and state continuesly
                {
                    // Two decimals at most: 42.3456 shows as "42.35%" and 100 as "100%".
                    item.SubItems[9].Text = String.Format("{0:0.##}%", d.Progress);

                    // Only four states get a label in column 10; any other state keeps its
                    // previous text.
                    if (d.State == DownloaderState.Preparing)
                    {
                        item.SubItems[10].Text = "Chuẩn bị";
                    }
                    else if (d.State == DownloaderState.Working)
                    {
                        item.SubItems[10].Text = "Đang tải";
                    }
                    else if (d.State == DownloaderState.Ended)
                    {
                        item.SubItems[10].Text = "Tải xong";
                    }
                    else if (d.State == DownloaderState.Paused)
                    {
                        item.SubItems[10].Text = "Tạm dừng";
                    }
                    item.Tag = d.State;
                }

                // Uses the state from before this pass. A download that ends during tick N still
                // had Working recorded, so the list counts as complete on tick N+1, about 1.5 s
                // later.
                if (state != DownloaderState.Ended)
                {
                    isCompleted = false;
                }
            }

            if (isCompleted)
            {
                tmrRefresh.Enabled = false;
                ShowHideDownloadButtons(true, "Download");
            }
        }

        private void tmrRefresh_Tick(object sender, EventArgs e)
        {
            UpdateList();
        }
        #endregion

        #region Download Music Buttons Events

        /// <summary>
        /// Starts the selected rows, not the checked ones. Every download button except pause stays
        /// disabled until UpdateList finds all rows ended.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            this.tmrRefresh.Enabled = true;
            this.StartSelections();
            ShowHideDownloadButtons(false, "Download");
        }

        /// <summary>
        /// Hands the checked songs to the external program at the IDMPath setting, one process per
        /// song, then makes one last call with " /s ". The button toggles between send and stop
        /// through ShowHideDownloadButtons.
        /// </summary>
        private void btnSendIDM_Click(object sender, EventArgs e)
        {
            string idmPath = AlbumDownloader.Extension.Music.Settings.Default.IDMPath;
            if (!File.Exists(idmPath))
            {
                MessageBox.Show("Bạn chưa cài đặt IDM hoặc đường dẫn chưa đúng", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (lsvDownload.CheckedItems.Count > 0)
            {
                if (this.btnSendIDM.Text == "Gửi IDM")
                {
                    this.waitControl1.Text = "Đang gửi bài hát qua IDM...";

                    this.musicReaderThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(
                        (state) =>
                        {
                            object[] arr = (object[])state;

                            // This is the live CheckedItems collection, read when the UI delegate
                            // runs, not a copy.
                            ListView.CheckedListViewItemCollection listItems = arr[0] as ListView.CheckedListViewItemCollection;

                            // The worker only posts the whole loop back to the UI thread, so every
                            // launch and WaitForExit runs there, one song at a time.
                            this.BeginInvoke((MethodInvoker)delegate
                            {
                                string downloadFolder = AlbumDownloader.Core.Settings.Default.DownloadFolder;
                                string songPath = string.Empty;
                                foreach (ListViewItem item in listItems)
                                {
                                    this.waitControl1.Text = "Đang gửi bài hát: " + item.SubItems[4].Text;

                                    // Rebuilds the same local path GetSongFromAlbums gave
                                    // DownloadManager, from columns 4, 2, 3 and 5.
                                    songPath = TextUtil.BuildLocalFolder(item.SubItems[4].Text, item.SubItems[2].Text, item.SubItems[3].Text, item.SubItems[5].Text);

                                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                                    process.StartInfo.FileName = idmPath;
                                    // Assumes downloadFolder ends with one separator and that
                                    // songPath starts with it. For folder "D:\Music\" and path
                                    // "D:\Music\A\b.mp3", /p gets "D:\Music" and /f gets
                                    // "A\b.mp3". The URL and file name go through
                                    // SanitizeArgument.
                                    process.StartInfo.Arguments = "\"" + idmPath + "\""
                                                + " /a /n /q /d \"" + SanitizeArgument(item.SubItems[5].Text) + "\""
                                                + " /p \"" + downloadFolder.Substring(0, downloadFolder.Length - 1) + "\""
                                                + " /f \"" + SanitizeArgument(songPath.Substring(downloadFolder.Length)) + "\"";
                                    process.Start();
                                    process.WaitForExit();
                                    process.Dispose();
                                }

                                System.Diagnostics.Process.Start(idmPath, " /s ");

                                this.waitControl1.Visible = false;
                                this.ShowHideDownloadButtons(true, "Send IDM");
                            });
                        }))
                    {
                        Name = "Send_thread",
                        IsBackground = true
                    };
                    this.waitControl1.Visible = true;
                    this.musicReaderThread.Start(new object[] { lsvDownload.CheckedItems });
                    // Flips the label to its stop text while leaving the send button enabled.
                    ShowHideDownloadButtons(false, "Send IDM");
                }
                else
                {
                    ReleaseMusicThread();
                    ShowHideDownloadButtons(true, "Send IDM");
                }
            }
            else
            {
                MessageBox.Show("Vui lòng chọn bài hát cần gửi qua IDM");
            }
        }

        /// <summary>
        /// Each value is wrapped in double quotes. A quote inside it would end the argument early,
        /// and a trailing backslash would escape the closing quote under Windows command-line
        /// parsing, so quotes become %22 and trailing backslashes are dropped.
        /// </summary>
        private static string SanitizeArgument(string value)
        {
            return value.Replace("\"", "%22").TrimEnd('\\');
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // In "Pause" mode false enables every button except pause, so the user can start
            // again.
            ShowHideDownloadButtons(false, "Pause");
            this.PauseAll();
        }

        /// <summary>
        /// Removes only the checked ListView rows. Their downloads, listSongs entries and Hashtable
        /// pairs are left as they were.
        /// </summary>
        private void btnDeleteSong_Click(object sender, EventArgs e)
        {
            if (lsvDownload.CheckedItems.Count > 0)
            {
                DialogResult confirm = MessageBox.Show("Bạn có muốn xóa những bài hát được chọn hay không?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (confirm == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lsvDownload.CheckedItems)
                    {
                        lsvDownload.Items.Remove(item);
                    }
                }
            }
            else
            {
                MessageBox.Show("Vui lòng chọn bài hát cần xóa.");
            }
        }
        #endregion

        #region Download Song Events

        /// <summary>
        /// Toggles on the button's label: the first click filters and puts the download buttons in
        /// search mode, the next restores them.
        /// </summary>
        private void btnSongSearch_Click(object sender, EventArgs e)
        {
            if (btnSongSearch.Text == "Tìm kiếm")
            {
                SongSearch(tbxSongSearch.Text);
                ShowHideDownloadButtons(false, "Search");
            }
            else
            {
                ShowHideDownloadButtons(true, "Search");
            }
        }

        private void tbxSongSearch_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke; clearing the box leaves the current rows unchanged.
            SongSearch(tbxSongSearch.Text);
        }

        /// <summary>
        /// Rewrites the finished file's tag from the row: title from column 2, album from column 4,
        /// and the singer in column 3 as both genre and performer. Any failure, such as a locked or
        /// non-audio file, is swallowed.
        /// </summary>
        private void Mp3Tag(ListViewItem item, string filePath)
        {
            try
            {
                if (item != null)
                {
                    using (var file = TagLib.File.Create(filePath))
                    {
                        // Cleared first, so fields this method does not set are not kept from the
                        // source file.
                        file.Tag.Clear();
                        file.Tag.Title = item.SubItems[2].Text;
                        file.Tag.Album = item.SubItems[4].Text;
                        file.Tag.AlbumArtists = new string[0];
                        file.Tag.Genres = new string[] { item.SubItems[3].Text };
                        file.Tag.Comment = string.Empty;
                        file.Tag.Performers = new string[] { item.SubItems[3].Text };
                        file.Save();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds lsvDownload from listSongs, keeping songs whose title, URL, album or singer
        /// contains the keyword in any case. "abc" matches a title "ABCD". Rows are numbered again
        /// from 1 and carry no Tag, so UpdateList treats them as Working until their state is read.
        /// </summary>
        private void SongSearch(string keyword)
        {
            if (!string.IsNullOrEmpty(keyword))
            {
                lsvDownload.Items.Clear();
                int counter = 1;
                foreach (var song in this.listSongs)
                {
                    if (song.SongTitle.ToLower().Contains(keyword.ToLower()) || song.SongUrl.ToLower().Contains(keyword.ToLower())
                        || song.AlbumName.ToLower().Contains(keyword.ToLower()) || song.SongSinger.ToLower().Contains(keyword.ToLower()))
                    {
                        ListViewItem row = new ListViewItem();
                        row.SubItems.Add(counter.ToString());
                        row.SubItems.Add(song.SongTitle);
                        row.SubItems.Add(song.SongSinger);
                        row.SubItems.Add(song.AlbumName);
                        row.SubItems.Add(song.SongUrl);
                        row.SubItems.Add(song.BitRate);
                        row.SubItems.Add(song.FileSize);
                        row.SubItems.Add("");
                        row.SubItems.Add("0%");
                        row.SubItems.Add("Chuẩn bị");
                        this.lsvDownload.Items.Add(row);
                        ++counter;
                    }
                }
                // The new rows are mapped to their downloads by URL, as InitDownloader maps them.
                for (int i = 0; i < DownloadManager.Instance.Downloads.Count; ++i)
                    AddDownload(DownloadManager.Instance.Downloads[i]);
            }
        }

        private void chkDownloadCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.lsvDownload.Items)
            {
                item.Checked = chkDownloadCheckAll.Checked;
            }
        }
        #endregion

        #endregion
        #region Method

        /// <summary>
        /// Re-enables the scheduler paused during song fetching, then starts the download of each
        /// selected row.
        /// </summary>
        public void StartSelections()
        {
            scheduler.Active = true;
            DownloadsAction(new ActionDownloader(
                delegate(Downloader d, ListViewItem item)
                {
                    d.Start();
                }));
        }

        public void Pause()
        {
            DownloadsAction(new ActionDownloader(
                delegate(Downloader d, ListViewItem item)
                {
                    d.Pause();
                }));
        }

        /// <summary>
        /// Pauses all downloads in the manager, whatever is selected, then refreshes the rows once.
        /// </summary>
        public void PauseAll()
        {
            AlbumDownloader.Core.DownloadManager.Instance.PauseAll();
            this.UpdateList();
        }

        /// <summary>
        /// After confirmation, removes each selected row, its first song in listSongs with the same
        /// URL, and its download.
        /// </summary>
        public void RemoveSelections()
        {
            if (MessageBox.Show("Bạn có muốn xóa những bài hát được chọn hay không?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    this.lsvDownload.ItemSelectionChanged -= this.lsvDownload_ItemSelectionChanged;
                    // Unsubscribed so DownloadRemoved does not try again for rows this delegate
                    // has already removed; the finally block subscribes it again.
                    AlbumDownloader.Core.DownloadManager.Instance.DownloadRemoved -= this.Instance_DownloadRemoved;
                    DownloadsAction(new ActionDownloader(
                        delegate(Downloader d, ListViewItem item)
                        {
                            // Safe by index because DownloadsAction walks the selection from the
                            // end.
                            lsvDownload.Items.RemoveAt(item.Index);

                            
                            Song song = this.listSongs.Where(dt => dt.SongUrl == item.SubItems[5].Text).FirstOrDefault();
                            if (song != null)
                            {
                                this.listSongs.Remove(song);
                            }

                            AlbumDownloader.Core.DownloadManager.Instance.RemoveDownload(d);
                        }
                        ));
                }
                finally
                {
                    this.lsvDownload.ItemSelectionChanged += this.lsvDownload_ItemSelectionChanged;
                    this.lsvDownload_ItemSelectionChanged(null, null);
                    AlbumDownloader.Core.DownloadManager.Instance.DownloadRemoved += this.Instance_DownloadRemoved;
                }
            }
        }

        public void SelectAll()
        {
            // The manager's download list stays locked for the whole selection loop by the using
            // block.
            using (AlbumDownloader.Core.DownloadManager.Instance.LockDownloadList(false))
            {
                this.lsvDownload.BeginUpdate();
                try
                {
                    this.lsvDownload.ItemSelectionChanged -= this.lsvDownload_ItemSelectionChanged;
                    for (int i = 0; i < this.lsvDownload.Items.Count; ++i)
                    {
                        this.lsvDownload.Items[i].Selected = true;
                    }
                }
                finally
                {
                    this.lsvDownload.ItemSelectionChanged += this.lsvDownload_ItemSelectionChanged;
                    this.lsvDownload_ItemSelectionChanged(null, null);
                    this.lsvDownload.EndUpdate();
                }
            }
        }

        public void RemoveCompleted()
        {
            this.lsvDownload.BeginUpdate();
            try
            {
                // Ended downloads are cleared from the manager, then the remaining rows are polled
                // once.
                AlbumDownloader.Core.DownloadManager.Instance.ClearEnded();
                this.UpdateList();
            }
            finally
            {
                this.lsvDownload.EndUpdate();
            }
        }

        /// <summary>
        /// Refreshes the context menu for the current selection, then raises SelectionChange.
        /// Start, pause and remove need any selection, copy and explorer need exactly one, and open
        /// file also needs that one download to have ended.
        /// </summary>
        public void UpdateUI()
        {
            bool selectionMade = lsvDownload.SelectedItems.Count > 0;
            removeToolStripMenuItem.Enabled = selectionMade;
            startToolStripMenuItem.Enabled = selectionMade;
            pauseToolStripMenuItem.Enabled = selectionMade;

            bool singleSelection = lsvDownload.SelectedItems.Count == 1;
            copyURLToClipboardToolStripMenuItem.Enabled = singleSelection;
            showInExplorerToolStripMenuItem.Enabled = singleSelection;
            // The short-circuit means SelectedDownloaders[0] is only read when exactly one row is
            // selected.
            openFileToolStripMenuItem.Enabled = singleSelection && SelectedDownloaders[0].State == DownloaderState.Ended;

            OnSelectionChange();
        }

        public event System.EventHandler SelectionChange;

        /// <summary>
        /// Raised only when something is subscribed; InitApp subscribes Main_SelectionChange.
        /// </summary>
        protected virtual void OnSelectionChange()
        {
            if (SelectionChange != null)
                this.SelectionChange(this, EventArgs.Empty);
        }

        public int SelectedCount
        {
            get
            {
                return this.lsvDownload.SelectedItems.Count;
            }
        }

        /// <summary>
        /// Null when nothing is selected. Entries follow the selection order and are null for rows
        /// with no paired download.
        /// </summary>
        public Downloader[] SelectedDownloaders
        {
            get
            {
                if (this.lsvDownload.SelectedItems.Count > 0)
                {
                    Downloader[] downloaders = new Downloader[this.lsvDownload.SelectedItems.Count];
                    for (int i = 0; i < downloaders.Length; ++i)
                        downloaders[i] = mapItemToDownload[this.lsvDownload.SelectedItems[i]] as Downloader;
                    return downloaders;
                }
                return null;
            }
        }

        #endregion
        #region Utility Event
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.StartSelections();
        }

        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Pause();
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.RemoveSelections();
        }

        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the file with its default program; any error is ignored.
                System.Diagnostics.Process.Start(SelectedDownloaders[0].LocalFile);
            }
            catch (Exception) { /* Just ignore the exception ... */ }
        }

        private void copyURLToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Relies on UpdateUI having enabled this item only for a single selection.
            Clipboard.SetText(SelectedDownloaders[0].ResourceLocation.URL);
        }

        private void showInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The /select switch opens Explorer on the file's folder with the file highlighted.
            System.Diagnostics.Process.Start("explorer.exe", string.Format("/select,{0}", this.SelectedDownloaders[0].LocalFile));
        }

        private void popUpContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Menu items are set from the selection just before the menu shows.
            this.UpdateUI();
        }

        private void lsvDownload_DoubleClick(object sender, EventArgs e)
        {
            // UpdateUI runs first so the selection state is current, then the file is opened like
            // the menu item; failures are ignored.
            this.UpdateUI();
            this.openFileToolStripMenuItem_Click(sender, e); 
        }

        /// <summary>
        /// Sets the song-tab buttons for one mode. "Download" true enables everything except pause,
        /// false the reverse. "Pause" is the mirror image, so false enables everything but pause.
        /// "Send IDM" and "Search" flip their own button's label and leave that button enabled so
        /// it can stop the job, with pause off.
        /// </summary>
        private void ShowHideDownloadButtons(bool isEnabled, string type)
        {
            if (type == "Download")
            {
                this.btnSendIDM.Enabled = isEnabled;
                this.btnDownload.Enabled = isEnabled;
                this.btnPause.Enabled = !isEnabled;
                this.btnDeleteSong.Enabled = isEnabled;
                this.btnListening.Enabled = isEnabled;

                this.tbxSongSearch.Enabled = isEnabled;
                this.btnSongSearch.Enabled = isEnabled;
            }
            else if (type == "Pause")
            {
                this.btnSendIDM.Enabled = !isEnabled;
                this.btnDownload.Enabled = !isEnabled;
                this.btnPause.Enabled = isEnabled;
                this.btnDeleteSong.Enabled = !isEnabled;
                this.btnListening.Enabled = !isEnabled;

                this.tbxSongSearch.Enabled = !isEnabled;
                this.btnSongSearch.Enabled = !isEnabled;
            }
            else if (type == "Send IDM")
            {
                if (this.btnSendIDM.Text == "Gửi IDM")
                {
                    this.btnSendIDM.Text = "Dừng gửi IDM";
                }
                else
                {
                    this.btnSendIDM.Text = "Gửi IDM";
                }
                this.btnDownload.Enabled = isEnabled;
                this.btnPause.Enabled = false;
                this.btnDeleteSong.Enabled = isEnabled;
                this.btnListening.Enabled = isEnabled;

                this.tbxSongSearch.Enabled = isEnabled;
                this.btnSongSearch.Enabled = isEnabled;
            }
            else if (type == "Search")
            {
                if (this.btnSongSearch.Text == "Tìm kiếm")
                {
                    this.btnSongSearch.Text = "Dừng tìm kiếm";
                }
                else
                {
                    this.btnSongSearch.Text = "Tìm kiếm";
                }

                this.btnSendIDM.Enabled = isEnabled;
                this.btnDownload.Enabled = isEnabled;
                this.btnPause.Enabled = false;
                this.btnDeleteSong.Enabled = isEnabled;
                this.btnListening.Enabled = isEnabled;

                this.tbxSongSearch.Enabled = isEnabled;
            }
        }
        #endregion

        #region OON Testing
        private void btnReportProblem_Click(object sender, EventArgs e)
        {
            // Opens the issue page in the default browser.
            System.Diagnostics.Process.Start("https://tracker.example/Album-Downloader/issues");
        }

        private void btnAddNewAlbum_Click(object sender, EventArgs e)
        {
            ShowNewAlbumDialog(null, true);
        }

        private void chkAlbumCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            // Every album row follows the check-all box.
            foreach (ListViewItem item in this.lsvAlbum.Items)
            {
                item.Checked = chkAlbumCheckAll.Checked;
            }
        }

        /// <summary>
        /// After a prompt that gives the count, removes each checked row and every stored album
        /// with the same URL, so AlbumSearch cannot bring it back.
        /// </summary>
        private void btnDeleteAlbum_Click(object sender, EventArgs e)
        {
            if (lsvAlbum.CheckedItems.Count > 0)
            {
                DialogResult confirm = MessageBox.Show("Bạn có muốn xóa " + lsvAlbum.CheckedItems.Count + " albums đang được chọn không?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (confirm == DialogResult.Yes)
                {
                    foreach (ListViewItem item in lsvAlbum.CheckedItems)
                    {
                        Album album = new Album();
                        album.Name = item.SubItems[2].Text;
                        album.Url = item.SubItems[3].Text;
                        this.listAlbums.RemoveAll(a => a.Url == album.Url);

                        this.lsvAlbum.Items.Remove(item);
                    }

                    chkAlbumCheckAll.Checked = false;
                }
            }
            else
            {
                MessageBox.Show("Vui lòng chọn Album cần xóa.", "Thông Báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Edits the first selected row from the two text boxes that lsvAlbum_MouseClick filled,
        /// then clears the boxes.
        /// </summary>
        private void btnUpdateAlbum_Click(object sender, EventArgs e)
        {
            if (this.lsvAlbum.SelectedItems.Count > 0)
            {
                // The stored album changes with its row, so "Tìm Album" shows the new values.
                foreach (Album album in this.listAlbums.Where(a => a.Url == this.lsvAlbum.SelectedItems[0].SubItems[3].Text))
                {
                    album.Name = this.tbxAlbumName.Text;
                    album.Url = this.tbxAlbumUrl.Text;
                }
                this.lsvAlbum.SelectedItems[0].SubItems[2].Text = this.tbxAlbumName.Text;
                this.lsvAlbum.SelectedItems[0].SubItems[3].Text = this.tbxAlbumUrl.Text;
                this.tbxAlbumName.Text = string.Empty;
                this.tbxAlbumUrl.Text = string.Empty;

                MessageBox.Show("Cập nhật thành công", "Thông báo");
            }
        }

        private void lsvAlbum_MouseClick(object sender, MouseEventArgs e)
        {
            // Loads the clicked row's name and URL into the edit boxes for btnUpdateAlbum_Click.
            if (this.lsvAlbum.SelectedItems.Count > 0)
            {
                this.tbxAlbumName.Text = this.lsvAlbum.SelectedItems[0].SubItems[2].Text;
                this.tbxAlbumUrl.Text = this.lsvAlbum.SelectedItems[0].SubItems[3].Text;
            }
        }

        private void tbxAlbumSearch_TextChanged(object sender, EventArgs e)
        {
            this.AlbumSearch(this.tbxAlbumSearch.Text);
        }

        private void btnSearchAlbum_Click(object sender, EventArgs e)
        {
            this.AlbumSearch(this.tbxAlbumSearch.Text);
        }

        /// <summary>
        /// Rebuilds lsvAlbum from listAlbums, keeping albums whose name or URL contains the keyword
        /// in any case, numbered again from 1. An empty keyword leaves the current rows unchanged.
        /// </summary>
        private void AlbumSearch(string keyword)
        {
            if (!string.IsNullOrEmpty(keyword))
            {
                this.lsvAlbum.Items.Clear();
                int counter = 1;
                foreach (var album in this.listAlbums)
                {
                    if (album.Name.ToLower().Contains(keyword.ToLower()) || album.Url.ToLower().Contains(keyword.ToLower()))
                    {
                        ListViewItem row = new ListViewItem(new string[] { "", counter.ToString(), album.Name, album.Url, album.Source });
                        this.lsvAlbum.Items.Add(row);
                        ++counter;
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty Email setting means logged in. Logging out clears and saves it, then resets
        /// both buttons; logging in opens the login form without blocking.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (btnLogin.Text == "Đăng nhập")
            {
                frmLogin login = new frmLogin();
                login.Show();
            }
            else
            {
                btnLogin.Text = "Đăng nhập";
                AlbumDownloader.Extension.Music.Settings.Default.Email = string.Empty;
                AlbumDownloader.Extension.Music.Settings.Default.Save();
                ShowHideLoginRegisterButton();
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            frmRegister register = new frmRegister();
            register.ShowDialog();
        }

        /// <summary>
        /// Show or hide login and register button
        /// </summary>
        public void ShowHideLoginRegisterButton()
        {
            // With an email stored, register is hidden and this button becomes logout.
            if (!string.IsNullOrEmpty(AlbumDownloader.Extension.Music.Settings.Default.Email))
            {
                this.btnRegister.Visible = false;
                this.btnLogin.Text = "Đăng xuất";
                this.btnLogin.Image = Properties.Resources.login;
            }
            else
            {
                this.btnRegister.Visible = true;
                this.btnLogin.Text = "Đăng nhập";
            }
        }
        #endregion
        #region Play music function
        /// <summary>
        /// The label toggles between play and stop. Playing takes the single selected row's URL and
        /// remembers its index, so PlayNext can move on from there.
        /// </summary>
        private void btnListening_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection listItems = lsvDownload.SelectedItems;

            if (btnListening.Text == "Nghe")
            {
                btnListening.Text = "Dừng";
                if (listItems.Count == 1)
                {
                    currentIndex = listItems[0].Index;
                    string link = listItems[0].SubItems[5].Text;
                    string title = listItems[0].SubItems[2].Text;
                    this.lblStatus.Text = "Bạn đang nghe bài hát: " + title;
                    PlayMusic(link);
                }
                else
                {
                    MessageBox.Show("Vui lòng chỉ chọn một bài hát để nghe.");
                }
            }
            else
            {
                btnListening.Text = "Nghe";
                lblStatus.Text = "";
                StopPlayback();
            }
        }
        #endregion

        #region OON Testing        
        /// <summary>
        /// From Stopped it starts a new stream on a pool thread and starts the timer that will
        /// begin playback once enough is buffered. From Paused it only switches back to Buffering,
        /// and timerMain_Tick resumes play after more than 4 seconds are buffered.
        /// </summary>
        private void PlayMusic(string url)
        {
            if (playbackState == StreamingPlaybackState.Stopped)
            {
                playbackState = StreamingPlaybackState.Buffering;
                bufferedWaveProvider = null;
                ThreadPool.QueueUserWorkItem(new WaitCallback(StreamMP3), url);
                timerMain.Enabled = true;
            }
            else if (playbackState == StreamingPlaybackState.Paused)
            {
                playbackState = StreamingPlaybackState.Buffering;
            }
        }

        /// <summary>
        /// Only Playing or Buffering can be paused.
        /// </summary>
        private void PauseMusic()
        {
            if (playbackState == StreamingPlaybackState.Playing || playbackState == StreamingPlaybackState.Buffering)
            {
                waveOut.Pause();
                playbackState = StreamingPlaybackState.Paused;
            }
        }

        /// <summary>
        /// Wraps to the top after the last row: with 3 rows, index 2 becomes -1, then 0.
        /// </summary>
        private void PlayNext()
        {
            if (currentIndex == lsvDownload.Items.Count - 1)
            {
                currentIndex = -1;
            }
            currentIndex++;
            ListViewItem item = lsvDownload.Items[currentIndex];
            this.lblStatus.Text = "Bạn đang nghe bài hát: " + item.SubItems[2].Text;
            PlayMusic(item.SubItems[5].Text);
        }

        /// <summary>
        /// Runs on a pool thread. It decodes MP3 frames from the response into bufferedWaveProvider
        /// until playback is stopped, the stream ends or the request is aborted. A WebException
        /// from the request is shown unless the request was cancelled.
        /// </summary>
        private void StreamMP3(object state)
        {
            fullyDownloaded = false;
            string url = (string)state;
            webRequest = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Status != WebExceptionStatus.RequestCanceled)
                {
                    ShowError(e.Message);
                }
                return;
            }
            byte[] buffer = new byte[65536]; // needs to be big enough to hold a decompressed frame
            IMp3FrameDecompressor decompressor = null;
            try
            {
                using (Stream responseStream = resp.GetResponseStream())
                {
                    ReadFullyStream readFullyStream = new ReadFullyStream(responseStream);
                    do
                    {
                        // Waits while less than a quarter second of room is left. For 44.1 kHz
                        // 16-bit stereo, AverageBytesPerSecond is 176400, so it pauses once under
                        // 44100 bytes are free.
                        if (bufferedWaveProvider != null && bufferedWaveProvider.BufferLength - bufferedWaveProvider.BufferedBytes < bufferedWaveProvider.WaveFormat.AverageBytesPerSecond / 4)
                        {
                            Thread.Sleep(500);
                        }
                        else
                        {
                            Mp3Frame frame = null;
                            try
                            {
                                frame = Mp3Frame.LoadFromStream(readFullyStream);
                            }
                            catch (System.IO.EndOfStreamException)
                            {
                                fullyDownloaded = true;
                                // reached the end of the MP3 file / stream
                                break;
                            }
                            catch (WebException)
                            {
                                // probably we have aborted download from the GUI thread
                                break;
                            }
                            if (frame == null)
                            {
                                // no frame is left in the stream (or it held none)
                                fullyDownloaded = true;
                                break;
                            }
                            if (decompressor == null)
                            {
                                // The decoder and buffer are built from the first frame, with mono
                                // giving 1 channel and any other mode 2. Later frames are assumed
                                // to share that format.
                                decompressor = new AcmMp3FrameDecompressor(new Mp3WaveFormat(frame.SampleRate, frame.ChannelMode == ChannelMode.Mono ? 1 : 2, frame.FrameLength, frame.BitRate));
                                bufferedWaveProvider = new BufferedWaveProvider(decompressor.OutputFormat);

                                // some formats split buffer parts into more than one, so we just make sure we have a few seconds to be going on
                                bufferedWaveProvider.BufferDuration = TimeSpan.FromSeconds(20);
                            }

                            // The decoded PCM goes into the buffer that timerMain_Tick plays from.
                            int decompressed = decompressor.DecompressFrame(frame, buffer, 0);
                            bufferedWaveProvider.AddSamples(buffer, 0, decompressed);
                        }
                    } while (playbackState != StreamingPlaybackState.Stopped);
                }
            }
            finally
            {
                if (decompressor != null)
                {
                    decompressor.Dispose();
                }
            }
        }

        private delegate void ShowErrorDelegate(string message);

        /// <summary>
        /// Calls from the streaming thread post themselves to the UI thread, and the message box
        /// shows there.
        /// </summary>
        private void ShowError(string message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShowErrorDelegate(ShowError), new object[] { message });
            }
            else
            {
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Aborts the request if the stream is still downloading, sets Stopped so the streaming
        /// loop exits, releases the output device, stops the timer and clears the buffer bar.
        /// </summary>
        private void StopPlayback()
        {
            if (playbackState != StreamingPlaybackState.Stopped)
            {
                if (!fullyDownloaded)
                {
                    webRequest.Abort();
                }
                playbackState = StreamingPlaybackState.Stopped;
                if (waveOut != null)
                {
                    waveOut.Stop();
                    waveOut.Dispose();
                    waveOut = null;
                }
                timerMain.Enabled = false;
                // n.b. streaming thread may not yet have exited
                Thread.Sleep(500);
                ShowBufferState(0);
            }
        }

        private void ShowBufferState(double totalSeconds)
        {
            // The bar's Maximum is the buffer length in milliseconds, so 4.5 buffered seconds
            // shows as 4500 of 20000.
            toolStripProgressBar.Value = (int)(totalSeconds * 1000);
        }

        private IWavePlayer CreateWaveOut()
        {
            return new WaveOut();
        }

        private void waveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Only a stop caused by an error is reported.
            if (e.Exception != null)
            {
                MessageBox.Show(String.Format("Playback Error {0}", e.Exception.Message));
            }
        }

        /// <summary>
        /// Runs on the designer's default 100 ms interval. It creates the output device once the
        /// first frame has built the buffer, then uses the buffered seconds to pause under 0.5 s,
        /// resume over 4 s, or, once the stream is fully read and under 0.5 s remain, stop and
        /// start the next row.
        /// </summary>
        private void timerMain_Tick(object sender, EventArgs e)
        {
            if (playbackState != StreamingPlaybackState.Stopped)
            {
                if (waveOut == null && bufferedWaveProvider != null)
                {
                    waveOut = CreateWaveOut();
                    waveOut.PlaybackStopped += new EventHandler<StoppedEventArgs>(waveOut_PlaybackStopped);
                    volumeProvider = new VolumeWaveProvider16(bufferedWaveProvider);
                    waveOut.Init(volumeProvider);
                    // Matches the 20-second buffer, so a full buffer fills the bar.
                    toolStripProgressBar.Maximum = (int)bufferedWaveProvider.BufferDuration.TotalMilliseconds;
                }
                else if (bufferedWaveProvider != null)
                {
                    var bufferedSeconds = bufferedWaveProvider.BufferedDuration.TotalSeconds;
                    ShowBufferState(bufferedSeconds);

                    // make it stutter less if we buffer up a decent amount before playing
                    if (bufferedSeconds < 0.5 && playbackState == StreamingPlaybackState.Playing && !fullyDownloaded)
                    {
                        // Only a stream still downloading pauses to refill; a finished stream
                        // falls through to the next branch.
                        playbackState = StreamingPlaybackState.Buffering;
                        waveOut.Pause();
                    }
                    else if (bufferedSeconds > 4 && playbackState == StreamingPlaybackState.Buffering)
                    {
                        waveOut.Play();
                        playbackState = StreamingPlaybackState.Playing;
                    }
                    else if (bufferedSeconds < 0.5 && fullyDownloaded)
                    {
                        // finished playing
                        StopPlayback();
                        // StopPlayback has reset the state to Stopped, so PlayMusic starts a new
                        // stream for the next row.
                        PlayNext();
                    }
                }
            }
        }
        #endregion
    }
}
