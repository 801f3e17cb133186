/*
 * Checks three duties of AppPageBase through a small page type: keeping the main window's title in
 * step with the loaded file name, reading string and string-list resources named by ITranslation,
 * and passing on what async Loading and Unloading handlers answer. Each test body runs inside
 * WpfApp.Run, and the main window is reached through Application.Current.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Talmevio.AppConstructionKit.AppPage;
using VisuPress.Helpers;
using Xunit;

namespace Tests
{
    public class AppPageBaseTests
    {
        /// <summary>
        /// A host's page that loads files; its strings are in Properties/TestPage.resx.
        /// </summary>
        private class TestPage : AppPageBase, ILoadFiles, ITranslation
        {
            private string m_strCurrentLoadedFilename = "";

            public TestPage()
            {
                // The name given here is expected to open the window title as "Test - ".
                Init("Test");
            }

            public string TranslationResourceName
            {
                get { return "TestPage.resx"; }
            }

            public string CurrentLoadedFilename
            {
                get { return m_strCurrentLoadedFilename; }
                set
                {
                    m_strCurrentLoadedFilename = value;
                    // Raising the change is what lets the title follow, and each test checks the
                    // title right after the assignment.
                    NotifyPropertyChanged("CurrentLoadedFilename");
                }
            }
        }

        [Fact]
        public Task WindowTitleFollowsTheLoadedFile() => WpfApp.Run(() =>
        {
            TestPage page = new TestPage();
            IWindow window = (IWindow)Application.Current.MainWindow;
            Assert.StartsWith("Test - ", window.WindowTitle);
            // Whatever follows the page prefix is kept as the app's own title, so the checks below
            // hold for any app name.
            string strAppTitle = window.WindowTitle.Substring("Test - ".Length);

            page.CurrentLoadedFilename = "recipe1";
            // With "recipe1" loaded, the title becomes "Test - recipe1 - " plus that app title.
            Assert.Equal("Test - recipe1 - " + strAppTitle, window.WindowTitle);

            page.CurrentLoadedFilename = "";
            Assert.Equal("Test - " + strAppTitle, window.WindowTitle);
            return Task.CompletedTask;
        });

        [Fact]
        public Task ReadsThePageStringResources() => WpfApp.Run(() =>
        {
            TestPage page = new TestPage();

            Assert.Equal("Hello", page.GetPageStringResource("Greeting"));
            Assert.Equal(new List<string>() { "red", "green", "blue" }, page.GetPageStringListResource("Colours"));
            // An unknown key is expected to give an empty string.
            Assert.Equal("", page.GetPageStringResource("Missing"));
            return Task.CompletedTask;
        });

        [Fact]
        public Task LoadingAndUnloadingAnswerWhatTheAsyncHandlersAnswer() => WpfApp.Run(async () =>
        {
            TestPage page = new TestPage();
            page.Loading += async (sender, strNewPageName) =>
            {
                await Task.Delay(50);
                return false;
            };
            page.Unloading += async (sender, strNewPageName) =>
            {
                await Task.Delay(50);
                return false;
            };

            // Both calls await the handlers, which answer false only after a delay, so a false
            // result shows the async answer is awaited and used.
            Assert.False(await page.NotifyForLoading("Test"));
            Assert.False(await page.NotifyForUnloading("Other"));
        });
    }
}
