using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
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

            Assert.True(inner.Focus());
            Assert.Equal("Sensor A", inner.SelectedText);
        });
    }
}
