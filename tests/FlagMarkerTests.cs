/*
 * Checks that a FlagMarker places its pin tip at its marker's relative location on a canvas,
 * follows a rotation, and can take itself off the canvas.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Talmevio.AppConstructionKit.AppControls;
using VisuPress.CoreTypes;
using Xunit;

namespace Tests
{
    public class FlagMarkerTests
    {
        [Fact]
        public Task PlacesItsPinTipAtTheMarkerAndLeavesTheCanvas() => WpfApp.Run(async () =>
        {
            Canvas canvas = new Canvas() { Width = 400, Height = 200 };
            await WpfApp.Show(canvas);
            // Relative location 0.25, 0.75 on a 400 by 200 canvas is (100, 150).
            ReferenceMarkerItem marker = new ReferenceMarkerItem("Max", "", ReferenceMarkerType.Max,
                new ReferencePoint() { X = 0.25, Y = 0.75 }, 23.5f, "°C");
            FlagMarker flag = new FlagMarker(canvas, marker);
            canvas.Children.Add(flag);

            canvas.UpdateLayout();
            // The pin tip offset, translated into canvas coordinates, must land there.
            Assert.Equal(new Point(100, 150), flag.TranslatePoint(new Point(flag.PinTipXOffset, flag.PinTipYOffset), canvas));

            // After a 90 degree rotation the tip is expected at (100, 50).
            flag.UpdateRotatedCanvasPosition(90);
            canvas.UpdateLayout();
            Assert.Equal(new Point(100, 50), flag.TranslatePoint(new Point(flag.PinTipXOffset, flag.PinTipYOffset), canvas));

            flag.RemoveFromCanvas();
            Assert.DoesNotContain(flag, canvas.Children.OfType<FlagMarker>());
        });
    }
}
