// Stand-in for WriteableBitmapEx, which no package registry serves here: reads and writes one
// pixel of a 32-bit BGRA WriteableBitmap through its back buffer.
using System.Runtime.InteropServices;

namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        public static Color GetPixel(this WriteableBitmap bmp, int x, int y)
        {
            bmp.Lock();
            int bgra = Marshal.ReadInt32(bmp.BackBuffer, y * bmp.BackBufferStride + x * 4);
            bmp.Unlock();
            return Color.FromArgb((byte)(bgra >> 24), (byte)(bgra >> 16), (byte)(bgra >> 8), (byte)bgra);
        }

        public static void SetPixel(this WriteableBitmap bmp, int x, int y, Color color)
        {
            bmp.Lock();
            Marshal.WriteInt32(bmp.BackBuffer, y * bmp.BackBufferStride + x * 4,
                (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B);
            bmp.AddDirtyRect(new Int32Rect(x, y, 1, 1));
            bmp.Unlock();
        }
    }
}
