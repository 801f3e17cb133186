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
        /// after. The image is decoded from the file's bytes: given a file stream, WPF's decoder can
        /// keep a handle of its own to the file.
        /// </summary>
        public static ImageSource GetImageSourceFromLocalFile(string path)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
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
