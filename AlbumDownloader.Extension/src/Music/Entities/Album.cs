/*
 * Holds an album's name, page URL, cover, songs and creation and update times. The string getters
 * never return null: a null field reads as an empty string, and other values are trimmed while the
 * raw value stays stored. Source is worked out on each read from the trimmed Url.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace AlbumDownloader.Extension.Music.Entities
{
    public class Album
    {
        public int Id { get; set; }
        private string _Name;
        public string Name
        {
            get
            {
                if (_Name == null)
                    return string.Empty;
                // Trimming happens only on read, so setting " Hits " stores it unchanged but
                // returns "Hits".
                return _Name.Trim();
            }
            set { _Name = value; }
        }
        private string _Url;

        public string Url
        {
            get
            {
                if (_Url == null)
                    return string.Empty;
                return _Url.Trim();
            }
            set { _Url = value; }
        }

        private string _Cover;

        public string Cover
        {
            get
            {
                if (_Cover == null)
                    return string.Empty;
                return _Cover.Trim();
            }
            set { _Cover = value; }
        }

        /// <summary>
        /// Not initialised here, so it stays null until a caller assigns a collection.
        /// </summary>
        public ICollection<Song> Songs { get; set; }

        public string Source
        {
            get
            {
                string tmp = string.Empty;
                if (!String.IsNullOrEmpty(Url))
                {
                    // The Uri constructor needs an absolute URL and throws otherwise.
                    Uri uri = new Uri(Url);
                    // Keeps the scheme, host and any non-default port, and drops the path and
                    // query.
                    tmp = uri.GetLeftPart(UriPartial.Authority);
                }
                return tmp;
            }

        }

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
