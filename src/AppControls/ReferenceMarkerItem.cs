/*
 * Models a reference marker: a LiveMarkerItem whose type (left, right or unknown), location,
 * sensor value and unit, unique label and linked co-marker ids are mirrored into a
 * ReferenceMarkerData object kept in the inherited Tag. Each property setter updates its backing
 * field, writes that field and other backing fields into the shared ReferenceMarkerData, stores
 * the data back into Tag and raises a change notification, so Tag carries the current values for
 * code that reads it. The reverse path, InitReferenceMarkerDataFromTag, adopts a
 * ReferenceMarkerData already in Tag and fills the backing fields from it; the constructors and
 * deserialization call it as their last marker step. Items can also be built from a RemarkItem,
 * whose Tag may hold the marker type alone or a full ReferenceMarkerData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Controls;
using VisuPress.CoreTypes;

namespace Talmevio.AppConstructionKit.AppControls
{
    [DataContract(Name = "ReferenceMarkerItem")]
    public class ReferenceMarkerItem : LiveMarkerItem, IReferenceMarkerItem, ICloneable
    {
        private float m_fSensorValue;

        /// <summary>
        /// Single data object that is placed into Tag once a setter runs or
        /// InitReferenceMarkerDataFromTag adopts Tag; the fields below are its working copies.
        /// </summary>
        protected ReferenceMarkerData m_RefMarkerData = new ReferenceMarkerData();

        protected ReferenceMarkerType m_eReferenceMarkerType = ReferenceMarkerType.Unknown;

        private ReferencePoint m_Location = new ReferencePoint();

        private string m_SensorValueUnit = "";

        /// <summary>
        /// The marker data always receives a fresh copy of this list, so changes made directly
        /// through this list reach the data only when a copy is written again.
        /// </summary>
        private List<Guid> m_CoMarkerIds = new List<Guid>();
        
        /// <summary>
        /// MarkerType is set before Tag is read, so the item is a reference marker even when Tag
        /// holds no ReferenceMarkerData and nothing is adopted.
        /// </summary>
        public ReferenceMarkerItem()
        {
            MarkerType = MarkerType.ReferenceMarker;
            InitReferenceMarkerDataFromTag();
        }

        public ReferenceMarkerItem(string strLabel, string strText)
            : base(strLabel, strText)
        {
            MarkerType = MarkerType.ReferenceMarker;
            InitReferenceMarkerDataFromTag();
        }

        public ReferenceMarkerItem(string strLabel, string strText, ReferenceMarkerType refMarkerType)
            : base(strLabel, strText)
        {
            MarkerType = MarkerType.ReferenceMarker;
            ReferenceMarkerType = refMarkerType;
            InitReferenceMarkerDataFromTag();
        }

        /// <summary>
        /// Each setter call below writes into m_RefMarkerData and Tag, so
        /// InitReferenceMarkerDataFromTag at the end finds that same object in Tag and reads the
        /// just-set values back into the fields.
        /// </summary>
        public ReferenceMarkerItem(string strLabel, string strText, ReferenceMarkerType refMarkerType, ReferencePoint refMarkerPosition, float sensorValue, string sensorValueUnit)
            : base(strLabel, strText)
        {
            MarkerType = MarkerType.ReferenceMarker;
            ReferenceMarkerType = refMarkerType;
            Location = refMarkerPosition;
            SensorValue = sensorValue;
            SensorValueUnit = sensorValueUnit;
            InitReferenceMarkerDataFromTag();
        }

        public ReferenceMarkerItem(string strLabel, string strText, ReferenceMarkerType refMarkerType, ReferencePoint refMarkerPosition, float sensorValue, string sensorValueUnit, List<Guid> coMarkerIds)
            : base(strLabel, strText)
        {
            // Ids are set before the other setters run so each of them writes this list into the
            // marker data; a null list leaves the empty default in place.
            if (coMarkerIds != null)
            {
                this.CoMarkerIds = new List<Guid>(coMarkerIds);
            }
            MarkerType = MarkerType.ReferenceMarker;
            ReferenceMarkerType = refMarkerType;
            Location = refMarkerPosition;
            SensorValue = sensorValue;
            SensorValueUnit = sensorValueUnit;
            InitReferenceMarkerDataFromTag();
        }

        // Copy constructor.
        public ReferenceMarkerItem(ReferenceMarkerItem other)
            : base(other)
        {
            // The clone keeps the source's Id and Version, so it stands for the same marker rather
            // than a new one; the co-marker list is copied so later link changes on either item do
            // not reach the other's list.
            this.m_guid = other.Id;
            this.m_Version = other.Version;
            this.CreationDateTime = other.CreationDateTime;
            this.LastChangedDateTime = other.LastChangedDateTime;
            this.RemoveIconVisibility = other.RemoveIconVisibility;
            this.IsRemoveable = other.IsRemoveable;
            this.IsMarker = other.IsMarker;
            this.MarkerType = other.MarkerType;
            this.SymbolText = other.SymbolText;
            this.Label = other.Label;
            this.Text = other.Text;
            this.Tag = other.Tag;
            if (other.CoMarkerIds != null)
            {
                this.CoMarkerIds = new List<Guid>(other.CoMarkerIds);
            }
            this.ReferenceMarkerType = other.ReferenceMarkerType;
            this.Location = other.Location;
            this.SensorValue = other.SensorValue;
            this.SensorValueUnit = other.SensorValueUnit;
            this.FrameIndex = other.FrameIndex;
        }

        /// <summary>
        /// Gives the same result as TypedClone, typed as object for ICloneable.
        /// </summary>
        public object Clone()
        {
            return TypedClone();
        }

        public ReferenceMarkerItem TypedClone()
        {
            ReferenceMarkerItem clone = new ReferenceMarkerItem(this);
            return clone;
        }

        /// <summary>
        /// Returns Label, which holds the UniqueLabel whenever one was taken from marker data.
        /// </summary>
        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Converts a generic RemarkItem into a reference marker: its identity, timestamps and
        /// display fields first, then its marker type, and, when its Tag holds a
        /// ReferenceMarkerData, its location, sensor value, unit, co-marker ids and unique label.
        /// </summary>
        public ReferenceMarkerItem(RemarkItem remarkItem)
        {
            m_guid = remarkItem.Id;
            m_Version = remarkItem.Version;
            CreationDateTime = remarkItem.CreationDateTime;
            LastChangedDateTime = remarkItem.LastChangedDateTime;
            RemoveIconVisibility = remarkItem.RemoveIconVisibility;
            IsRemoveable = remarkItem.IsRemoveable;
            IsMarker = remarkItem.IsMarker;
            MarkerType = remarkItem.MarkerType;
            SymbolText = remarkItem.SymbolText;
            Label = remarkItem.Label;
            Text = remarkItem.Text;
            Tag = remarkItem.Tag;
            // The type stays Unknown when the remark is neither left nor right, for example when
            // its MarkerType is not ReferenceMarker.
            if (IsLeftReferenceMarker(remarkItem))
            {
                ReferenceMarkerType = ReferenceMarkerType.Left;
            }
            else if (IsRightReferenceMarker(remarkItem))
            {
                ReferenceMarkerType = ReferenceMarkerType.Right;
            }

            // Reads remarkItem.Tag rather than this item's Tag because the ReferenceMarkerType
            // setter above may already have replaced this item's Tag with its own marker data; the
            // exact type check excludes subclasses.
            if(remarkItem.Tag != null)
            {
                if (remarkItem.Tag.GetType() == typeof(ReferenceMarkerData))
                {
                    Location = ((ReferenceMarkerData)remarkItem.Tag).Location;
                    SensorValue = ((ReferenceMarkerData)remarkItem.Tag).SensorValue;
                    SensorValueUnit = ((ReferenceMarkerData)remarkItem.Tag).SensorValueUnit;
                    CoMarkerIds = new List<Guid>(((ReferenceMarkerData)remarkItem.Tag).CoMarkerIds);
                    // The unique label from the marker data overrides the Label copied above.
                    Label = ((ReferenceMarkerData)remarkItem.Tag).UniqueLabel;
                }
            }
            AccountNumber = remarkItem.AccountNumber;
            Text = remarkItem.Text;
        }

        /// <summary>
        /// Adopts a ReferenceMarkerData found in Tag as this item's shared data object and copies
        /// its values straight into the backing fields, bypassing the setters so Tag is not
        /// rewritten and no change notifications are raised. Nothing changes when Tag holds any
        /// other type.
        /// </summary>
        protected void InitReferenceMarkerDataFromTag()
        {
            if (Tag.GetType() == typeof(ReferenceMarkerData))
            {
                m_RefMarkerData = (ReferenceMarkerData)Tag;
                if (m_RefMarkerData != null)
                {
                    m_eReferenceMarkerType = m_RefMarkerData.ReferenceMarkerType;
                    m_Label = m_RefMarkerData.UniqueLabel;
                    m_Location = m_RefMarkerData.Location;
                    m_fSensorValue = m_RefMarkerData.SensorValue;
                    m_SensorValueUnit = m_RefMarkerData.SensorValueUnit;
                    // Copied, so the item's list and the data object's list are separate
                    // instances.
                    m_CoMarkerIds = new List<Guid>(m_RefMarkerData.CoMarkerIds);
                }
            }
        }

        public ReferenceMarkerType ReferenceMarkerType
        {
            get { return m_eReferenceMarkerType; }
            // Each setter in this class follows this pattern: store the value, write it and other
            // backing fields into m_RefMarkerData, put that object into Tag, then notify.
            set
            {
                m_eReferenceMarkerType = value;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                // A null list is not written, so the data object keeps its previous co-marker ids.
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.UniqueLabel = m_Label;
                m_RefMarkerData.Location = m_Location;
                m_RefMarkerData.SensorValue = m_fSensorValue;
                m_RefMarkerData.SensorValueUnit = m_SensorValueUnit;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("ReferenceMarkerType");
            }
        }

        public ReferencePoint Location
        {
            get { return m_Location; }
            set
            {
                m_Location = value;
                m_RefMarkerData.Location = m_Location;
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.UniqueLabel = m_Label;
                m_RefMarkerData.SensorValue = m_fSensorValue;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("Location");
            }
        }

        public float SensorValue
        {
            get { return m_fSensorValue; }
            set
            {
                m_fSensorValue = value;
                m_RefMarkerData.SensorValue = m_fSensorValue;
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.SensorValueUnit = m_SensorValueUnit;
                m_RefMarkerData.UniqueLabel = m_Label;
                m_RefMarkerData.Location = m_Location;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("SensorValue");
            }
        }

        public string SensorValueUnit
        {
            get { return m_SensorValueUnit; }
            set
            {
                m_SensorValueUnit = value;
                m_RefMarkerData.SensorValueUnit = m_SensorValueUnit;
                m_RefMarkerData.SensorValue = m_fSensorValue;
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.UniqueLabel = m_Label;
                m_RefMarkerData.Location = m_Location;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("SensorValueUnit");
            }
        }

        /// <summary>
        /// The getter hands out the live list; the setter keeps the given instance, null included,
        /// and writes only a copy into the marker data.
        /// </summary>
        public List<Guid> CoMarkerIds
        {
            get { return m_CoMarkerIds; }
            set
            {
                m_CoMarkerIds = value;
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.UniqueLabel = m_Label;
                m_RefMarkerData.SensorValue = m_fSensorValue;
                m_RefMarkerData.SensorValueUnit = m_SensorValueUnit;
                m_RefMarkerData.Location = m_Location;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("CoMarkerIds");
            }
        }

        /// <summary>
        /// Adds the other marker's Id once; a repeated call finds it present and does nothing. The
        /// list is changed through the getter, not the setter, so the copy in m_RefMarkerData is
        /// refreshed here; Tag is not reassigned and no change notification is raised.
        /// </summary>
        public void LinkAsCoMarker(ReferenceMarkerItem coRefMarker)
        {
            if (coRefMarker == null)
            {
                return;
            }

            if (!CoMarkerIds.Contains(coRefMarker.Id))
            {
                CoMarkerIds.Add(coRefMarker.Id);
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
            }
        }

        /// <summary>
        /// Mirror of LinkAsCoMarker: removes the Id when present and refreshes the copy in the
        /// marker data; a null or unlinked marker leaves everything unchanged.
        /// </summary>
        public void UnlinkCoMarker(ReferenceMarkerItem coRefMarker)
        {
            if (coRefMarker == null)
            {
                return;
            }

            if (CoMarkerIds.Contains(coRefMarker.Id))
            {
                CoMarkerIds.Remove(coRefMarker.Id);
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
            }
        }

        /// <summary>
        /// Compares by Id only, so a clone made by TypedClone counts as the same linked marker;
        /// null gives false.
        /// </summary>
        public bool IsLinkedAsCoMarker(ReferenceMarkerItem refMarker)
        {
            if (refMarker == null)
            {
                return false;
            }

            return CoMarkerIds.Contains(refMarker.Id);
        }
        
        /// <summary>
        /// Same check for callers that hold only an id.
        /// </summary>
        public bool IsLinkedAsCoMarker(Guid id)
        {
            return CoMarkerIds.Contains(id);
        }


        /// <summary>
        /// Overrides the base Label so a rename also lands in the marker data's UniqueLabel and in
        /// Tag.
        /// </summary>
        public override string Label
        {
            get { return m_Label; }
            set
            {
                m_Label = value;
                m_RefMarkerData.UniqueLabel = m_Label;
                if (m_CoMarkerIds != null)
                {
                    m_RefMarkerData.CoMarkerIds = new List<Guid>(m_CoMarkerIds);
                }
                m_RefMarkerData.SensorValue = m_fSensorValue;
                m_RefMarkerData.SensorValueUnit = m_SensorValueUnit;
                m_RefMarkerData.Location = m_Location;
                m_RefMarkerData.ReferenceMarkerType = m_eReferenceMarkerType;
                Tag = m_RefMarkerData;
                NotifyPropertyChanged("Label");
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
        }

        /// <summary>
        /// Runs after data contract deserialization, which does not call constructors, so defaults
        /// are restored here before the marker data is read from the deserialized Tag.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            // A missing or empty symbol gets the default symbol character.
            if (m_SymbolText == null || m_SymbolText == "")
            {
                m_SymbolText = "\uE840";
            }

            if (m_MarkerType == MarkerType.NotInitialized)
            {
                MarkerType = MarkerType.ReferenceMarker;
            }
            InitReferenceMarkerDataFromTag();
            // For a left marker the setter is run again, which writes the adopted values back into
            // the marker data and Tag and raises a ReferenceMarkerType change notification.
            if (m_eReferenceMarkerType == ReferenceMarkerType.Left)
            {
                ReferenceMarkerType = ReferenceMarkerType.Left;
            }
        }

        /// <summary>
        /// Accepts three Tag forms: the enum itself, a plain int, or a ReferenceMarkerData; any
        /// other Tag, a null Tag or a MarkerType other than ReferenceMarker gives false.
        /// </summary>
        public static bool IsLeftReferenceMarker(RemarkItem remarkItem)
        {
            if (remarkItem.MarkerType == MarkerType.ReferenceMarker && remarkItem.Tag != null)
            {
                // A boxed int is unboxed straight to the enum, so a stored numeric value is
                // compared as that enum member.
                if (remarkItem.Tag.GetType() == typeof(ReferenceMarkerType) || remarkItem.Tag.GetType() == typeof(int))
                {
                    return (ReferenceMarkerType)remarkItem.Tag == ReferenceMarkerType.Left;
                }
                else if (remarkItem.Tag.GetType() == typeof(ReferenceMarkerData))
                {
                    return ((ReferenceMarkerData)remarkItem.Tag).ReferenceMarkerType == ReferenceMarkerType.Left;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Same three Tag forms as IsLeftReferenceMarker, tested against Right.
        /// </summary>
        public static bool IsRightReferenceMarker(RemarkItem remarkItem)
        {
            if (remarkItem.MarkerType == MarkerType.ReferenceMarker && remarkItem.Tag != null)
            {
                if (remarkItem.Tag.GetType() == typeof(ReferenceMarkerType) || remarkItem.Tag.GetType() == typeof(int))
                {
                    return (ReferenceMarkerType)remarkItem.Tag == ReferenceMarkerType.Right;
                }
                else if (remarkItem.Tag.GetType() == typeof(ReferenceMarkerData))
                {
                    return ((ReferenceMarkerData)remarkItem.Tag).ReferenceMarkerType == ReferenceMarkerType.Right;
                }
            }
            return false;
        }
    }
}
