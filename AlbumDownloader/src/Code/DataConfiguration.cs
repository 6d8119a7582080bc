/*
 * Holds the absolute endpoint addresses of one remote web service as shared static strings, with
 * one field per operation.
 */
using System.Web;

namespace AlbumDownloader.Code
{
    class DataConfiguration
    {
        /// <summary>
        /// These are mutable static fields rather than constants, so assigning one at runtime
        /// changes the address for every later reader.
        /// </summary>
        public static string GetConfigUrl = "https://service.example/WebService/GetConfig";
        public static string PostAlbumUrl = "https://service.example/WebService/GetAlbum";
        public static string PostMacAddress = "https://service.example/WebService/GetMacAddress";
        public static string PostSearch = "https://service.example/WebService/PostSearch";
        public static string PostLogin = "https://service.example/WebService/Login";
        public static string PostRegister = "https://service.example/WebService/Register";
        public static string PostUserInfo = "https://service.example/WebService/GetUserInfo";
    }
}
