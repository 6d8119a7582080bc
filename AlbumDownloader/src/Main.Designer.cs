using AlbumDownloader.Properties;

namespace AlbumDownloader
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabSearch = new System.Windows.Forms.TabPage();
            this.chkSearchCheckAll = new System.Windows.Forms.CheckBox();
            this.lsvSearch = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.toolStrip4 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tbxSearch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tabAlbum = new System.Windows.Forms.TabPage();
            this.lblAlbumID = new System.Windows.Forms.Label();
            this.tbxAlbumUrl = new System.Windows.Forms.TextBox();
            this.tbxAlbumName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tbxAlbumSearch = new System.Windows.Forms.ToolStripTextBox();
            this.chkAlbumCheckAll = new System.Windows.Forms.CheckBox();
            this.lsvAlbum = new System.Windows.Forms.ListView();
            this.chCheckBoxAlbum = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.chAlbumName = new System.Windows.Forms.ColumnHeader();
            this.chLinkAlbum = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.tabAlbumDownload = new System.Windows.Forms.TabPage();
            this.chkDownloadCheckAll = new System.Windows.Forms.CheckBox();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.tbxSongSearch = new System.Windows.Forms.ToolStripTextBox();
            this.lsvDownload = new System.Windows.Forms.ListView();
            this.chCheckBox = new System.Windows.Forms.ColumnHeader();
            this.chSTT = new System.Windows.Forms.ColumnHeader();
            this.chBaiHat = new System.Windows.Forms.ColumnHeader();
            this.chCaSy = new System.Windows.Forms.ColumnHeader();
            this.chAlbum = new System.Windows.Forms.ColumnHeader();
            this.chLink = new System.Windows.Forms.ColumnHeader();
            this.chBitrate = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.chID = new System.Windows.Forms.ColumnHeader();
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.chNotes = new System.Windows.Forms.ColumnHeader();
            this.popUpContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyURLToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrRefresh = new System.Windows.Forms.Timer(this.components);
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.waitControl1 = new AlbumDownloader.Core.UI.WaitControl();
            this.btnSearchGetLink = new System.Windows.Forms.ToolStripButton();
            this.btnAddSearchToAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnFilterSearch = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnFilterSearchAll = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilterNhacCuaTui = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilterZing = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilterNhacSo = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilterChiaSeNhac = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilterNhacVui = new System.Windows.Forms.ToolStripMenuItem();
            this.btnLatestAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnGetLink = new System.Windows.Forms.ToolStripButton();
            this.btnAddNewAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnUpdateAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnSearchAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnSendIDM = new System.Windows.Forms.ToolStripButton();
            this.btnDownload = new System.Windows.Forms.ToolStripButton();
            this.btnPause = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteSong = new System.Windows.Forms.ToolStripButton();
            this.btnListening = new System.Windows.Forms.ToolStripButton();
            this.btnSongSearch = new System.Windows.Forms.ToolStripButton();
            this.btnAddAlbum = new System.Windows.Forms.ToolStripButton();
            this.btnLogin = new System.Windows.Forms.ToolStripButton();
            this.btnRegister = new System.Windows.Forms.ToolStripButton();
            this.btnOpenFolder = new System.Windows.Forms.ToolStripButton();
            this.btnOption = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.nhaccuatui = new System.Windows.Forms.ToolStripMenuItem();
            this.zingmp3 = new System.Windows.Forms.ToolStripMenuItem();
            this.nhacso = new System.Windows.Forms.ToolStripMenuItem();
            this.chiasenhac = new System.Windows.Forms.ToolStripMenuItem();
            this.nhacvui = new System.Windows.Forms.ToolStripMenuItem();
            this.nhạcKhôngLờiWoimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.youtubeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnReportProblem = new System.Windows.Forms.ToolStripButton();
            this.statusStripMain.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.tabSearch.SuspendLayout();
            this.toolStrip4.SuspendLayout();
            this.tabAlbum.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.tabAlbumDownload.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.popUpContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Album Downloader";
            this.notifyIcon.Visible = true;
            this.notifyIcon.Click += new System.EventHandler(this.notifyIcon_Click);
            // 
            // statusStripMain
            // 
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar,
            this.lblStatus});
            this.statusStripMain.Location = new System.Drawing.Point(0, 360);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.statusStripMain.Size = new System.Drawing.Size(860, 22);
            this.statusStripMain.TabIndex = 2;
            this.statusStripMain.Text = "statusStripMain";
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddAlbum,
            this.btnLogin,
            this.btnRegister,
            this.btnOpenFolder,
            this.btnOption,
            this.toolStripDropDownButton1,
            this.btnReportProblem});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(860, 25);
            this.toolStripMain.TabIndex = 4;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabSearch);
            this.tabMain.Controls.Add(this.tabAlbum);
            this.tabMain.Controls.Add(this.tabAlbumDownload);
            this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMain.Location = new System.Drawing.Point(0, 25);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(860, 335);
            this.tabMain.TabIndex = 7;
            // 
            // tabSearch
            // 
            this.tabSearch.Controls.Add(this.chkSearchCheckAll);
            this.tabSearch.Controls.Add(this.lsvSearch);
            this.tabSearch.Controls.Add(this.toolStrip4);
            this.tabSearch.Location = new System.Drawing.Point(4, 22);
            this.tabSearch.Name = "tabSearch";
            this.tabSearch.Padding = new System.Windows.Forms.Padding(3);
            this.tabSearch.Size = new System.Drawing.Size(852, 309);
            this.tabSearch.TabIndex = 4;
            this.tabSearch.Text = "Tìm kiếm";
            this.tabSearch.UseVisualStyleBackColor = true;
            // 
            // chkSearchCheckAll
            // 
            this.chkSearchCheckAll.AutoSize = true;
            this.chkSearchCheckAll.Location = new System.Drawing.Point(9, 34);
            this.chkSearchCheckAll.Name = "chkSearchCheckAll";
            this.chkSearchCheckAll.Size = new System.Drawing.Size(15, 14);
            this.chkSearchCheckAll.TabIndex = 7;
            this.chkSearchCheckAll.UseVisualStyleBackColor = true;
            this.chkSearchCheckAll.CheckedChanged += new System.EventHandler(this.chkSearchCheckAll_CheckedChanged);
            // 
            // lsvSearch
            // 
            this.lsvSearch.CheckBoxes = true;
            this.lsvSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.lsvSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsvSearch.FullRowSelect = true;
            this.lsvSearch.GridLines = true;
            this.lsvSearch.HideSelection = false;
            this.lsvSearch.Location = new System.Drawing.Point(3, 28);
            this.lsvSearch.Name = "lsvSearch";
            this.lsvSearch.Size = new System.Drawing.Size(846, 278);
            this.lsvSearch.TabIndex = 4;
            this.lsvSearch.UseCompatibleStateImageBehavior = false;
            this.lsvSearch.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "";
            this.columnHeader3.Width = 22;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "STT";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader7.Width = 45;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Tên Album";
            this.columnHeader8.Width = 210;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Liên kết Album";
            this.columnHeader9.Width = 320;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Nguồn";
            this.columnHeader10.Width = 180;
            // 
            // toolStrip4
            // 
            this.toolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSearchGetLink,
            this.btnAddSearchToAlbum,
            this.toolStripSeparator5,
            this.toolStripLabel2,
            this.tbxSearch,
            this.btnSearch,
            this.toolStripSeparator2,
            this.btnFilterSearch,
            this.btnLatestAlbum});
            this.toolStrip4.Location = new System.Drawing.Point(3, 3);
            this.toolStrip4.Name = "toolStrip4";
            this.toolStrip4.Size = new System.Drawing.Size(846, 25);
            this.toolStrip4.TabIndex = 0;
            this.toolStrip4.Text = "toolStrip4";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(57, 22);
            this.toolStripLabel2.Text = "Tìm kiếm";
            // 
            // tbxSearch
            // 
            this.tbxSearch.Name = "tbxSearch";
            this.tbxSearch.Size = new System.Drawing.Size(200, 25);
            this.tbxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxSearch_KeyDown);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tabAlbum
            // 
            this.tabAlbum.Controls.Add(this.lblAlbumID);
            this.tabAlbum.Controls.Add(this.tbxAlbumUrl);
            this.tabAlbum.Controls.Add(this.tbxAlbumName);
            this.tabAlbum.Controls.Add(this.label2);
            this.tabAlbum.Controls.Add(this.label1);
            this.tabAlbum.Controls.Add(this.toolStrip3);
            this.tabAlbum.Controls.Add(this.chkAlbumCheckAll);
            this.tabAlbum.Controls.Add(this.lsvAlbum);
            this.tabAlbum.Location = new System.Drawing.Point(4, 22);
            this.tabAlbum.Name = "tabAlbum";
            this.tabAlbum.Padding = new System.Windows.Forms.Padding(3);
            this.tabAlbum.Size = new System.Drawing.Size(852, 309);
            this.tabAlbum.TabIndex = 2;
            this.tabAlbum.Text = "Danh sách Album";
            this.tabAlbum.UseVisualStyleBackColor = true;
            // 
            // lblAlbumID
            // 
            this.lblAlbumID.AutoSize = true;
            this.lblAlbumID.Location = new System.Drawing.Point(871, 7);
            this.lblAlbumID.Name = "lblAlbumID";
            this.lblAlbumID.Size = new System.Drawing.Size(35, 13);
            this.lblAlbumID.TabIndex = 6;
            this.lblAlbumID.Text = "label3";
            this.lblAlbumID.Visible = false;
            // 
            // tbxAlbumUrl
            // 
            this.tbxAlbumUrl.Location = new System.Drawing.Point(405, 32);
            this.tbxAlbumUrl.Name = "tbxAlbumUrl";
            this.tbxAlbumUrl.Size = new System.Drawing.Size(508, 20);
            this.tbxAlbumUrl.TabIndex = 5;
            // 
            // tbxAlbumName
            // 
            this.tbxAlbumName.Location = new System.Drawing.Point(84, 32);
            this.tbxAlbumName.Name = "tbxAlbumName";
            this.tbxAlbumName.Size = new System.Drawing.Size(245, 20);
            this.tbxAlbumName.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(335, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Album Url";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Tên Album";
            // 
            // toolStrip3
            // 
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnGetLink,
            this.toolStripSeparator3,
            this.btnAddNewAlbum,
            this.btnUpdateAlbum,
            this.btnDeleteAlbum,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this.tbxAlbumSearch,
            this.btnSearchAlbum});
            this.toolStrip3.Location = new System.Drawing.Point(3, 3);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(846, 25);
            this.toolStrip3.TabIndex = 2;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(67, 22);
            this.toolStripLabel1.Text = "Tìm Album";
            // 
            // tbxAlbumSearch
            // 
            this.tbxAlbumSearch.Name = "tbxAlbumSearch";
            this.tbxAlbumSearch.Size = new System.Drawing.Size(200, 25);
            this.tbxAlbumSearch.TextChanged += new System.EventHandler(this.tbxAlbumSearch_TextChanged);
            // 
            // chkAlbumCheckAll
            // 
            this.chkAlbumCheckAll.AutoSize = true;
            this.chkAlbumCheckAll.Location = new System.Drawing.Point(6, 67);
            this.chkAlbumCheckAll.Name = "chkAlbumCheckAll";
            this.chkAlbumCheckAll.Size = new System.Drawing.Size(15, 14);
            this.chkAlbumCheckAll.TabIndex = 1;
            this.chkAlbumCheckAll.UseVisualStyleBackColor = true;
            this.chkAlbumCheckAll.CheckedChanged += new System.EventHandler(this.chkAlbumCheckAll_CheckedChanged);
            // 
            // lsvAlbum
            // 
            this.lsvAlbum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvAlbum.CheckBoxes = true;
            this.lsvAlbum.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chCheckBoxAlbum,
            this.columnHeader1,
            this.chAlbumName,
            this.chLinkAlbum,
            this.columnHeader2});
            this.lsvAlbum.FullRowSelect = true;
            this.lsvAlbum.GridLines = true;
            this.lsvAlbum.HideSelection = false;
            this.lsvAlbum.Location = new System.Drawing.Point(0, 61);
            this.lsvAlbum.MultiSelect = false;
            this.lsvAlbum.Name = "lsvAlbum";
            this.lsvAlbum.Size = new System.Drawing.Size(852, 249);
            this.lsvAlbum.TabIndex = 0;
            this.lsvAlbum.UseCompatibleStateImageBehavior = false;
            this.lsvAlbum.View = System.Windows.Forms.View.Details;
            this.lsvAlbum.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lsvAlbum_MouseClick);
            // 
            // chCheckBoxAlbum
            // 
            this.chCheckBoxAlbum.Text = "";
            this.chCheckBoxAlbum.Width = 23;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "STT";
            this.columnHeader1.Width = 40;
            // 
            // chAlbumName
            // 
            this.chAlbumName.Text = "Tên Album";
            this.chAlbumName.Width = 320;
            // 
            // chLinkAlbum
            // 
            this.chLinkAlbum.Text = "Link";
            this.chLinkAlbum.Width = 360;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Nguồn";
            this.columnHeader2.Width = 180;
            // 
            // tabAlbumDownload
            // 
            this.tabAlbumDownload.Controls.Add(this.chkDownloadCheckAll);
            this.tabAlbumDownload.Controls.Add(this.toolStrip2);
            this.tabAlbumDownload.Controls.Add(this.lsvDownload);
            this.tabAlbumDownload.Location = new System.Drawing.Point(4, 22);
            this.tabAlbumDownload.Name = "tabAlbumDownload";
            this.tabAlbumDownload.Padding = new System.Windows.Forms.Padding(3);
            this.tabAlbumDownload.Size = new System.Drawing.Size(852, 309);
            this.tabAlbumDownload.TabIndex = 1;
            this.tabAlbumDownload.Text = "Danh sách bài hát";
            this.tabAlbumDownload.UseVisualStyleBackColor = true;
            // 
            // chkDownloadCheckAll
            // 
            this.chkDownloadCheckAll.AutoSize = true;
            this.chkDownloadCheckAll.Location = new System.Drawing.Point(9, 38);
            this.chkDownloadCheckAll.Name = "chkDownloadCheckAll";
            this.chkDownloadCheckAll.Size = new System.Drawing.Size(15, 14);
            this.chkDownloadCheckAll.TabIndex = 3;
            this.chkDownloadCheckAll.UseVisualStyleBackColor = true;
            this.chkDownloadCheckAll.CheckedChanged += new System.EventHandler(this.chkDownloadCheckAll_CheckedChanged);
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSendIDM,
            this.btnDownload,
            this.btnPause,
            this.btnDeleteSong,
            this.toolStripSeparator6,
            this.btnListening,
            this.toolStripSeparator7,
            this.toolStripLabel4,
            this.tbxSongSearch,
            this.btnSongSearch});
            this.toolStrip2.Location = new System.Drawing.Point(3, 3);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(846, 25);
            this.toolStrip2.TabIndex = 2;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(67, 22);
            this.toolStripLabel4.Text = "Tìm bài hát";
            // 
            // tbxSongSearch
            // 
            this.tbxSongSearch.Name = "tbxSongSearch";
            this.tbxSongSearch.Size = new System.Drawing.Size(200, 25);
            this.tbxSongSearch.TextChanged += new System.EventHandler(this.tbxSongSearch_TextChanged);
            // 
            // lsvDownload
            // 
            this.lsvDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvDownload.CheckBoxes = true;
            this.lsvDownload.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chCheckBox,
            this.chSTT,
            this.chBaiHat,
            this.chCaSy,
            this.chAlbum,
            this.chLink,
            this.chBitrate,
            this.chSize,
            this.chID,
            this.chStatus,
            this.chNotes});
            this.lsvDownload.FullRowSelect = true;
            this.lsvDownload.GridLines = true;
            this.lsvDownload.HideSelection = false;
            this.lsvDownload.Location = new System.Drawing.Point(3, 31);
            this.lsvDownload.Name = "lsvDownload";
            this.lsvDownload.Size = new System.Drawing.Size(849, 278);
            this.lsvDownload.TabIndex = 0;
            this.lsvDownload.UseCompatibleStateImageBehavior = false;
            this.lsvDownload.View = System.Windows.Forms.View.Details;
            this.lsvDownload.DoubleClick += new System.EventHandler(this.lsvDownload_DoubleClick);
            this.lsvDownload.ContextMenuStrip = this.popUpContextMenu;
            // 
            // chCheckBox
            // 
            this.chCheckBox.Text = "";
            this.chCheckBox.Width = 23;
            // 
            // chSTT
            // 
            this.chSTT.Text = "STT";
            this.chSTT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chSTT.Width = 40;
            // 
            // chBaiHat
            // 
            this.chBaiHat.Text = "Bài Hát";
            this.chBaiHat.Width = 250;
            // 
            // chCaSy
            // 
            this.chCaSy.Text = "Ca sỹ";
            this.chCaSy.Width = 140;
            // 
            // chAlbum
            // 
            this.chAlbum.Text = "Album";
            this.chAlbum.Width = 244;
            // 
            // chLink
            // 
            this.chLink.Text = "Link";
            this.chLink.Width = 180;
            // 
            // chBitrate
            // 
            this.chBitrate.Text = "Bit Rate";
            this.chBitrate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chBitrate.Width = 80;
            // 
            // chSize
            // 
            this.chSize.Text = "Dung lượng";
            this.chSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chSize.Width = 90;
            // 
            // chID
            // 
            this.chID.Text = "ID";
            this.chID.Width = 0;
            // 
            // chStatus
            // 
            this.chStatus.Text = "Trạng Thái";
            this.chStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chStatus.Width = 120;
            // 
            // chNotes
            // 
            this.chNotes.Text = "Ghi chú";
            this.chNotes.Width = 120;
            // 
            // popUpContextMenu
            // 
            this.popUpContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.pauseToolStripMenuItem,
            this.toolStripSeparator8,
            this.removeToolStripMenuItem,
            this.toolStripSeparator9,
            this.openFileToolStripMenuItem,
            this.copyURLToClipboardToolStripMenuItem,
            this.showInExplorerToolStripMenuItem});
            this.popUpContextMenu.Name = "contextMenuStrip1";
            this.popUpContextMenu.Size = new System.Drawing.Size(210, 148);
            this.popUpContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.popUpContextMenu_Opening);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.startToolStripMenuItem.Text = "Tải bài hát";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.pauseToolStripMenuItem.Text = "Tạm dừng";
            this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(206, 6);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.removeToolStripMenuItem.Text = "Xóa";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(206, 6);
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            this.openFileToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.openFileToolStripMenuItem.Text = "Mở tập tin";
            this.openFileToolStripMenuItem.Click += new System.EventHandler(this.openFileToolStripMenuItem_Click);
            // 
            // copyURLToClipboardToolStripMenuItem
            // 
            this.copyURLToClipboardToolStripMenuItem.Name = "copyURLToClipboardToolStripMenuItem";
            this.copyURLToClipboardToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.copyURLToClipboardToolStripMenuItem.Text = "Chép URL sang Clipboard";
            this.copyURLToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyURLToClipboardToolStripMenuItem_Click);
            // 
            // showInExplorerToolStripMenuItem
            // 
            this.showInExplorerToolStripMenuItem.Name = "showInExplorerToolStripMenuItem";
            this.showInExplorerToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.showInExplorerToolStripMenuItem.Text = "Mở explorer";
            this.showInExplorerToolStripMenuItem.Click += new System.EventHandler(this.showInExplorerToolStripMenuItem_Click);
            // 
            // tmrRefresh
            // 
            this.tmrRefresh.Enabled = true;
            this.tmrRefresh.Interval = 1500;
            this.tmrRefresh.Tick += new System.EventHandler(this.tmrRefresh_Tick);
            // 
            // timerMain
            // 
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // waitControl1
            // 
            this.waitControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.waitControl1.Location = new System.Drawing.Point(4, 362);
            this.waitControl1.Name = "waitControl1";
            this.waitControl1.Size = new System.Drawing.Size(724, 16);
            this.waitControl1.TabIndex = 38;
            this.waitControl1.Text = "Getting video title...";
            this.waitControl1.Visible = false;
            // 
            // btnSearchGetLink
            // 
            this.btnSearchGetLink.Image = global::AlbumDownloader.Properties.Resources.Get_Link;
            this.btnSearchGetLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearchGetLink.Name = "btnSearchGetLink";
            this.btnSearchGetLink.Size = new System.Drawing.Size(84, 22);
            this.btnSearchGetLink.Text = "Lấy bài hát";
            this.btnSearchGetLink.Click += new System.EventHandler(this.btnSearchGetLink_Click);
            // 
            // btnAddSearchToAlbum
            // 
            this.btnAddSearchToAlbum.Image = global::AlbumDownloader.Properties.Resources.Add_Link;
            this.btnAddSearchToAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddSearchToAlbum.Name = "btnAddSearchToAlbum";
            this.btnAddSearchToAlbum.Size = new System.Drawing.Size(119, 22);
            this.btnAddSearchToAlbum.Text = "Thêm vào Album";
            this.btnAddSearchToAlbum.Click += new System.EventHandler(this.btnAddSearchToAlbum_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Image = global::AlbumDownloader.Properties.Resources.search;
            this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(77, 22);
            this.btnSearch.Text = "Tìm kiếm";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnFilterSearch
            // 
            this.btnFilterSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnFilterSearchAll,
            this.btnFilterNhacCuaTui,
            this.btnFilterZing,
            this.btnFilterNhacSo,
            this.btnFilterChiaSeNhac,
            this.btnFilterNhacVui});
            this.btnFilterSearch.Image = global::AlbumDownloader.Properties.Resources.filter;
            this.btnFilterSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFilterSearch.Name = "btnFilterSearch";
            this.btnFilterSearch.Size = new System.Drawing.Size(105, 22);
            this.btnFilterSearch.Text = "Lọc tìm kiếm";
            // 
            // btnFilterSearchAll
            // 
            this.btnFilterSearchAll.Name = "btnFilterSearchAll";
            this.btnFilterSearchAll.Size = new System.Drawing.Size(146, 22);
            this.btnFilterSearchAll.Text = "Tấc cả";
            this.btnFilterSearchAll.Click += new System.EventHandler(this.btnFilterSearchAll_Click);
            // 
            // btnFilterNhacCuaTui
            // 
            this.btnFilterNhacCuaTui.Image = global::AlbumDownloader.Properties.Resources.nhaccuatui;
            this.btnFilterNhacCuaTui.Name = "btnFilterNhacCuaTui";
            this.btnFilterNhacCuaTui.Size = new System.Drawing.Size(146, 22);
            this.btnFilterNhacCuaTui.Text = "Nhạc Của Tui";
            this.btnFilterNhacCuaTui.Click += new System.EventHandler(this.btnFilterNhacCuaTui_Click);
            // 
            // btnFilterZing
            // 
            this.btnFilterZing.Image = global::AlbumDownloader.Properties.Resources.zing;
            this.btnFilterZing.Name = "btnFilterZing";
            this.btnFilterZing.Size = new System.Drawing.Size(146, 22);
            this.btnFilterZing.Text = "Zing Mp3";
            this.btnFilterZing.Click += new System.EventHandler(this.btnFilterZing_Click);
            // 
            // btnFilterNhacSo
            // 
            this.btnFilterNhacSo.Image = global::AlbumDownloader.Properties.Resources.nhacso;
            this.btnFilterNhacSo.Name = "btnFilterNhacSo";
            this.btnFilterNhacSo.Size = new System.Drawing.Size(146, 22);
            this.btnFilterNhacSo.Text = "Nhạc Số";
            this.btnFilterNhacSo.Click += new System.EventHandler(this.btnFilterNhacSo_Click);
            // 
            // btnFilterChiaSeNhac
            // 
            this.btnFilterChiaSeNhac.Image = global::AlbumDownloader.Properties.Resources.chiasenhac;
            this.btnFilterChiaSeNhac.Name = "btnFilterChiaSeNhac";
            this.btnFilterChiaSeNhac.Size = new System.Drawing.Size(152, 22);
            this.btnFilterChiaSeNhac.Text = "Chia Sẻ Nhạc";
            this.btnFilterChiaSeNhac.Click += new System.EventHandler(this.btnFilterChiaSeNhac_Click);
            // 
            // btnFilterNhacVui
            // 
            this.btnFilterNhacVui.Image = global::AlbumDownloader.Properties.Resources.nhacvui;
            this.btnFilterNhacVui.Name = "btnFilterNhacVui";
            this.btnFilterNhacVui.Size = new System.Drawing.Size(146, 22);
            this.btnFilterNhacVui.Text = "Nhạc Vui";
            this.btnFilterNhacVui.Click += new System.EventHandler(this.btnFilterNhacVui_Click);
            // 
            // btnLatestAlbum
            // 
            this.btnLatestAlbum.Image = global::AlbumDownloader.Properties.Resources.latest_album;
            this.btnLatestAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLatestAlbum.Name = "btnLatestAlbum";
            this.btnLatestAlbum.Size = new System.Drawing.Size(87, 22);
            this.btnLatestAlbum.Text = "Album Mới";
            this.btnLatestAlbum.Click += new System.EventHandler(this.btnLatestAlbum_Click);
            // 
            // btnGetLink
            // 
            this.btnGetLink.Image = global::AlbumDownloader.Properties.Resources.Get_Link;
            this.btnGetLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnGetLink.Name = "btnGetLink";
            this.btnGetLink.Size = new System.Drawing.Size(84, 22);
            this.btnGetLink.Text = "Lấy bài hát";
            this.btnGetLink.Click += new System.EventHandler(this.btnGetLink_Click);
            // 
            // btnAddNewAlbum
            // 
            this.btnAddNewAlbum.Image = global::AlbumDownloader.Properties.Resources.Add_Link;
            this.btnAddNewAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddNewAlbum.Name = "btnAddNewAlbum";
            this.btnAddNewAlbum.Size = new System.Drawing.Size(82, 22);
            this.btnAddNewAlbum.Text = "Thêm mới";
            this.btnAddNewAlbum.Click += new System.EventHandler(this.btnAddNewAlbum_Click);
            // 
            // btnUpdateAlbum
            // 
            this.btnUpdateAlbum.Image = global::AlbumDownloader.Properties.Resources.disk;
            this.btnUpdateAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUpdateAlbum.Name = "btnUpdateAlbum";
            this.btnUpdateAlbum.Size = new System.Drawing.Size(116, 22);
            this.btnUpdateAlbum.Text = "Cập Nhật Album";
            this.btnUpdateAlbum.Click += new System.EventHandler(this.btnUpdateAlbum_Click);
            // 
            // btnDeleteAlbum
            // 
            this.btnDeleteAlbum.Image = global::AlbumDownloader.Properties.Resources.edit_delete;
            this.btnDeleteAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteAlbum.Name = "btnDeleteAlbum";
            this.btnDeleteAlbum.Size = new System.Drawing.Size(86, 22);
            this.btnDeleteAlbum.Text = "Xóa Album";
            this.btnDeleteAlbum.Click += new System.EventHandler(this.btnDeleteAlbum_Click);
            // 
            // btnSearchAlbum
            // 
            this.btnSearchAlbum.Image = global::AlbumDownloader.Properties.Resources.search;
            this.btnSearchAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearchAlbum.Name = "btnSearchAlbum";
            this.btnSearchAlbum.Size = new System.Drawing.Size(77, 22);
            this.btnSearchAlbum.Text = "Tìm kiếm";
            this.btnSearchAlbum.Click += new System.EventHandler(this.btnSearchAlbum_Click);
            // 
            // btnSendIDM
            // 
            this.btnSendIDM.Image = global::AlbumDownloader.Properties.Resources.idm;
            this.btnSendIDM.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSendIDM.Name = "btnSendIDM";
            this.btnSendIDM.Size = new System.Drawing.Size(70, 22);
            this.btnSendIDM.Text = "Gửi IDM";
            this.btnSendIDM.Click += new System.EventHandler(this.btnSendIDM_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Image = global::AlbumDownloader.Properties.Resources.Download;
            this.btnDownload.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(82, 22);
            this.btnDownload.Text = "Tải Album";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnPause
            // 
            this.btnPause.Enabled = false;
            this.btnPause.Image = global::AlbumDownloader.Properties.Resources.pause;
            this.btnPause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(82, 22);
            this.btnPause.Text = "Tạm dừng";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnDeleteSong
            // 
            this.btnDeleteSong.Enabled = false;
            this.btnDeleteSong.Image = global::AlbumDownloader.Properties.Resources.edit_delete1;
            this.btnDeleteSong.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteSong.Name = "btnDeleteSong";
            this.btnDeleteSong.Size = new System.Drawing.Size(86, 22);
            this.btnDeleteSong.Text = "Xóa bài hát";
            this.btnDeleteSong.Click += new System.EventHandler(this.btnDeleteSong_Click);
            // 
            // btnListening
            // 
            this.btnListening.Image = global::AlbumDownloader.Properties.Resources.listen1;
            this.btnListening.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnListening.Name = "btnListening";
            this.btnListening.Size = new System.Drawing.Size(56, 22);
            this.btnListening.Text = "Nghe";
            this.btnListening.Click += new System.EventHandler(this.btnListening_Click);
            // 
            // btnSongSearch
            // 
            this.btnSongSearch.Image = global::AlbumDownloader.Properties.Resources.search;
            this.btnSongSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSongSearch.Name = "btnSongSearch";
            this.btnSongSearch.Size = new System.Drawing.Size(77, 22);
            this.btnSongSearch.Text = "Tìm kiếm";
            this.btnSongSearch.Click += new System.EventHandler(this.btnSongSearch_Click);
            // 
            // btnAddAlbum
            // 
            this.btnAddAlbum.Image = global::AlbumDownloader.Properties.Resources.Add_Link;
            this.btnAddAlbum.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddAlbum.Name = "btnAddAlbum";
            this.btnAddAlbum.Size = new System.Drawing.Size(97, 22);
            this.btnAddAlbum.Text = "Thêm Album";
            this.btnAddAlbum.Click += new System.EventHandler(this.btnAddAlbum_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Image = global::AlbumDownloader.Properties.Resources.login;
            this.btnLogin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(87, 22);
            this.btnLogin.Text = "Đăng Nhập";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Image = Resources.Author;
            this.btnRegister.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(71, 22);
            this.btnRegister.Text = "Đăng Ký";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Image = Resources.save_location;
            this.btnOpenFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(93, 22);
            this.btnOpenFolder.Text = "Mở thư mục";
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // btnOption
            // 
            this.btnOption.Image = global::AlbumDownloader.Properties.Resources.config;
            this.btnOption.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOption.Name = "btnOption";
            this.btnOption.Size = new System.Drawing.Size(75, 22);
            this.btnOption.Text = "Cấu hình";
            this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nhaccuatui,
            this.zingmp3,
            this.nhacso,
            this.chiasenhac,
            this.nhacvui,
            this.nhạcKhôngLờiWoimToolStripMenuItem,
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem,
            this.youtubeToolStripMenuItem});
            this.toolStripDropDownButton1.Image = Resources.music;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(130, 22);
            this.toolStripDropDownButton1.Text = "Hỗ trợ trang nhạc";
            this.toolStripDropDownButton1.Click += new System.EventHandler(this.supportMenuItem_Click);
            // 
            // nhaccuatui
            // 
            this.nhaccuatui.Image = global::AlbumDownloader.Properties.Resources.nhaccuatui;
            this.nhaccuatui.Name = "nhaccuatui";
            this.nhaccuatui.Size = new System.Drawing.Size(243, 22);
            this.nhaccuatui.Text = "Nhạc Của Tui";
            // 
            // zingmp3
            // 
            this.zingmp3.Image = global::AlbumDownloader.Properties.Resources.zing;
            this.zingmp3.Name = "zingmp3";
            this.zingmp3.Size = new System.Drawing.Size(243, 22);
            this.zingmp3.Text = "Zing Mp3";
            // 
            // nhacso
            // 
            this.nhacso.Image = global::AlbumDownloader.Properties.Resources.nhacso;
            this.nhacso.Name = "nhacso";
            this.nhacso.Size = new System.Drawing.Size(243, 22);
            this.nhacso.Text = "Nhạc Số";
            // 
            // chiasenhac
            // 
            this.chiasenhac.Image = global::AlbumDownloader.Properties.Resources.chiasenhac;
            this.chiasenhac.Name = "chiasenhac";
            this.chiasenhac.Size = new System.Drawing.Size(243, 22);
            this.chiasenhac.Text = "Chia Sẻ Nhạc";
            // 
            // nhacvui
            // 
            this.nhacvui.Image = global::AlbumDownloader.Properties.Resources.nhacvui;
            this.nhacvui.Name = "nhacvui";
            this.nhacvui.Size = new System.Drawing.Size(243, 22);
            this.nhacvui.Text = "Nhạc Vui";
            // 
            // nhạcKhôngLờiWoimToolStripMenuItem
            // 
            this.nhạcKhôngLờiWoimToolStripMenuItem.Image = global::AlbumDownloader.Properties.Resources.woim;
            this.nhạcKhôngLờiWoimToolStripMenuItem.Name = "nhạcKhôngLờiWoimToolStripMenuItem";
            this.nhạcKhôngLờiWoimToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.nhạcKhôngLờiWoimToolStripMenuItem.Text = "Nhạc không lời (Woim)";
            // 
            // nhacHoaTâunhachoatauinfoToolStripMenuItem
            // 
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem.Image = global::AlbumDownloader.Properties.Resources.NhacHoaTau;
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem.Name = "nhacHoaTâunhachoatauinfoToolStripMenuItem";
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.nhacHoaTâunhachoatauinfoToolStripMenuItem.Text = "Nhạc hòa tấu (nhachoatau.info)";
            // 
            // youtubeToolStripMenuItem
            // 
            this.youtubeToolStripMenuItem.Image = Resources.youtube_32;
            this.youtubeToolStripMenuItem.Name = "youtubeToolStripMenuItem";
            this.youtubeToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.youtubeToolStripMenuItem.Text = "Youtube";
            // 
            // btnReportProblem
            // 
            this.btnReportProblem.Image = global::AlbumDownloader.Properties.Resources.bug;
            this.btnReportProblem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReportProblem.Name = "btnReportProblem";
            this.btnReportProblem.Size = new System.Drawing.Size(63, 22);
            this.btnReportProblem.Text = "Báo lỗi";
            this.btnReportProblem.Click += new System.EventHandler(this.btnReportProblem_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(860, 382);
            this.Controls.Add(this.waitControl1);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.statusStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Album Downloader";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Main_Load);
            this.Resize += new System.EventHandler(this.Main_Resize);
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.tabSearch.ResumeLayout(false);
            this.tabSearch.PerformLayout();
            this.toolStrip4.ResumeLayout(false);
            this.toolStrip4.PerformLayout();
            this.tabAlbum.ResumeLayout(false);
            this.tabAlbum.PerformLayout();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.tabAlbumDownload.ResumeLayout(false);
            this.tabAlbumDownload.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.popUpContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.StatusStrip statusStripMain;
        public System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        public System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStrip toolStripMain;
        public System.Windows.Forms.ToolStripButton btnAddAlbum;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        public System.Windows.Forms.ToolStripMenuItem nhaccuatui;
        public System.Windows.Forms.ToolStripMenuItem zingmp3;
        public System.Windows.Forms.ToolStripMenuItem nhacso;
        public System.Windows.Forms.ToolStripMenuItem chiasenhac;
        public System.Windows.Forms.ToolStripMenuItem nhacvui;
        public System.Windows.Forms.TabControl tabMain;
        public System.Windows.Forms.TabPage tabSearch;
        public System.Windows.Forms.CheckBox chkSearchCheckAll;
        public System.Windows.Forms.ListView lsvSearch;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ToolStrip toolStrip4;
        public System.Windows.Forms.ToolStripButton btnAddSearchToAlbum;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        public System.Windows.Forms.ToolStripTextBox tbxSearch;
        public System.Windows.Forms.ToolStripButton btnSearch;
        public System.Windows.Forms.TabPage tabAlbum;
        public System.Windows.Forms.Label lblAlbumID;
        public System.Windows.Forms.TextBox tbxAlbumUrl;
        public System.Windows.Forms.TextBox tbxAlbumName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStrip toolStrip3;
        public System.Windows.Forms.ToolStripButton btnGetLink;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        public System.Windows.Forms.ToolStripButton btnAddNewAlbum;
        public System.Windows.Forms.ToolStripButton btnUpdateAlbum;
        public System.Windows.Forms.ToolStripButton btnDeleteAlbum;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        public System.Windows.Forms.ToolStripTextBox tbxAlbumSearch;
        public System.Windows.Forms.ToolStripButton btnSearchAlbum;
        public System.Windows.Forms.CheckBox chkAlbumCheckAll;
        public System.Windows.Forms.ListView lsvAlbum;
        private System.Windows.Forms.ColumnHeader chCheckBoxAlbum;
        private System.Windows.Forms.ColumnHeader chAlbumName;
        private System.Windows.Forms.ColumnHeader chLinkAlbum;
        public System.Windows.Forms.TabPage tabAlbumDownload;
        public System.Windows.Forms.ListView lsvDownload;
        private System.Windows.Forms.ColumnHeader chCheckBox;
        private System.Windows.Forms.ColumnHeader chSTT;
        private System.Windows.Forms.ColumnHeader chBaiHat;
        private System.Windows.Forms.ColumnHeader chCaSy;
        private System.Windows.Forms.ColumnHeader chAlbum;
        private System.Windows.Forms.ColumnHeader chLink;
        private System.Windows.Forms.ColumnHeader chBitrate;
        private System.Windows.Forms.ColumnHeader chSize;
        private System.Windows.Forms.ColumnHeader chID;
        private System.Windows.Forms.ColumnHeader chStatus;
        private AlbumDownloader.Core.UI.WaitControl waitControl1;
        private System.Windows.Forms.ToolStripButton btnSearchGetLink;
        private System.Windows.Forms.Timer tmrRefresh;
        private System.Windows.Forms.ToolStripButton btnLogin;
        private System.Windows.Forms.ToolStripButton btnRegister;
        private System.Windows.Forms.ToolStripButton btnOpenFolder;
        private System.Windows.Forms.ToolStripDropDownButton btnFilterSearch;
        private System.Windows.Forms.ToolStripMenuItem btnFilterNhacCuaTui;
        private System.Windows.Forms.ToolStripMenuItem btnFilterZing;
        private System.Windows.Forms.ToolStripMenuItem btnFilterNhacSo;
        private System.Windows.Forms.ToolStripMenuItem btnFilterChiaSeNhac;
        private System.Windows.Forms.ToolStripMenuItem btnFilterNhacVui;
        private System.Windows.Forms.ToolStripMenuItem btnFilterSearchAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ContextMenuStrip popUpContextMenu;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem openFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyURLToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showInExplorerToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader chNotes;
        private System.Windows.Forms.ToolStripButton btnOption;
        private System.Windows.Forms.ToolStripButton btnReportProblem;
        private System.Windows.Forms.CheckBox chkDownloadCheckAll;
        private System.Windows.Forms.Timer timerMain;
        private System.Windows.Forms.ToolStripMenuItem nhạcKhôngLờiWoimToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nhacHoaTâunhachoatauinfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem youtubeToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip2;
        public System.Windows.Forms.ToolStripButton btnSendIDM;
        public System.Windows.Forms.ToolStripButton btnDownload;
        public System.Windows.Forms.ToolStripButton btnPause;
        public System.Windows.Forms.ToolStripButton btnDeleteSong;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        public System.Windows.Forms.ToolStripButton btnListening;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripLabel toolStripLabel4;
        public System.Windows.Forms.ToolStripTextBox tbxSongSearch;
        public System.Windows.Forms.ToolStripButton btnSongSearch;
        private System.Windows.Forms.ToolStripButton btnLatestAlbum;
    }
}
