using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace AlbumDownloader.Core
{
    public class DownloaderEventArgs : EventArgs
    {
        public DownloaderEventArgs(Downloader downloader)
        {
            this.Downloader = downloader;
        }

        public Downloader Downloader { get; private set; }
    }

    /// <summary>
    /// The program's list of downloads. Ended is raised on the downloader's own thread.
    /// </summary>
    public class DownloadManager
    {
        private static readonly DownloadManager instance = new DownloadManager();

        private readonly List<Downloader> downloads = new List<Downloader>();
        private readonly ReaderWriterLockSlim downloadListLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public static DownloadManager Instance
        {
            get { return instance; }
        }

        public event EventHandler<DownloaderEventArgs> DownloadAdded;
        public event EventHandler<DownloaderEventArgs> DownloadRemoved;
        public event EventHandler<DownloaderEventArgs> DownloadEnded;

        public ReadOnlyCollection<Downloader> Downloads
        {
            get { return this.downloads.AsReadOnly(); }
        }

        /// <summary>
        /// One connection a download: the mirrors and segments are taken as given and not used.
        /// </summary>
        public Downloader Add(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segments, bool autoStart)
        {
            Downloader d = new Downloader(rl, localFile);
            d.Ended += delegate
            {
                Raise(this.DownloadEnded, d);
            };
            using (this.LockDownloadList(true))
            {
                this.downloads.Add(d);
            }
            Raise(this.DownloadAdded, d);
            if (autoStart)
            {
                d.Start();
            }
            return d;
        }

        public void PauseAll()
        {
            using (this.LockDownloadList(false))
            {
                foreach (Downloader d in this.downloads)
                {
                    d.Pause();
                }
            }
        }

        public void RemoveDownload(Downloader d)
        {
            d.Pause();
            using (this.LockDownloadList(true))
            {
                this.downloads.Remove(d);
            }
            Raise(this.DownloadRemoved, d);
        }

        public void ClearEnded()
        {
            List<Downloader> ended;
            using (this.LockDownloadList(false))
            {
                ended = this.downloads.FindAll(d => d.State == DownloaderState.Ended);
            }
            foreach (Downloader d in ended)
            {
                this.RemoveDownload(d);
            }
        }

        /// <summary>
        /// Holds the list for reading, or for writing when lockForWrite is true, until disposed.
        /// </summary>
        public IDisposable LockDownloadList(bool lockForWrite)
        {
            return new ListLock(this.downloadListLock, lockForWrite);
        }

        private static void Raise(EventHandler<DownloaderEventArgs> handler, Downloader d)
        {
            if (handler != null)
            {
                handler(Instance, new DownloaderEventArgs(d));
            }
        }

        private sealed class ListLock : IDisposable
        {
            private readonly ReaderWriterLockSlim rwLock;
            private readonly bool write;

            public ListLock(ReaderWriterLockSlim rwLock, bool write)
            {
                this.rwLock = rwLock;
                this.write = write;
                if (write)
                {
                    rwLock.EnterWriteLock();
                }
                else
                {
                    rwLock.EnterReadLock();
                }
            }

            public void Dispose()
            {
                if (this.write)
                {
                    this.rwLock.ExitWriteLock();
                }
                else
                {
                    this.rwLock.ExitReadLock();
                }
            }
        }
    }
}
