/*
 * Hosts the pages: two list boxes form a main and a sub menu, and the selected item's page is
 * shown in PageFrame. The window implements IWindow so pages can set its title and cover it with a
 * wait screen. The constructor fills the menus and navigates to the start page before it hooks
 * SelectionChanged. The wait screen fields are shared by the show, hide and change calls and by
 * the cancel button, and a show counter keeps a delayed hide from closing a screen that was shown
 * after it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Talmevio.AppConstructionKit.AppPage;
using Talmevio.AppConstructionKit.Navigation;

namespace Example
{
    /// <summary>
    /// The host's part: the window title, the wait screen and the navigation menu over a frame.
    /// </summary>
    public partial class MainWindow : Window, IWindow
    {
        private NavigationMenu m_NavigationMenu;
        private NotifyWaitScreenAbort m_WaitScreenAbortCallback;
        /// <summary>
        /// Local time before which a hide waits, unless it is told to ignore it. For example, a
        /// screen shown at 0 ms with 500 and hidden at 200 ms waits 300 ms more before the hide.
        /// </summary>
        private DateTime m_WaitScreenMinimumEnd;
        /// <summary>
        /// Counts every show, so a hide can tell whether another show came during its wait.
        /// </summary>
        private int m_nWaitScreensShown;

        public MainWindow()
        {
            InitializeComponent();
            m_NavigationMenu = new NavigationMenu(MainMenuList, SubMenuList);
            // Each page is constructed once here and navigated to again on later selections.
            m_NavigationMenu.MainMenu.AddMenuItem(new NavigationMenuItem("Demo", "Demo", "The demo page", null, new DemoPage()));
            m_NavigationMenu.MainMenu.AddMenuItem(new NavigationMenuItem("About", "About", "About the example", null,
                new AppPageBase() { Content = new TextBlock() { Text = "The example of the Talmevio App Construction Kit.", Margin = new Thickness(10) } }));
            m_NavigationMenu.SubMenu.AddMenuItem(new NavigationMenuItem("Details", "Details", "More about it", null,
                new AppPageBase() { Content = new TextBlock() { Text = "One sub menu item.", Margin = new Thickness(10) } }));
            m_NavigationMenu.MainMenu.DefineAsStartItem("Demo");
            m_NavigationMenu.MainMenu.Activate(m_NavigationMenu.MenuStartItem);
            PageFrame.Navigate(m_NavigationMenu.MenuStartItem.LinkPage);
            // Hooked only now, so activating the start item does not navigate a second time.
            MainMenuList.SelectionChanged += MenuList_SelectionChanged;
            SubMenuList.SelectionChanged += MenuList_SelectionChanged;
        }

        /// <summary>
        /// Shows the selected item's page once the page agrees to be loaded.
        /// </summary>
        private async void MenuList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigationMenuItem item = ((ListBox)sender).SelectedItem as NavigationMenuItem;
            // Null when the list's selection is cleared. Selecting the page that is already shown
            // does nothing.
            if (item == null || item.LinkPage == PageFrame.Content)
            {
                return;
            }
            // A page that answers false keeps the current page shown. The cast throws for a linked
            // page that is not an AppPageBase.
            if (await ((AppPageBase)item.LinkPage).NotifyForLoading(item.Name))
            {
                // Activating clears the other level's selection.
                (sender == MainMenuList ? m_NavigationMenu.MainMenu : m_NavigationMenu.SubMenu).Activate(item);
                PageFrame.Navigate(item.LinkPage);
            }
        }

        #region IWindow

        public string WindowTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        public void ShowWaitScreen(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback)
        {
            m_nWaitScreensShown++;
            m_WaitScreenMinimumEnd = DateTime.Now.AddMilliseconds(minimumDisplayTimeInMS);
            m_WaitScreenAbortCallback = abortCallback;
            WaitScreenMessage.Text = msgToDisplay;
            WaitScreenCancelButton.Visibility = (abortCallback != null) ? Visibility.Visible : Visibility.Collapsed;
            WaitScreen.Visibility = Visibility.Visible;
        }

        public async void HideWaitScreen(bool ignoreMinimumDisplayTime)
        {
            int nWaitScreensShown = m_nWaitScreensShown;
            TimeSpan remaining = m_WaitScreenMinimumEnd - DateTime.Now;
            if (!ignoreMinimumDisplayTime && remaining > TimeSpan.Zero)
            {
                await Task.Delay(remaining);
            }
            // A wait screen shown during the delay stays until its own hide.
            if (nWaitScreensShown == m_nWaitScreensShown)
            {
                WaitScreen.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Goes through ShowWaitScreen, so it also counts as a new show. A hide still waiting from
        /// before the change therefore leaves the screen up.
        /// </summary>
        public Task ChangeWaitScreenMessage(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback)
        {
            ShowWaitScreen(msgToDisplay, minimumDisplayTimeInMS, abortCallback);
            return Task.CompletedTask;
        }

        private void WaitScreenCancelButton_Click(object sender, RoutedEventArgs e)
        {
            m_WaitScreenAbortCallback?.Invoke();
        }

        #endregion IWindow
    }
}
