using System.Windows.Forms;

namespace AlbumDownloader.Core.UI
{
    /// <summary>
    /// The one image list the download lists share.
    /// </summary>
    public static class FileTypeImageList
    {
        private static ImageList sharedInstance;

        public static ImageList GetSharedInstance()
        {
            if (sharedInstance == null)
            {
                sharedInstance = new ImageList();
            }
            return sharedInstance;
        }
    }
}
