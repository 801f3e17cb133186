/*
 * Checks how SensorCellsCtrl reads a binary coordinates file, draws one ellipse per coordinate and
 * keeps up with later changes to the collection, and recolours one colour in a background image.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Talmevio.AppConstructionKit.AppControls;
using Talmevio.AppConstructionKit.AppPage;
using Xunit;

namespace Tests
{
    public class SensorCellsCtrlTests
    {
        /// <summary>
        /// Writes the raw bytes of the floats to a temporary file, reads the file back as points
        /// and deletes it.
        /// </summary>
        private static List<Point> ReadCoordinates(params float[] values)
        {
            string strFile = Path.GetTempFileName();
            File.WriteAllBytes(strFile, values.SelectMany(value => System.BitConverter.GetBytes(value)).ToArray());
            List<Point> points = SensorCellsCtrl.ReadSensorCoordinatesFile(strFile);
            File.Delete(strFile);
            return points;
        }

        [Fact]
        public void ReadsTheCoordinatesFileInFileOrder()
        {
            // Ids first, then all x, then all y.
            Assert.Equal(new[] { new Point(10, 30), new Point(20, 40) }, ReadCoordinates(1, 0, 10, 20, 30, 40));

            // Other leading values, or a count that leaves x and y unequal, are expected to give
            // null.
            Assert.Null(ReadCoordinates(0, 2, 10, 20, 30, 40));
            Assert.Null(ReadCoordinates(0, 1, 10, 20, 30));
        }

        [Fact]
        public Task DrawsACellForEachOfItsCurrentCoordinates() => WpfApp.Run(async () =>
        {
            SensorCellsCtrl ctrl = new SensorCellsCtrl() { SizeX = 100, SizeY = 100, Width = 100, Height = 100 };
            // Set before showing, so the first drawing already has one cell.
            ctrl.SensorCellCoordinates = new ObservableCollection<Point>() { new Point(10, 10) };
            await WpfApp.Show(ctrl);
            Assert.Single(AppPageBase.FindVisualChildren<System.Windows.Shapes.Ellipse>(ctrl));

            ObservableCollection<Point> coordinates = new ObservableCollection<Point>() { new Point(20, 20), new Point(30, 30) };
            // A new collection replaces the drawn cells.
            ctrl.SensorCellCoordinates = coordinates;
            Assert.Equal(2, AppPageBase.FindVisualChildren<System.Windows.Shapes.Ellipse>(ctrl).Count());

            // Adding to the current collection draws another cell, so the control follows the
            // collection's changes.
            coordinates.Add(new Point(40, 40));
            Assert.Equal(3, AppPageBase.FindVisualChildren<System.Windows.Shapes.Ellipse>(ctrl).Count());
            Assert.True(ctrl.SetSensorCellFillColor(2, Colors.Red));
            // Index 3 is past the third cell, so no colour is set.
            Assert.False(ctrl.SetSensorCellFillColor(3, Colors.Red));
        });

        [Fact]
        public void MakesThePixelsOfOneColourTransparentInA24BitImage()
        {
            // 3x3 red with a white centre, as blue, green, red bytes.
            byte[] abBgr = Enumerable.Range(0, 9).SelectMany(i => i == 4 ? new byte[] { 255, 255, 255 } : new byte[] { 0, 0, 255 }).ToArray();
            // Stride 9 is three pixels of three bytes each.
            BitmapSource image = BitmapSource.Create(3, 3, 96, 96, PixelFormats.Bgr24, null, abBgr, 9);

            BitmapSource recoloured = SensorCellsCtrl.ChangeBackgroundImageColor(image, Colors.White, Colors.Transparent);

            byte[] abBgra = new byte[36];
            // The result is read as four bytes per pixel, with stride 12, which gives 36 bytes for
            // the nine pixels.
            recoloured.CopyPixels(abBgra, 12, 0);
            for (int i = 0; i < 9; i++)
            {
                // The white centre becomes white with alpha 0, and the red pixels keep alpha 255.
                Assert.Equal(i == 4 ? new byte[] { 255, 255, 255, 0 } : new byte[] { 0, 0, 255, 255 }, abBgra.Skip(i * 4).Take(4));
            }
        }
    }
}
