/*
 * Checks ExtTextBox, a text box with a header, through the inner TextBox found in its visual tree:
 * small mode from XAML, selection of all text on focus, bindings that change after loading, and a
 * header shown only while editing. Each control is shown through WpfApp.Show before its visual
 * tree is searched.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Talmevio.AppConstructionKit.AppControls;
using Talmevio.AppConstructionKit.AppPage;
using Xunit;

namespace Tests
{
    public class ExtTextBoxTests
    {
        /// <summary>
        /// Shows a small-mode ExtTextBox from XAML, as a host's page holds it.
        /// </summary>
        private static async Task<ExtTextBox> ShowExtTextBox()
        {
            // MaxLength 5 is shorter than "Sensor A"; a WPF TextBox applies MaxLength only to
            // typed input, so the full text is expected to stay. The attached
            // SelectTextOnFocus.Active is what the focus test relies on.
            StackPanel panel = (StackPanel)XamlReader.Parse(
                "<StackPanel xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" +
                " xmlns:c='clr-namespace:Talmevio.AppConstructionKit.AppControls;assembly=Talmevio.AppConstructionKit'>" +
                "<c:ExtTextBox Header='Name' Text='Sensor A' UseSmallMode='True' MaxLength='5' c:SelectTextOnFocus.Active='True' />" +
                "</StackPanel>");
            await WpfApp.Show(panel);
            return (ExtTextBox)panel.Children[0];
        }

        [Fact]
        public Task SmallModeFromXamlShowsTheInnerBoxWithItsMaxLength() => WpfApp.Run(async () =>
        {
            ExtTextBox box = await ShowExtTextBox();
            // The first TextBox in the visual tree is taken as the inner edit box.
            TextBox inner = AppPageBase.FindVisualChildren<TextBox>(box).First();

            // High enough to show a line of its text.
            Assert.True(box.ActualHeight > inner.FontSize);
            Assert.Equal(5, inner.MaxLength);
            Assert.Equal("Sensor A", inner.Text);
        });

        [Fact]
        public Task FocusSelectsAllText() => WpfApp.Run(async () =>
        {
            ExtTextBox box = await ShowExtTextBox();
            TextBox inner = AppPageBase.FindVisualChildren<TextBox>(box).First();

            // Focus returns true only when the box took keyboard focus, so the selection check
            // below means something.
            Assert.True(inner.Focus());
            Assert.Equal("Sensor A", inner.SelectedText);
        });

        [Fact]
        public Task BoundValuesReachTheInnerPartsAfterLoading() => WpfApp.Run(async () =>
        {
            // The TextBlock serves only as a binding source: ToolTip feeds Header, Text feeds
            // Text, and the string Tag "5" feeds the integer MaxLength through the binding's
            // conversion.
            TextBlock source = new TextBlock() { Text = "first", Tag = "5", ToolTip = "Name" };
            ExtTextBox box = new ExtTextBox();
            box.SetBinding(ExtTextBox.HeaderProperty, new Binding("ToolTip") { Source = source });
            box.SetBinding(ExtTextBox.TextProperty, new Binding("Text") { Source = source });
            box.SetBinding(ExtTextBox.MaxLengthProperty, new Binding("Tag") { Source = source });
            await WpfApp.Show(box);
            TextBox inner = AppPageBase.FindVisualChildren<TextBox>(box).First();

            // These change after the control is shown, so the new values must travel through the
            // bindings to the inner parts.
            source.ToolTip = "Sensor";
            source.Text = "second";
            source.Tag = "8";
            // The header is looked up as the TextBlock named "BaseHeader".
            Assert.Equal("Sensor", AppPageBase.FindVisualChild<TextBlock>(box, "BaseHeader").Text);
            Assert.Equal("second", inner.Text);
            Assert.Equal(8, inner.MaxLength);
        });

        [Fact]
        public Task SmallModeShowsTheHeaderOnlyWhileEditing() => WpfApp.Run(async () =>
        {
            ExtTextBox box = new ExtTextBox() { Header = "Name", Text = "Sensor A", UseSmallMode = true, ShowHeaderWhileEditing = true };
            TextBox other = new TextBox();
            await WpfApp.Show(new StackPanel() { Children = { box, other } });
            TextBox inner = AppPageBase.FindVisualChildren<TextBox>(box).First();
            // Height in small mode, before any focus.
            double dSmallHeight = box.ActualHeight;

            inner.Focus();
            // UpdateLayout makes ActualHeight reflect the focus change at once.
            box.UpdateLayout();
            double dEditingHeight = box.ActualHeight;
            Assert.True(dEditingHeight > dSmallHeight);

            other.Focus();
            box.UpdateLayout();
            Assert.True(box.ActualHeight < dEditingHeight);
            // Once editing ends the box shrinks again, and the inner box keeps top alignment.
            Assert.Equal(VerticalAlignment.Top, inner.VerticalAlignment);
        });
    }
}
