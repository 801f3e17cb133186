// Stand-in for the WpfMessageBox library, which no package registry serves: a modal message box
// with a header, a check box, a text box and captions of its own. It shows no icon.
using System.Windows;
using System.Windows.Controls;

namespace WpfMessageBoxLibrary
{
    /// <summary>
    /// What the box shows; Show writes IsCheckBoxChecked and TextBoxText back.
    /// </summary>
    public class WpfMessageBoxProperties
    {
        public string Title { get; set; }
        public string Header { get; set; }
        public string Text { get; set; }
        public MessageBoxButton Button { get; set; }
        public MessageBoxImage Image { get; set; }
        public bool IsCheckBoxVisible { get; set; }
        public string CheckBoxText { get; set; }
        public bool IsCheckBoxChecked { get; set; }
        public bool IsTextBoxVisible { get; set; }
        public string TextBoxText { get; set; }
        public string ButtonOkText { get; set; }
        public string ButtonYesText { get; set; }
        public string ButtonNoText { get; set; }
        public string ButtonCancelText { get; set; }
    }

    public static class WpfMessageBox
    {
        public static MessageBoxResult Show(ref WpfMessageBoxProperties msgProperties)
        {
            return Show(null, ref msgProperties);
        }

        /// <summary>
        /// Returns the clicked button's result, or None when the box is closed otherwise.
        /// </summary>
        public static MessageBoxResult Show(Window owner, ref WpfMessageBoxProperties msgProperties)
        {
            MessageBoxResult result = MessageBoxResult.None;
            Window window = new Window()
            {
                Title = msgProperties.Title,
                Owner = owner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = (owner != null) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };

            StackPanel panel = new StackPanel() { Margin = new Thickness(10), MaxWidth = 500 };
            if (!string.IsNullOrEmpty(msgProperties.Header))
            {
                panel.Children.Add(new TextBlock() { Text = msgProperties.Header, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            }
            panel.Children.Add(new TextBlock() { Text = msgProperties.Text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 5, 0, 5) });

            CheckBox checkBox = new CheckBox() { Content = msgProperties.CheckBoxText, IsChecked = msgProperties.IsCheckBoxChecked };
            if (msgProperties.IsCheckBoxVisible)
            {
                panel.Children.Add(checkBox);
            }
            TextBox textBox = new TextBox() { Text = msgProperties.TextBoxText, Margin = new Thickness(0, 5, 0, 0) };
            if (msgProperties.IsTextBoxVisible)
            {
                panel.Children.Add(textBox);
            }

            StackPanel buttons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            void AddButton(string caption, MessageBoxResult buttonResult)
            {
                Button button = new Button() { Content = caption, MinWidth = 75, Margin = new Thickness(5, 10, 0, 0) };
                button.Click += (sender, e) =>
                {
                    result = buttonResult;
                    window.Close();
                };
                buttons.Children.Add(button);
            }
            if (msgProperties.Button == MessageBoxButton.OK || msgProperties.Button == MessageBoxButton.OKCancel)
            {
                AddButton(msgProperties.ButtonOkText, MessageBoxResult.OK);
            }
            if (msgProperties.Button == MessageBoxButton.YesNo || msgProperties.Button == MessageBoxButton.YesNoCancel)
            {
                AddButton(msgProperties.ButtonYesText, MessageBoxResult.Yes);
                AddButton(msgProperties.ButtonNoText, MessageBoxResult.No);
            }
            if (msgProperties.Button == MessageBoxButton.OKCancel || msgProperties.Button == MessageBoxButton.YesNoCancel)
            {
                AddButton(msgProperties.ButtonCancelText, MessageBoxResult.Cancel);
            }
            panel.Children.Add(buttons);

            window.Content = panel;
            window.ShowDialog();

            msgProperties.IsCheckBoxChecked = checkBox.IsChecked == true;
            msgProperties.TextBoxText = textBox.Text;
            return result;
        }
    }
}
