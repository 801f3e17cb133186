using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Talmevio.AppConstructionKit.AppControls;
using Xunit;

namespace Tests
{
    public class SensorCellsCtrlTests
    {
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

            Assert.Null(ReadCoordinates(0, 2, 10, 20, 30, 40));
            Assert.Null(ReadCoordinates(0, 1, 10, 20, 30));
        }
    }
}
