/*
 * Shows a standard WPF message box from a stored title, text, buttons, icon and default button,
 * always on the application's dispatcher thread at Send priority. Show blocks its caller until the
 * box closes; ShowAsync moves that blocking invoke onto a thread-pool task so the caller can await
 * the result. The owner captured at construction can be replaced per call, and with no owner the
 * box is shown unowned. Both return None when no application or dispatcher is found at the inner
 * check.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Talmevio.AppConstructionKit.AppControls
{
    public class MessageDialog
    {
        public MessageBoxButton DialogButtons;
        public MessageBoxImage DialogIcon;
        public MessageBoxResult DefaultButton;
        public string DialogTitle = "";
        public string DialogText = "";
        /// <summary>
        /// Captured when the dialog is constructed, through the application's dispatcher, so the
        /// dialog can be made on any thread; it needs a running Application and can be null before
        /// a main window exists.
        /// </summary>
        public Window Owner = Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow);

        public MessageDialog(string text, string title, 
            MessageBoxButton dialogButtons = MessageBoxButton.OK, MessageBoxImage dialogIcon = MessageBoxImage.None, MessageBoxResult defaultButton = MessageBoxResult.None)
        {
            DialogTitle = title;
            DialogText = text;
            DialogButtons = dialogButtons;
            DialogIcon = dialogIcon;
            DefaultButton = defaultButton;
        }

        /// <summary>
        /// The owner argument wins over the stored Owner. Awaiting this from the UI thread leaves
        /// that thread free, so the dispatcher invoke made on the pool thread can run there.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync(bool asNonModalMessageBox = false, Window owner = null)
        {
            Window windowOwner = Owner;
            if (owner != null)
                windowOwner = owner;

            return await Task.Run(() =>
                {
                    if (Application.Current != null && Application.Current.Dispatcher != null)
                    {
                        return Application.Current.Dispatcher.Invoke(() =>
                        {
                            // A null owner forces the overload without an owner, whatever the
                            // caller asked for.
                            if (windowOwner == null)
                                asNonModalMessageBox = true;

                            if (asNonModalMessageBox)
                                return MessageBox.Show(DialogText, DialogTitle, DialogButtons, DialogIcon, DefaultButton);
                            else
                                return MessageBox.Show(windowOwner, DialogText, DialogTitle, DialogButtons, DialogIcon, DefaultButton);

                        }, DispatcherPriority.Send);
                    }
                    return MessageBoxResult.None;
                }
            );
        }



        /// <summary>
        /// Dispatcher.Invoke called on the UI thread runs the delegate directly, so this works from
        /// the UI thread and, blocking until the box closes, from other threads.
        /// </summary>
        public MessageBoxResult Show(bool asNonModalMessageBox = false, Window owner = null)
        {
            Window windowOwner = Owner;
            if (owner != null)
                windowOwner = owner;

            return Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    if (windowOwner == null)
                        asNonModalMessageBox = true;

                    if (asNonModalMessageBox)
                        return MessageBox.Show(DialogText, DialogTitle, DialogButtons, DialogIcon, DefaultButton);
                    else
                        return MessageBox.Show(windowOwner, DialogText, DialogTitle, DialogButtons, DialogIcon, DefaultButton);
                }
                return MessageBoxResult.None;
            }, DispatcherPriority.Send);
        }
    }

    public class ErrorMessageDialog : MessageDialog
    {
        /// <summary>
        /// Hand is the same icon value as Error; the single OK button is also the default.
        /// </summary>
        public ErrorMessageDialog(string text, string title) :
            base(text, title, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK)
        {}
    }
}
