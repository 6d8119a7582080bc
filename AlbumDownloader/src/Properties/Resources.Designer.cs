using System.Drawing;
using System.Resources;

namespace AlbumDownloader.Properties
{
    /// <summary>
    /// The toolbar and menu images of Resources.resx (blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("AlbumDownloader.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap Add_Link
        {
            get { return (Bitmap)ResourceManager.GetObject("Add_Link"); }
        }

        internal static Bitmap Author
        {
            get { return (Bitmap)ResourceManager.GetObject("Author"); }
        }

        internal static Bitmap Download
        {
            get { return (Bitmap)ResourceManager.GetObject("Download"); }
        }

        internal static Bitmap Get_Link
        {
            get { return (Bitmap)ResourceManager.GetObject("Get_Link"); }
        }

        internal static Bitmap NhacHoaTau
        {
            get { return (Bitmap)ResourceManager.GetObject("NhacHoaTau"); }
        }

        internal static Bitmap bug
        {
            get { return (Bitmap)ResourceManager.GetObject("bug"); }
        }

        internal static Bitmap chiasenhac
        {
            get { return (Bitmap)ResourceManager.GetObject("chiasenhac"); }
        }

        internal static Bitmap config
        {
            get { return (Bitmap)ResourceManager.GetObject("config"); }
        }

        internal static Bitmap disk
        {
            get { return (Bitmap)ResourceManager.GetObject("disk"); }
        }

        internal static Bitmap edit_delete
        {
            get { return (Bitmap)ResourceManager.GetObject("edit_delete"); }
        }

        internal static Bitmap edit_delete1
        {
            get { return (Bitmap)ResourceManager.GetObject("edit_delete1"); }
        }

        internal static Bitmap filter
        {
            get { return (Bitmap)ResourceManager.GetObject("filter"); }
        }

        internal static Bitmap idm
        {
            get { return (Bitmap)ResourceManager.GetObject("idm"); }
        }

        internal static Bitmap latest_album
        {
            get { return (Bitmap)ResourceManager.GetObject("latest_album"); }
        }

        internal static Bitmap listen1
        {
            get { return (Bitmap)ResourceManager.GetObject("listen1"); }
        }

        internal static Bitmap login
        {
            get { return (Bitmap)ResourceManager.GetObject("login"); }
        }

        internal static Bitmap music
        {
            get { return (Bitmap)ResourceManager.GetObject("music"); }
        }

        internal static Bitmap nhaccuatui
        {
            get { return (Bitmap)ResourceManager.GetObject("nhaccuatui"); }
        }

        internal static Bitmap nhacso
        {
            get { return (Bitmap)ResourceManager.GetObject("nhacso"); }
        }

        internal static Bitmap nhacvui
        {
            get { return (Bitmap)ResourceManager.GetObject("nhacvui"); }
        }

        internal static Bitmap pause
        {
            get { return (Bitmap)ResourceManager.GetObject("pause"); }
        }

        internal static Bitmap save_location
        {
            get { return (Bitmap)ResourceManager.GetObject("save_location"); }
        }

        internal static Bitmap search
        {
            get { return (Bitmap)ResourceManager.GetObject("search"); }
        }

        internal static Bitmap woim
        {
            get { return (Bitmap)ResourceManager.GetObject("woim"); }
        }

        internal static Bitmap youtube_32
        {
            get { return (Bitmap)ResourceManager.GetObject("youtube_32"); }
        }

        internal static Bitmap zing
        {
            get { return (Bitmap)ResourceManager.GetObject("zing"); }
        }
    }
}
