/*
 * Describes one navigation menu entry: a name that serves as its key in a menu handler, a display
 * label, tooltip and icon, enabled and visibility flags, and an optional page it links to. Each
 * setter stores the value and raises PropertyChanged so bound views update. The menu level the
 * entry belongs to is written by the handler's AddMenuItem.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Talmevio.AppConstructionKit.Navigation
{
    public class NavigationMenuItem : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// True only for items built with the full constructor; setting the properties later on a
        /// parameterless-built item leaves it false.
        /// </summary>
        protected bool m_bIsInitialized = false;

        public bool IsInitialized => m_bIsInitialized;

        public NavigationMenuItem()
        {
            m_bIsInitialized = false;
        }

        public NavigationMenuItem(
                string name, string label, string tooltip, ImageSource icon, Page linkPage = null)
        {
            Name = name;
            ItemLabel = label;
            ItemTooltip = tooltip;
            ItemIcon = icon;
            LinkPage = linkPage;
            m_bIsInitialized = true;
        }

        private string m_strItemName = "";
        /// <summary>
        /// Handlers key their dictionary by the Name at the time of adding. Renaming an added item
        /// is not reflected there, so lookups by the new name fail and RemoveMenuItem looks under
        /// the new name.
        /// </summary>
        public string Name
        {
            get { return m_strItemName; }
            set
            {
                m_strItemName = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string m_strItemLabel = "";
        public string ItemLabel
        {
            get { return m_strItemLabel; }
            set
            {
                m_strItemLabel = value;
                NotifyPropertyChanged("ItemLabel");
            }
        }

        private string m_strItemTooltip = "";
        public string ItemTooltip
        {
            get { return m_strItemTooltip; }
            set
            {
                m_strItemTooltip = value;
                NotifyPropertyChanged("ItemTooltip");
            }
        }

        private ImageSource m_ItemIcon = null;
        public ImageSource ItemIcon
        {
            get { return m_ItemIcon; }
            set
            {
                m_ItemIcon = value;
                NotifyPropertyChanged("ItemIcon");
            }
        }

        private bool m_ItemIsEnabled = true;
        public bool IsEnabled
        {
            get { return m_ItemIsEnabled; }
            set
            {
                m_ItemIsEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Starts as Visible, the zero value of the enum.
        /// </summary>
        private Visibility m_ItemVisibility;
        public Visibility Visibility
        {
            get { return m_ItemVisibility; }
            set
            {
                m_ItemVisibility = value;
                NotifyPropertyChanged("Visibility");
            }
        }

        private Page m_LinkPage = null;
        public Page LinkPage
        {
            get { return m_LinkPage; }
            set
            {
                m_LinkPage = value;
                NotifyPropertyChanged("LinkPage");
            }
        }

        /// <summary>
        /// Set by AddMenuItem; adding the same item to the other handler overwrites it with that
        /// handler's MenuType.
        /// </summary>
        internal MenuType m_ItemMenuType;
        public MenuType ItemIsPartOf
        {
            get { return m_ItemMenuType; }
        }
    }
}
