/*
 * Builds a demo page from the library's controls and wires its buttons to helpers such as
 * ToggleButton and DoWaitScreenAction. The constructor creates a sensor cell grid, two flag
 * markers on a canvas and a comparison text, and each click handler drives one feature. The wait
 * screen and message handlers are async void, so each runs up to its first await, finishes later
 * on the UI thread and writes its outcome to StatusText.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Talmevio.AppConstructionKit.AppControls;
using VisuPress.CoreTypes;

namespace Example
{
    /// <summary>
    /// One page that uses the library's controls.
    /// </summary>
    public partial class DemoPage
    {
        /// <summary>
        /// Kept in a field so the click handler below can recolor cells of this same control.
        /// </summary>
        private SensorCellsCtrl m_SensorCells;

        public DemoPage()
        {
            InitializeComponent();
            Init("Demo");

            m_SensorCells = new SensorCellsCtrl()
            {
                SizeX = 100,
                SizeY = 100,
                CellSize = 16,
                CellFill = new SolidColorBrush(Colors.LightGray),
                CellStroke = Brushes.Black
            };
            m_SensorCells.SensorCellCoordinates = new ObservableCollection<Point>()
            {
                new Point(20, 20), new Point(50, 20), new Point(80, 20), new Point(35, 60), new Point(65, 60)
            };
            // Colors only the clicked cell, by the index the event reports. Nothing in this page
            // resets a cell, so clicked cells stay orange-red.
            m_SensorCells.OnSensorCellClicked += (sender, e) => m_SensorCells.SetSensorCellFillColor(e.SensorCellIndex, Colors.OrangeRed);
            SensorCellsHost.Child = m_SensorCells;

            ReferenceMarkerItem maxMarker = new ReferenceMarkerItem("Max", "Hottest point", ReferenceMarkerType.Max,
                new ReferencePoint() { X = 0.3, Y = 0.5 }, 23.5f, "°C");
            ReferenceMarkerItem minMarker = new ReferenceMarkerItem("Min", "Coldest point", ReferenceMarkerType.Min,
                new ReferencePoint() { X = 0.7, Y = 0.8 }, 20.0f, "°C");
            FlagCanvas.Children.Add(new FlagMarker(FlagCanvas, maxMarker));
            FlagCanvas.Children.Add(new FlagMarker(FlagCanvas, minMarker));

            // A is the 20.0 °C minimum and B the 23.5 °C maximum, so the line compares the cold
            // reading to the hot one.
            CompareModel compareModel = new CompareModel() { SelectedA = minMarker, SelectedB = maxMarker };
            CompareText.Text = $"{compareModel.SensorValueAWithUnit} to {compareModel.SensorValueBWithUnit}: " +
                $"{compareModel.DiffWithUnit} ({compareModel.DiffPercWithUnit})";
        }

        private async void ToggleDemoButton_Click(object sender, RoutedEventArgs e)
        {
            // A button toggled down is disabled, so it comes up again by itself.
            ToggleButton(ToggleDemoButton, ToggleStatus.ButtonDown);
            await Task.Delay(1000);
            ToggleButton(ToggleDemoButton, ToggleStatus.ButtonUp);
        }

        private void HighlightDemoButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsButtonHighlighted(HighlightDemoButton))
            {
                DehighlightingButton(HighlightDemoButton);
                UseHighlightning = false;
            }
            else
            {
                HighlightingButton(HighlightDemoButton, Brushes.Red, 2, Brushes.Yellow, null, 1);
                UseHighlightning = true;
            }
        }

        private async void WaitScreenButton_Click(object sender, RoutedEventArgs e)
        {
            CancellationTokenSource cancellation = new CancellationTokenSource();
            // The worker runs 30 steps of 100 ms, about 3 s, and checks for cancellation before
            // each step, so cancelling ends it within about 100 ms. It returns false whenever
            // cancellation was requested by the time it finishes, even after the last step. The
            // cancel lambda passed along lets the wait screen stop the worker through the token
            // source.
            bool bFinished = await DoWaitScreenAction(Task.Run(async () =>
                {
                    for (int i = 0; i < 30 && !cancellation.IsCancellationRequested; i++)
                    {
                        await Task.Delay(100);
                    }
                    return !cancellation.IsCancellationRequested;
                }), "Working ...", 500, () => cancellation.Cancel());
            StatusText.Text = bFinished ? "The task finished." : "The task was cancelled.";
        }

        private async void MessageButton_Click(object sender, RoutedEventArgs e)
        {
            MessageDialogEx dialog = new MessageDialogEx("Save the changes?", "Demo", MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes, "Do not ask again") { HeaderText = "Unsaved changes" };
            // Waits without blocking the UI thread, and CheckboxChecked is read only after the
            // dialog has given its result.
            MessageBoxResult result = await dialog.ShowAsync();
            StatusText.Text = $"Answer: {result}, do not ask again: {dialog.CheckboxChecked}";
        }
    }
}
