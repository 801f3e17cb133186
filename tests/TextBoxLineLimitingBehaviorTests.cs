/*
 * Checks that TextBoxLineLimitingBehavior, attached in XAML with its limit bound to another
 * element, keeps a TextBox at the bound number of lines.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Markup;
using Xunit;

namespace Tests
{
    public class TextBoxLineLimitingBehaviorTests
    {
        [Fact]
        public Task RefusesALineOverTheBoundLimit() => WpfApp.Run(async () =>
        {
            // The limit comes from the Tag "2" of the TextBlock named Limit, through an
            // ElementName binding.
            StackPanel panel = (StackPanel)XamlReader.Parse(
                "<StackPanel xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" +
                " xmlns:c='clr-namespace:Talmevio.AppConstructionKit.AppControls;assembly=Talmevio.AppConstructionKit'" +
                " xmlns:i='clr-namespace:Microsoft.Xaml.Behaviors;assembly=Stubs'>" +
                "<TextBlock Name='Limit' Tag='2' />" +
                "<TextBox AcceptsReturn='True' Text='one'><i:Interaction.Behaviors>" +
                "<c:TextBoxLineLimitingBehavior TextBoxMaxAllowedLines='{Binding Tag, ElementName=Limit}' />" +
                "</i:Interaction.Behaviors></TextBox>" +
                "</StackPanel>");
            await WpfApp.Show(panel);
            TextBox textBox = (TextBox)panel.Children[1];

            textBox.AppendText("\ntwo");
            textBox.AppendText("\nthree");
            // The third line is refused, while the first two stay.
            Assert.Equal("one\ntwo", textBox.Text);
            // A bare newline is refused too, because it would open a third line.
            textBox.AppendText("\n");
            Assert.Equal("one\ntwo", textBox.Text);

            // Pasted or bound text keeps its lines up to the limit.
            textBox.Text = "one";
            textBox.AppendText("\ntwo\nthree");
            // Text with too many lines is cut at the limit rather than refused as a whole.
            Assert.Equal("one\ntwo", textBox.Text);
            textBox.Text = "1\n2\n3";
            Assert.Equal("1\n2", textBox.Text);
        });
    }
}
