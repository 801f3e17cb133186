/*
 * Checks that a LiveMarkerListContainer holding a time stamp and a mixed list of marker items
 * comes back from DataContractSerializer with the same time stamp, and with each item keeping its
 * derived type, its order, its label and its text. For the reference marker, its sensor value and
 * unit must also survive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Talmevio.AppConstructionKit.AppControls;
using VisuPress.CoreTypes;
using Xunit;

namespace Tests
{
    public class LiveMarkerListContainerTests
    {
        [Fact]
        public void SurvivesADataContractRoundTrip()
        {
            DateTime timeStamp = new DateTime(2026, 12, 14, 10, 30, 0, DateTimeKind.Utc);
            LiveMarkerListContainer container = new LiveMarkerListContainer(timeStamp, new List<LiveMarkerItem>()
            {
                new LiveMarkerItem("Live", "live text"),
                new AnalyseMarkerItem("Analyse", "analyse text"),
                new ReferenceMarkerItem("Max", "reference text", ReferenceMarkerType.Max, new ReferencePoint() { X = 0.5, Y = 0.5 }, 23.5f, "°C")
            });
            // The derived item types are passed as known types, since DataContractSerializer
            // refuses derived types it has not been told of.
            DataContractSerializer serializer = new DataContractSerializer(typeof(LiveMarkerListContainer),
                new[] { typeof(AnalyseMarkerItem), typeof(ReferenceMarkerItem) });

            LiveMarkerListContainer loaded;
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, container);
                // Rewinds the stream so reading starts at the written data.
                stream.Position = 0;
                loaded = (LiveMarkerListContainer)serializer.ReadObject(stream);
            }

            Assert.Equal(timeStamp, loaded.TimeStamp);
            // Each item must come back as its own derived type, in the original order, not as the
            // base type.
            Assert.Equal(new[] { typeof(LiveMarkerItem), typeof(AnalyseMarkerItem), typeof(ReferenceMarkerItem) },
                loaded.LiveMarkerList.Select(item => item.GetType()));
            Assert.Equal(new[] { "live text", "analyse text", "reference text" }, loaded.LiveMarkerList.Select(item => item.Text));
            Assert.Equal(new[] { "Live", "Analyse", "Max" }, loaded.LiveMarkerList.Select(item => item.Label));
            ReferenceMarkerItem reference = (ReferenceMarkerItem)loaded.LiveMarkerList[2];
            Assert.Equal("Max", reference.Label);
            Assert.Equal(23.5f, reference.SensorValue);
            Assert.Equal("°C", reference.SensorValueUnit);
        }
    }
}
