using System.Runtime.Serialization;
using System.Collections.Generic;
using VisuPress.CoreTypes;
using System;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// This class encapsulates a list of life markers and adds a timestamp
    /// that indicates, when the information was generated.
    /// </summary>
    [DataContract(Name = "LiveMarkerListContainer")]
    public class LiveMarkerListContainer
    {
        /// <summary>
        /// Nullable, and DataContractSerializer skips the constructor, so after deserialization
        /// either field can be null.
        /// </summary>
        [DataMember(Name = "TimeStamp")]
        public DateTime? TimeStamp;

        [DataMember(Name = "MarkerList")]
        public List<LiveMarkerItem> LiveMarkerList;

        /// <summary>
        /// The list is stored by reference, so later changes made by the caller are visible through
        /// this container.
        /// </summary>
        public LiveMarkerListContainer(DateTime timeStamp, List<LiveMarkerItem> lstLiveMarkers)
        {
            TimeStamp = timeStamp;
            LiveMarkerList = lstLiveMarkers;
        }
    }
}
