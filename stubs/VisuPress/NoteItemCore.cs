// Stand-in for the maker's core library (VisuPress.CoreTypes), which no package registry serves:
// the base of every note and marker item, with its identity, times, texts and Tag.
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VisuPress.CoreTypes
{
    /// <summary>
    /// Base item. Label is not a data member: ReferenceMarkerItem's Label setter writes into its
    /// mirror, which does not exist yet while an item is loaded; it takes its label back from Tag.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ReferenceMarkerData))]
    public class NoteItemCore : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [DataMember(Name = "Id")]
        protected Guid m_guid = Guid.NewGuid();

        [DataMember(Name = "Version")]
        protected double m_Version;

        [DataMember(Name = "CreationDateTime")]
        protected DateTime m_CreationDateTime = DateTime.UtcNow;

        [DataMember(Name = "LastChangedDateTime")]
        protected DateTime m_LastChangedDateTime = DateTime.UtcNow;

        [DataMember(Name = "MarkerType")]
        protected MarkerType m_MarkerType;

        [DataMember(Name = "Text")]
        private string m_strText = "";

        /// <summary>
        /// An empty string until set, so Tag.GetType() works right after construction.
        /// </summary>
        [DataMember(Name = "Tag")]
        private object m_Tag = "";

        [DataMember(Name = "AccountNumber")]
        private string m_strAccountNumber = "";

        [DataMember(Name = "IsMarker")]
        private bool m_bIsMarker;

        private string m_strLabel = "";
        private int m_nFrameIndex = -1;

        public NoteItemCore()
        {
        }

        public NoteItemCore(string text)
        {
            m_strText = text;
        }

        /// <summary>
        /// Copies the contents only; derived copy constructors copy identity, times and type.
        /// </summary>
        public NoteItemCore(NoteItemCore other)
        {
            Text = other.Text;
            Label = other.Label;
            Tag = other.Tag;
            AccountNumber = other.AccountNumber;
            FrameIndex = other.FrameIndex;
        }

        public Guid Id
        {
            get { return m_guid; }
        }

        public double Version
        {
            get { return m_Version; }
        }

        public DateTime CreationDateTime
        {
            get { return m_CreationDateTime; }
            set
            {
                m_CreationDateTime = value;
                NotifyPropertyChanged("CreationDateTime");
            }
        }

        public DateTime LastChangedDateTime
        {
            get { return m_LastChangedDateTime; }
            set
            {
                m_LastChangedDateTime = value;
                NotifyPropertyChanged("LastChangedDateTime");
            }
        }

        public virtual string CreationDateTimeString
        {
            get { return m_CreationDateTime.ToLocalTime().ToString(); }
        }

        public virtual string LastChangedDateTimeString
        {
            get { return m_LastChangedDateTime.ToLocalTime().ToString(); }
        }

        public virtual string Label
        {
            get { return m_strLabel; }
            set
            {
                m_strLabel = value;
                NotifyPropertyChanged("Label");
            }
        }

        public string Text
        {
            get { return m_strText; }
            set
            {
                m_strText = value;
                NotifyPropertyChanged("Text");
            }
        }

        public object Tag
        {
            get { return m_Tag; }
            set
            {
                m_Tag = value;
                NotifyPropertyChanged("Tag");
            }
        }

        public string AccountNumber
        {
            get { return m_strAccountNumber; }
            set
            {
                m_strAccountNumber = value;
                NotifyPropertyChanged("AccountNumber");
            }
        }

        public bool IsMarker
        {
            get { return m_bIsMarker; }
            set
            {
                m_bIsMarker = value;
                NotifyPropertyChanged("IsMarker");
            }
        }

        public MarkerType MarkerType
        {
            get { return m_MarkerType; }
            set
            {
                m_MarkerType = value;
                NotifyPropertyChanged("MarkerType");
            }
        }

        public virtual int FrameIndex
        {
            get { return m_nFrameIndex; }
            set
            {
                m_nFrameIndex = value;
                NotifyPropertyChanged("FrameIndex");
            }
        }
    }
}
