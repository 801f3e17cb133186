/*
 * Checks how ReferenceMarkerItem mirrors its state into a ReferenceMarkerData held in Tag, how a
 * typed clone keeps the id but gets a partner list of its own, and how a RemarkItem is converted
 * according to the kind of value in its Tag.
 */
using System;
using System.Collections.Generic;
using Talmevio.AppConstructionKit.AppControls;
using VisuPress.CoreTypes;
using Xunit;

namespace Tests
{
    public class ReferenceMarkerItemTests
    {
        [Fact]
        public void FullConstructorMirrorsItsStateIntoTag()
        {
            Guid partnerId = Guid.NewGuid();
            ReferencePoint location = new ReferencePoint() { X = 0.25, Y = 0.75 };
            ReferenceMarkerItem marker = new ReferenceMarkerItem("Max", "text", ReferenceMarkerType.Max, location, 23.5f, "°C",
                new List<Guid>() { partnerId });

            // Tag is expected to hold a ReferenceMarkerData carrying the type, location, value,
            // unit and partner ids, with the label as the unique label.
            ReferenceMarkerData data = Assert.IsType<ReferenceMarkerData>(marker.Tag);
            Assert.Equal(ReferenceMarkerType.Max, data.ReferenceMarkerType);
            // The location is shared by reference, not copied.
            Assert.Same(location, data.Location);
            Assert.Equal(23.5f, data.SensorValue);
            Assert.Equal("°C", data.SensorValueUnit);
            Assert.Equal(new[] { partnerId }, data.CoMarkerIds);
            Assert.Equal("Max", data.UniqueLabel);
        }

        [Fact]
        public void CloneHasItsOwnPartnerList()
        {
            ReferenceMarkerItem marker = new ReferenceMarkerItem("Max", "text", ReferenceMarkerType.Max);
            ReferenceMarkerItem partner = new ReferenceMarkerItem("Min", "text", ReferenceMarkerType.Min);

            // The clone keeps the id of the original.
            ReferenceMarkerItem clone = marker.TypedClone();
            clone.LinkAsCoMarker(partner);

            Assert.Equal(marker.Id, clone.Id);
            Assert.True(clone.IsLinkedAsCoMarker(partner));
            // Linking the clone must leave both the original's partners and its Tag's partner id
            // list empty.
            Assert.False(marker.IsLinkedAsCoMarker(partner));
            Assert.Empty(((ReferenceMarkerData)marker.Tag).CoMarkerIds);
        }

        [Fact]
        public void ConvertsARemarkItemByItsTag()
        {
            // Tag holds the enum value itself.
            RemarkItem left = new RemarkItem() { MarkerType = MarkerType.ReferenceMarker, Tag = ReferenceMarkerType.Left };
            Assert.Equal(ReferenceMarkerType.Left, new ReferenceMarkerItem(left).ReferenceMarkerType);

            // Tag holds the integer value, which gives the same type.
            RemarkItem right = new RemarkItem() { MarkerType = MarkerType.ReferenceMarker, Tag = (int)ReferenceMarkerType.Right };
            Assert.Equal(ReferenceMarkerType.Right, new ReferenceMarkerItem(right).ReferenceMarkerType);

            ReferencePoint location = new ReferencePoint() { X = 0.1, Y = 0.2 };
            // Tag holds a full ReferenceMarkerData, so the label comes from its UniqueLabel rather
            // than from the remark's Label, while the text and version come from the remark.
            RemarkItem saved = new RemarkItem()
            {
                MarkerType = MarkerType.ReferenceMarker,
                Label = "Remark",
                Text = "note",
                Tag = new ReferenceMarkerData() { UniqueLabel = "Saved", Location = location, SensorValue = 21.5f, SensorValueUnit = "°C" }
            };
            ReferenceMarkerItem converted = new ReferenceMarkerItem(saved);
            Assert.Equal("Saved", converted.Label);
            Assert.Same(location, converted.Location);
            Assert.Equal(21.5f, converted.SensorValue);
            Assert.Equal("°C", converted.SensorValueUnit);
            Assert.Equal("note", converted.Text);
            Assert.Equal(saved.Version, converted.Version);

            // Without MarkerType set to reference marker, a Left tag alone does not make a left
            // reference marker.
            RemarkItem noReferenceMarker = new RemarkItem() { Tag = ReferenceMarkerType.Left };
            Assert.False(ReferenceMarkerItem.IsLeftReferenceMarker(noReferenceMarker));
        }
    }
}
