using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Talmevio.AppConstructionKit.AppPage;

namespace Tests
{
    /// <summary>
    /// The one WPF application of a test run, on an STA thread of its own, with a shown main window
    /// that implements IWindow as a host's does. Test classes that run at once share it: their
    /// bodies run on its thread one after another.
    /// </summary>
    public class WpfApp : Application
    {
        private static readonly Lazy<WpfApp> m_App = new Lazy<WpfApp>(Start);
        private static readonly SemaphoreSlim m_Gate = new SemaphoreSlim(1);

        private static WpfApp Start()
        {
            TaskCompletionSource<WpfApp> started = new TaskCompletionSource<WpfApp>();
            Thread thread = new Thread(() =>
            {
                WpfApp app = new WpfApp() { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                app.MainWindow = new HostWindow();
                app.MainWindow.Show();
                started.SetResult(app);
                app.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return started.Task.Result;
        }

        /// <summary>
        /// Runs a test's body on the application's thread once no other body runs; the windows it
        /// leaves open are closed after it.
        /// </summary>
        public static async Task Run(Func<Task> body)
        {
            WpfApp app = m_App.Value;
            await m_Gate.WaitAsync();
            try
            {
                await await app.Dispatcher.InvokeAsync(async () =>
                {
                    try
                    {
                        await body();
                    }
                    finally
                    {
                        foreach (Window window in app.Windows.OfType<Window>().Where(window => window != app.MainWindow).ToList())
                        {
                            window.Close();
                        }
                    }
                });
            }
            finally
            {
                m_Gate.Release();
            }
        }

        /// <summary>
        /// Shows the content in a window of its own, once it is laid out and loaded.
        /// </summary>
        public static async Task Show(UIElement content)
        {
            new Window() { Content = content, SizeToContent = SizeToContent.WidthAndHeight }.Show();
            await Dispatcher.Yield(DispatcherPriority.ApplicationIdle);
        }
    }

    /// <summary>
    /// The host's main window: the window title, and a wait screen that shows nothing.
    /// </summary>
    public class HostWindow : Window, IWindow
    {
        public string WindowTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        public void ShowWaitScreen(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback)
        {
        }

        public void HideWaitScreen(bool ignoreMinimumDisplayTime)
        {
        }

        public Task ChangeWaitScreenMessage(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback)
        {
            return Task.CompletedTask;
        }
    }
}
