/*
 * A serializable marker item built on a note item, adding the state a marker list binds to: a
 * symbol glyph and font, a background and remove icon driven by removability, a text scroll bar
 * driven by activity, an item height and formatted timestamps. Setters store the value and raise a
 * change notification, and some first set a dependent property. Of the fields declared here, only
 * the symbol text, frame index and label are data members, and the deserialization hook puts back
 * defaults a stored item may lack.
 */
using Helpers;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VisuPress.CoreTypes;
using VisuPress.Helpers;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// The contract name is given explicitly, so the stored name stays LiveMarkerItem whatever the
    /// class's namespace.
    /// </summary>
    [DataContract(Name = "LiveMarkerItem")]
    public class LiveMarkerItem : NoteItemCore, IMarkerItem
    {
        public LiveMarkerItem(LiveMarkerItem other) : base(other)
        {
            // Identity and version are copied into the fields, so the copy has the source's Id and
            // Version.
            m_guid = other.Id;
            m_Version = other.Version;
            CreationDateTime = other.CreationDateTime;
            LastChangedDateTime = other.LastChangedDateTime;
            RemoveIconVisibility = other.RemoveIconVisibility;
            // IsRemoveable is set after RemoveIconVisibility and its setter overwrites the icon
            // visibility, so the copy's icon follows its removability: a source with IsRemoveable
            // false gets Hidden even if its icon was Visible.
            IsRemoveable = other.IsRemoveable;

            IsMarker = other.IsMarker;
            MarkerType = other.MarkerType;
            SymbolText = other.SymbolText;
        }

        public LiveMarkerItem() : base()
        {
            MarkerType = MarkerType.LiveItem;
        }

        public LiveMarkerItem(string strLabel, string strText) : base(strText)
        {
            // The label goes straight into its field, raising no notification; the text is handed
            // to the base constructor.
            m_Label = strLabel;
            MarkerType = MarkerType.LiveItem;
        }

        public override string LastChangedDateTimeString
        {
            get
            {
                // "G" is the general date with long time pattern of the current thread's culture,
                // applied after conversion to local time.
                string strFormat = "G";
                return m_LastChangedDateTime.ToLocalTime().ToString(strFormat, Thread.CurrentThread.CurrentCulture);
            }
        }
        public override string CreationDateTimeString
        {
            get
            {
                // Custom pattern: abbreviated day name, day without leading zero, abbreviated
                // month, then 24-hour time with milliseconds; the day and month names follow the
                // current thread's culture.
                string strFormat = "ddd d MMM HH:mm:ss.fff";
                return m_CreationDateTime.ToLocalTime().ToString(strFormat, Thread.CurrentThread.CurrentCulture);
            }
        }

        public override string Label
        {
            get
            {
                return m_Label;
            }
            set
            {
                m_Label = value;
                NotifyPropertyChanged("Label");
            }
        }

        public System.Windows.Media.FontFamily SymbolFont
        {
            get { return new FontFamily("Segoe MDL2 Assets"); }
        }

        public virtual SolidColorBrush TextBackgroundColor
        {
            get
            {
                // Removable items get a slightly grey WhiteSmoke background and others plain
                // White; each read returns a new brush.
                if (IsRemoveable)
                    return new SolidColorBrush(System.Windows.Media.Colors.WhiteSmoke);

                return new SolidColorBrush(System.Windows.Media.Colors.White);
            }
        }

        protected Visibility m_visRemoveIconVisibility = Visibility.Visible;
        public virtual Visibility RemoveIconVisibility
        {
            get
            {
                return m_visRemoveIconVisibility;
            }
            set
            {
                m_visRemoveIconVisibility = value;
                NotifyPropertyChanged("RemoveIconVisibility");
            }
        }

        protected bool m_bIsRemoveable = true;
        public virtual bool IsRemoveable
        {
            get
            {
                return m_bIsRemoveable;
            }
            set
            {
                m_bIsRemoveable = value;
                // True shows the remove icon; false sets it to Hidden, which keeps the icon's
                // layout space. The icon visibility notification is raised before IsRemoveable's
                // own.
                if (m_bIsRemoveable)
                    RemoveIconVisibility = Visibility.Visible;
                else
                    RemoveIconVisibility = Visibility.Hidden;

                NotifyPropertyChanged("IsRemoveable");
            }
        }

        protected bool m_bIsActive = false;
        public virtual bool IsActive
        {
            get
            {
                return m_bIsActive;
            }
            set
            {
                m_bIsActive = value;
                // An active item shows its text scroll bar as needed (Auto); an inactive one hides
                // it.
                if (m_bIsActive)
                    ItemTextScrollBarVisibility = ScrollBarVisibility.Auto;
                else
                    ItemTextScrollBarVisibility = ScrollBarVisibility.Hidden;

                NotifyPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Fixed at 60 unless a derived class changes the field; ItemHeight starts at 0 until it is
        /// set.
        /// </summary>
        protected double m_ItemHeightDefault = 60;
        public virtual double ItemHeightDefault
        {
            get { return m_ItemHeightDefault; }
        }

        protected double m_ItemHeight;
        public virtual double ItemHeight
        {
            get { return m_ItemHeight; }
            set
            {
                m_ItemHeight = value;
                NotifyPropertyChanged("ItemHeight");
            }
        }

        protected ScrollBarVisibility m_ItemTextScrollBarVisibility = ScrollBarVisibility.Hidden;
        public virtual ScrollBarVisibility ItemTextScrollBarVisibility
        {
            get { return m_ItemTextScrollBarVisibility; }
            set
            {
                m_ItemTextScrollBarVisibility = value;
                NotifyPropertyChanged("ItemTextScrollBarVisibility");
            }
        }

        [DataMember(Name = "SymbolText")]
        protected string m_SymbolText = "\uE840";
        public string SymbolText
        {
            get { return m_SymbolText; }
            set
            {
                m_SymbolText = value;
                NotifyPropertyChanged("SymbolText");
            }
        }

        [DataMember(Name = "FrameIndex")]
        protected int m_FrameIndex = -1;

        public override int FrameIndex
        {
            get
            {
                return m_FrameIndex;
            }
            set
            {
                m_FrameIndex = value;
                NotifyPropertyChanged("FrameIndex");
            }
        }

        /// <summary>
        /// Serialized under the name "Label".
        /// </summary>
        [DataMember(Name = "Label")]
        protected string m_Label = "";

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {}

        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            if (m_SymbolText == null || m_SymbolText == "")
                m_SymbolText = "\uE840";

            // A stored NoItem marker type becomes LiveItem, set through the property rather than
            // the field.
            if (m_MarkerType == MarkerType.NoItem)
                MarkerType = MarkerType.LiveItem;
        }
    }
}
