/*
 * Checks that MessageDialogEx.ShowAsync answers with the button the user clicked and records the
 * checkbox state, by clicking inside the shown dialog while the returned task is still pending.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using Talmevio.AppConstructionKit.AppControls;
using Talmevio.AppConstructionKit.AppPage;
using Xunit;

namespace Tests
{
    public class MessageDialogExTests
    {
        [Fact]
        public Task AnswersWithTheClickedButtonAndTheCheckBox() => WpfApp.Run(async () =>
        {
            MessageDialogEx dialog = new MessageDialogEx("Save the changes?", "Question", MessageBoxButton.YesNo,
                checkboxText: "Do not ask again");
            // Not awaited yet, because the test must click in the dialog first.
            Task<MessageBoxResult> answer = dialog.ShowAsync();

            // Answered as a person would, once the box is shown.
            Window box = null;
            // Polls every 10 ms, up to 500 times, for a loaded window with the dialog's title.
            for (int i = 0; box == null && i < 500; i++)
            {
                await Task.Delay(10);
                box = Application.Current.Windows.OfType<Window>().FirstOrDefault(window => window.Title == "Question" && window.IsLoaded);
            }
            AppPageBase.FindVisualChildren<CheckBox>(box).Single().IsChecked = true;
            // The No button is picked by its text and invoked through its automation peer, as a
            // click would.
            Button no = AppPageBase.FindVisualChildren<Button>(box).Single(button => (string)button.Content == "No");
            ((IInvokeProvider)new ButtonAutomationPeer(no).GetPattern(PatternInterface.Invoke)).Invoke();

            Assert.Equal(MessageBoxResult.No, await answer);
            Assert.True(dialog.CheckboxChecked);
        });
    }
}
