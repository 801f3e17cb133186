using System.Threading.Tasks;

namespace Talmevio.AppConstructionKit.AppPage
{
    /// <summary>
    /// Called when the user aborts the wait screen.
    /// </summary>
    public delegate void NotifyWaitScreenAbort();

    /// <summary>
    /// Implemented by the host application's main window. AppPageBase casts
    /// Application.Current.MainWindow to it for the window title and the wait screen.
    /// </summary>
    public interface IWindow
    {
        string WindowTitle { get; set; }

        void ShowWaitScreen(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback);

        void HideWaitScreen(bool ignoreMinimumDisplayTime);

        Task ChangeWaitScreenMessage(string msgToDisplay, int minimumDisplayTimeInMS, NotifyWaitScreenAbort abortCallback);
    }
}
