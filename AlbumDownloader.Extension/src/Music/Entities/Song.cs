using System;
using AlbumDownloader.Extension.Music.Entities;

namespace AlbumDownloader.Extension.Music.Entities
{
    /// <summary>
    /// Represent for Song.
    /// </summary>
    public class Song
    {

        private string _SongTitle;
        public int Id { get; set; }
        /// <summary>
        /// Set or get the song title
        /// </summary>
        public string SongTitle
        {
            get
            {
                if (_SongTitle == null)
                    return string.Empty;
                return _SongTitle.Trim();
            }
            set { _SongTitle = value; }
        }
        public string SongUrl { get; set; }

       

        private string _AlbumName;
        /// <summary>
        /// Set or get the album
        /// </summary>
        public string AlbumName
        {
            get { return _AlbumName; }
            set { _AlbumName = value; }
        }
		
		        
        private string _AlbumCover;
        /// <summary>
        /// Set or get the album cover
        /// </summary>
        public string AlbumCover
        {
            get { return _AlbumCover; }
            set { _AlbumCover = value; }
        }

        private string _SongArtist;
        /// <summary>
        /// Set or get the artist
        /// </summary>
        public string SongArtist
        {
            get
            {
                if (_SongArtist == null)
                    return string.Empty;
                return _SongArtist.Trim();
            }
            set { _SongArtist = value; }
        }

        private string _SongSinger;
        /// <summary>
        /// Set or get the song singer
        /// </summary>
        public string SongSinger
        {
            get
            {
                if (_SongSinger == null)
                    return string.Empty;
                return _SongSinger.Trim();
            }
            set { _SongSinger = value; }
        }

        private string _FileLocation;
        /// <summary>
        /// Set or get the media file location of the song.
        /// </summary>
        public string FileLocation
        {
            get { return _FileLocation; }
            set { _FileLocation = value; }
        }

		public string BitRate { get; set; }
		
		public string FileSize { get; set; }

        public string Status { get; set; }
		
        private DateTime _DateCreated;

        public DateTime DateCreated
        {
            get { return _DateCreated; }
            set { _DateCreated = value; }
        }

        private DateTime _DateUpdated;

        public DateTime DateUpdated
        {
            get { return _DateUpdated; }
            set { _DateUpdated = value; }
        }


    }
}
