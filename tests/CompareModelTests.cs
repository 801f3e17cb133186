/*
 * Checks that CompareModel compares the sensor values of two selected reference markers as text
 * and keeps the selected pair linked as partner markers, moving the link when either side is
 * replaced.
 */
using System.Globalization;
using System.Windows.Media;
using Talmevio.AppConstructionKit.AppControls;
using VisuPress.CoreTypes;
using Xunit;

namespace Tests
{
    public class CompareModelTests
    {
        /// <summary>
        /// Builds a marker labelled with its type name, with empty text, at a default point and
        /// with unit °C.
        /// </summary>
        private static ReferenceMarkerItem Marker(ReferenceMarkerType type, float value)
        {
            return new ReferenceMarkerItem(type.ToString(), "", type, new ReferencePoint(), value, "°C");
        }

        [Fact]
        public void ComparesTwoMarkersAndLinksThemAsPartners()
        {
            // Invariant culture keeps the expected "20.0" and "+3.5" with a dot as decimal mark.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            ReferenceMarkerItem markerA = Marker(ReferenceMarkerType.Max, 20.0f);
            ReferenceMarkerItem markerB = Marker(ReferenceMarkerType.Min, 23.5f);
            CompareModel model = new CompareModel() { SelectedA = markerA };

            // With only A chosen, both differences show "-".
            Assert.Equal("-", model.Diff);
            Assert.Equal("-", model.DiffPerc);

            model.SelectedB = markerB;
            Assert.Equal("20.0", model.SensorValueA);
            Assert.Equal("+3.5", model.Diff);
            Assert.Equal("+3.5°C", model.DiffWithUnit);
            // B minus A is 23.5 - 20.0 = 3.5, and 3.5 / 20.0 is 17.5 percent of A.
            Assert.Equal("+17.5", model.DiffPerc);
            Assert.Equal(Colors.Red, model.ColorA.Color);
            Assert.True(markerA.IsLinkedAsCoMarker(markerB));

            ReferenceMarkerItem markerC = Marker(ReferenceMarkerType.Min, 18.0f);
            // Choosing a new B unlinks the old partner from A.
            model.SelectedB = markerC;
            Assert.False(markerA.IsLinkedAsCoMarker(markerB));
            Assert.True(markerA.IsLinkedAsCoMarker(markerC));

            ReferenceMarkerItem markerD = Marker(ReferenceMarkerType.Max, 21.0f);
            model.SelectedA = markerD;
            Assert.False(markerA.IsLinkedAsCoMarker(markerC));
            Assert.True(markerD.IsLinkedAsCoMarker(markerC));
        }
    }
}
