using System;
using System.Collections.Generic;
using AlbumDownloader.Core.Common;
using AlbumDownloader.Core;
using System.Net.Cache;
using AlbumDownloader.Extension.Music.Entities;
using System.IO;
using AlbumDownloader.Extension.Protocols;
using System.Web;

namespace AlbumDownloader.Extension.Music.Impl
{
    public abstract class BaseMusicDownloader : HttpProtocolProvider
    {
        /// <summary>
        /// Analyze Album and list of Songs
        /// </summary>
        /// <param name="url"></param>
        /// <param name="pageData"></param>
        /// <returns></returns>
        protected abstract Album GetAlbumInfo(string url, string pageData);
        /// <summary>
        /// Get song list
        /// </summary>
        /// <param name="album"></param>
        /// <param name="pageData"></param>
        /// <returns>List<Song></returns>
        protected abstract List<Song> GetSongInfo(Album album, string pageData);
        /// <summary>
        /// Search albums
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        protected abstract List<Album> SearchAlbum(String keyword);
        /// <summary>
        /// Read the site's new albums page
        /// </summary>
        /// <returns></returns>
        protected abstract List<Album> SearchLatestAlbums();
        
        /// <summary>
        /// Create Web Stream to Request Server   
        /// </summary>
        /// <param name="rl"></param>
        /// <param name="initialPosition"></param>
        /// <param name="endPosition"></param>
        /// <returns></returns>
        public override Stream CreateStream(ResourceLocation rl, long initialPosition, long endPosition)
        {
            return base.CreateStream(rl, initialPosition, endPosition);
        }
        /// <summary>
        /// Get HTML vào chuyển thành String
        /// </summary>
        /// <param name="rl"></param>
        /// <returns></returns>
        public string GetPageData(ResourceLocation rl)
        {
            string pageData = string.Empty;
            using (Stream stream = CreateStream(rl, 0, 0))
            {
                if (stream != null)
                {
                    using (StreamReader strReader = new StreamReader(stream))
                    {
                        pageData = strReader.ReadToEnd();
                    }
                }
            }
            return pageData;
        }
         
        /// <summary>
        /// Trả về Album và danh sách bài hát
        /// </summary>
        /// <param name="rl"></param>
        /// <returns></returns>
        public Album GetAlbumInfo(ResourceLocation rl)
        {
            string pageData = GetPageData(rl);
            return GetAlbumInfo(rl.URL, pageData);
        }
        /// <summary>
        /// Trả về danh sách bài hát
        /// </summary>
        /// <param name="album"></param>
        public List<Song> GetSongs(Album album)
        {
            string pageData = GetPageData(ResourceLocation.FromURL(album.Url));
            return GetSongInfo(album, pageData);
        }

        public List<Album> Search(String keyword)
        {
            return SearchAlbum(keyword);
        }

        public List<Album> LatestAlbums()
        {
            return SearchLatestAlbums();
        }
    }
}
