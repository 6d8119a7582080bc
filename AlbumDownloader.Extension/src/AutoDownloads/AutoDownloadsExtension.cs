using AlbumDownloader.Core;

namespace AlbumDownloader.Extension.AutoDownloads
{
    /// <summary>
    /// While active, keeps up to MaxJobs downloads running, starting the ones never started in
    /// list order. Paused downloads stay paused.
    /// </summary>
    public class AutoDownloadsExtension
    {
        public const int MaxJobs = 3;

        private readonly object startLock = new object();
        private volatile bool active;

        public AutoDownloadsExtension()
        {
            DownloadManager.Instance.DownloadEnded += delegate { this.StartWaitingDownloads(); };
        }

        public bool Active
        {
            get { return this.active; }
            set
            {
                this.active = value;
                this.StartWaitingDownloads();
            }
        }

        private void StartWaitingDownloads()
        {
            lock (this.startLock)
            {
                using (DownloadManager.Instance.LockDownloadList(false))
                {
                    int running = 0;
                    foreach (Downloader d in DownloadManager.Instance.Downloads)
                    {
                        if (d.State == DownloaderState.Preparing || d.State == DownloaderState.Working || d.State == DownloaderState.WaitingForReconnect)
                        {
                            running++;
                        }
                    }
                    foreach (Downloader d in DownloadManager.Instance.Downloads)
                    {
                        if (this.active && running < MaxJobs && d.State == DownloaderState.NeedToPrepare)
                        {
                            d.Start();
                            running++;
                        }
                    }
                }
            }
        }
    }
}
