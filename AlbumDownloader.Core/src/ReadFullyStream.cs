using System;
using System.IO;

namespace AlbumDownloader.Core
{
    /// <summary>
    /// Reads a network stream for code that expects a file: Read fills the whole buffer unless the
    /// source ends, and Position counts the bytes read (an HTTP response stream throws there).
    /// </summary>
    public class ReadFullyStream : Stream
    {
        private readonly Stream sourceStream;
        private long position;

        public ReadFullyStream(Stream sourceStream)
        {
            this.sourceStream = sourceStream;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { return this.position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = this.sourceStream.Read(buffer, offset + total, count - total);
                if (read == 0)
                {
                    break;
                }
                total += read;
            }
            this.position += total;
            return total;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.sourceStream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
