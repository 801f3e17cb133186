/*
 * Shows a message box from WpfMessageBoxLibrary with a header, an optional checkbox and text box,
 * and localized button captions. Every dialog property reads and writes one
 * WpfMessageBoxProperties instance, which is passed by reference to WpfMessageBox.Show, so
 * whatever the call writes into it can be read back through these properties after the box closes.
 * The box is always shown on the application's dispatcher thread at Send priority: Show blocks,
 * ShowAsync makes the blocking call on a pool thread, and a missing owner forces an unowned box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WpfMessageBoxLibrary;

namespace Talmevio.AppConstructionKit.AppControls
{
    public class MessageDialogEx
    {
        /// <summary>
        /// DefaultValue attributes only describe a default to designers and serializers and assign
        /// nothing; the starting values are those of m_MBProps, whose button captions come from the
        /// application resources rather than these literals.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string DialogTitle
        {
            get { return m_MBProps.Title; }
            set
            {
                m_MBProps.Title = value;
            }
        }
        [System.ComponentModel.DefaultValue("")]
        public string DialogText
        {
            get { return m_MBProps.Text; }
            set { m_MBProps.Text = value; }
        }
        [System.ComponentModel.DefaultValue(MessageBoxButton.OK)]
        public MessageBoxButton DialogButtons
        {
            get { return m_MBProps.Button; }
            set { m_MBProps.Button = value; }
        }
        /// <summary>
        /// Normally set by the constructor from whether checkbox text was given; setting it
        /// afterwards overrides that.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowCheckbox
        {
            get { return m_MBProps.IsCheckBoxVisible; }
            set { m_MBProps.IsCheckBoxVisible = value; }
        }
        [System.ComponentModel.DefaultValue(null)]
        public string CheckboxText
        {
            get { return m_MBProps.CheckBoxText; }
            set { m_MBProps.CheckBoxText = value; }
        }
        [System.ComponentModel.DefaultValue(false)]
        public bool CheckboxChecked
        {
            get { return m_MBProps.IsCheckBoxChecked; }
            set { m_MBProps.IsCheckBoxChecked = value; }
        }
        [System.ComponentModel.DefaultValue(MessageBoxImage.None)]
        public MessageBoxImage DialogIcon
        {
            get { return m_MBProps.Image; }
            set { m_MBProps.Image = value; }
        }
        [System.ComponentModel.DefaultValue(null)]
        public string HeaderText
        {
            get { return m_MBProps.Header; }
            set { m_MBProps.Header = value; }
        }
        /// <summary>
        /// The text box stays hidden unless set here; TextBoxText holds its content in the same
        /// shared properties.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowTextBox
        {
            get { return m_MBProps.IsTextBoxVisible; }
            set { m_MBProps.IsTextBoxVisible = value; }
        }
        [System.ComponentModel.DefaultValue(null)]
        public string TextBoxText
        {
            get { return m_MBProps.TextBoxText; }
            set { m_MBProps.TextBoxText = value; }
        }
        [System.ComponentModel.DefaultValue("OK")]
        public string ButtonOkText
        {
            get { return m_MBProps.ButtonOkText; }
            set { m_MBProps.ButtonOkText = value; }
        }
        [System.ComponentModel.DefaultValue("Yes")]
        public string ButtonYesText
        {
            get { return m_MBProps.ButtonYesText; }
            set { m_MBProps.ButtonYesText = value; }
        }
        [System.ComponentModel.DefaultValue("No")]
        public string ButtonNoText
        {
            get { return m_MBProps.ButtonNoText; }
            set { m_MBProps.ButtonNoText = value; }
        }
        [System.ComponentModel.DefaultValue("Cancel")]
        public string ButtonCancelText
        {
            get { return m_MBProps.ButtonCancelText; }
            set { m_MBProps.ButtonCancelText = value; }
        }
        public MessageBoxResult DefaultButton;
        /// <summary>
        /// Read from the application at construction, through its dispatcher, so the dialog can be
        /// made on any thread; needs a running Application and may be null.
        /// </summary>
        public Window Owner = Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow);
        /// <summary>
        /// Created with each instance and shared by all properties and both show methods; only the
        /// four button captions are preset, from localized resources.
        /// </summary>
        private WpfMessageBoxProperties m_MBProps = new WpfMessageBoxProperties() { ButtonOkText = Properties.Resources.MessageDialog_Ok,
                                                                                 ButtonCancelText = Properties.Resources.MessageDialog_Cancel,
                                                                                 ButtonYesText = Properties.Resources.MessageDialog_Yes,
                                                                                 ButtonNoText = Properties.Resources.MessageDialog_No };

        public MessageDialogEx(string text, string title, 
            MessageBoxButton dialogButtons = MessageBoxButton.OK,
            MessageBoxImage dialogIcon = MessageBoxImage.None,
            MessageBoxResult defaultButton = MessageBoxResult.None,
            string checkboxText = null, bool checkboxChecked = false)
        {
            DialogTitle = title;
            DialogText = text;
            DialogButtons = dialogButtons;
            DialogIcon = dialogIcon;
            DefaultButton = defaultButton;
            CheckboxText = checkboxText;
            // The checkbox is visible exactly when checkbox text was given: null hides it, while
            // an empty string shows a checkbox with no caption.
            if (this.CheckboxText != null)
                ShowCheckbox = true;
            else
                ShowCheckbox = false;
            // The checked state is stored even when no checkbox text was given and the checkbox
            // stays hidden.
            CheckboxChecked = checkboxChecked;
        }

        /// <summary>
        /// A per-call owner replaces the stored Owner; awaiting from the UI thread frees it so the
        /// pool thread's dispatcher invoke can run.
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
                        // Without an owner window the owner-less Show overload is used, even if an
                        // owned box was requested.
                        if (windowOwner == null)
                            asNonModalMessageBox = true;

                        MessageBoxResult msgResult = MessageBoxResult.None;
                        if (asNonModalMessageBox)
                            msgResult = WpfMessageBox.Show(ref m_MBProps);
                        else
                            msgResult = WpfMessageBox.Show(windowOwner, ref m_MBProps);

                        return msgResult;
                    }, DispatcherPriority.Send);
                }
                // Returns None without showing anything when no application or dispatcher is
                // available on the pool thread.
                return MessageBoxResult.None;
            }
            );
        }



        /// <summary>
        /// Blocks until the box closes: on the UI thread Dispatcher.Invoke runs the delegate
        /// inline, on another thread it waits for the UI thread.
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

                    MessageBoxResult msgResult = MessageBoxResult.None;
                    if (asNonModalMessageBox)
                        msgResult = WpfMessageBox.Show(ref m_MBProps);
                    else
                        msgResult = WpfMessageBox.Show(windowOwner, ref m_MBProps);

                    return msgResult;
                }
                return MessageBoxResult.None;
            }, DispatcherPriority.Send);
        }
    }
}
