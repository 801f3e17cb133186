// Stand-in for the maker's helpers library (namespace Helpers), which no package registry serves:
// loads an image file fully into memory.
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Helpers
{
    public static class ImageUtil
    {
        /// <summary>
        /// The file is read completely and closed again, so it can be deleted or overwritten right
        /// after.
        /// </summary>
        public static ImageSource GetImageSourceFromLocalFile(string path)
        {
            BitmapImage image = new BitmapImage();
            using (FileStream stream = File.OpenRead(path))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            return image;
        }
    }
}
