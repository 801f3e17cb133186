// Stand-in for the maker's core library (VisuPress.CoreTypes), which no package registry serves:
// the marker interfaces, the marker kinds and the reference marker data saved in an item's Tag.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VisuPress.CoreTypes
{
    public interface IMarkerItem
    {
    }

    public interface IReferenceMarkerItem
    {
    }

    /// <summary>
    /// NotInitialized, NoItem and Undefined all name "no marker type in the stream".
    /// </summary>
    public enum MarkerType
    {
        NotInitialized = 0,
        NoItem = 0,
        Undefined = 0,
        LiveItem,
        SensorMarker,
        ReferenceMarker
    }

    /// <summary>
    /// MaxSensor and MinSensor name the same markers as Max and Min.
    /// </summary>
    public enum ReferenceMarkerType
    {
        Unknown = 0,
        Left,
        Right,
        Max,
        Min,
        MaxSensor = Max,
        MinSensor = Min
    }

    [DataContract]
    public class ReferencePoint
    {
        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }
    }

    [DataContract]
    public class ReferenceMarkerData
    {
        [DataMember]
        public ReferenceMarkerType ReferenceMarkerType { get; set; }

        [DataMember]
        public List<Guid> CoMarkerIds { get; set; } = new List<Guid>();

        [DataMember]
        public string UniqueLabel { get; set; }

        [DataMember]
        public ReferencePoint Location { get; set; }

        [DataMember]
        public float SensorValue { get; set; }

        [DataMember]
        public string SensorValueUnit { get; set; }
    }
}
