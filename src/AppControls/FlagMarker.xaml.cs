using System.Windows.Controls;
using System.Windows;
using VisuPress.CoreTypes;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Automation;
using System.Windows.Threading;
using Helpers;

namespace Talmevio.AppConstructionKit.AppControls
{
    public partial class FlagMarker : UserControl
    {
        public delegate void ClickFlagmarker(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised when the left mouse button is pressed on the pin point;
        /// PreviewMouseLeftButtonDown fires before child or bubbling handlers.
        /// </summary>
        public event ClickFlagmarker OnClickFlagmarker;

        //Id of the refernence point in the backend
        protected Guid m_guid;
        private Canvas m_ParentCanvas;
        public Guid Id
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        public Canvas ParentCanvas
        {
            get { return m_ParentCanvas; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FlagMarker(Canvas parentCanvas)
        {
            // The Guid is created before Name is derived from it; the other constructors overwrite
            // both.
            m_guid = Guid.NewGuid();
            InitializeComponent();
            m_ParentCanvas = parentCanvas;

            //Set the name of the flag marker. Prefixed and without "-" because "-" is not an allowed character in a control Name
            Name = GetFlagMarkerNameFromGuid(Id);

            // With a null canvas, the marker is never repositioned; UpdateCanvasPosition and
            // UpdateRotatedCanvasPosition return early.
            if (m_ParentCanvas != null)
            {
                //Remove and add again to make sure that only a single event handler is registered
                m_ParentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
                // While subscribed, the canvas holds a reference to this marker, so the finalizer
                // cannot run until the canvas is collectible; call Detach when discarding a
                // marker.
                m_ParentCanvas.SizeChanged += ParentCanvas_SizeChanged;
            }

            //Set the cursor that is used in Delete-Mode
            PinPoint.Cursor = RemoveFlagMarkerCursor;

            //Since the binding uses e.g. "Label{Binding}" the source is the FlagMarker itself.
            DataContext = this;
        }


        /// <summary>
        /// Constructor with datamodel of a referenzmarker
        /// </summary>
        /// <param name="marker"></param>
        public FlagMarker(Canvas parentCanvas, ReferenceMarkerItem marker) : this(parentCanvas)
        {
            // Id and Name are taken from the data model so the control can be found again by its
            // backend Id via GetFlagMarkerNameFromGuid.
            Id = marker.Id;
            Name = "FlagMarker_" + Id.ToString().Replace("-", "");
            Label = marker.Label;
            SensorValue = marker.SensorValue;
            SensorValueUnit = marker.SensorValueUnit;
            // Setting Location triggers OnLocationChanged, which places the marker unrotated.
            Location = new Point(marker.Location.X, marker.Location.Y);

            //Red for maximum, blue for minimum
            if (marker.ReferenceMarkerType == ReferenceMarkerType.Max)
            {
                // Markers of any other type keep the default black label.
                LabelForeground = new SolidColorBrush(Colors.Red);
            }
            else if (marker.ReferenceMarkerType == ReferenceMarkerType.Min)
            {
                LabelForeground = new SolidColorBrush(Colors.Blue);
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="original"></param>
        public FlagMarker(FlagMarker original) : this(original.ParentCanvas)
        {
            // Copies share the parent canvas and Id, so both can be found under the same Name.
            Id = original.Id;
            Name = original.Name;
            Label = original.Label;
            SensorValue = original.SensorValue;
            SensorValueUnit = original.SensorValueUnit;
            Location = new Point(original.Location.X, original.Location.Y);
            // The brushes are cloned so changing one marker's brush does not affect the other; a
            // null brush stays null.
            LabelForeground = original.LabelForeground?.Clone();
            FlagFill = original.FlagFill?.Clone();
            LabelFontSize = original.LabelFontSize;
            SensorValueForeground = original.SensorValueForeground?.Clone();
            SensorValueFontSize = original.SensorValueFontSize;
        }

        ~FlagMarker()
        {
            Detach();
        }

        public void Detach()
        {
            if (m_ParentCanvas != null)
            {
                //Remove event
                m_ParentCanvas.SizeChanged -= ParentCanvas_SizeChanged;
            }
        }


        #region Properties

        //Needs to be tracked. If the width or height of the canvas changes, this means that the position needs to be updated manually
        //Absolute position in the canvas needs to be tracked to reposition the control correctly
        private double m_RotationAngle = 0;

        /// <summary>
        /// Changes on the size require repositioning the canvas items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reapplies the last rotation angle, so a resize keeps the rotated placement instead
            // of falling back to unrotated.
            UpdateRotatedCanvasPosition(m_RotationAngle);
        }

        public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(FlagMarker));

        //The label that is shown on the marker
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty SensorValueProperty =
            DependencyProperty.Register("SensorValue", typeof(float), typeof(FlagMarker));
        public float SensorValue
        {
            get { return (float)GetValue(SensorValueProperty); }
            set { SetValue(SensorValueProperty, value); }
        }

        public static readonly DependencyProperty SensorValueUnitProperty =
            DependencyProperty.Register("SensorValueUnit", typeof(string), typeof(FlagMarker), new PropertyMetadata(""));
        public string SensorValueUnit
        {
            get { return (string)GetValue(SensorValueUnitProperty); }
            set { SetValue(SensorValueUnitProperty, value); }
        }

        /// <summary>
        /// Pin tip position inside the control, from the Pin line in XAML (X1 = 4, Y2 = 60);
        /// subtracting it puts the tip, not the top-left corner, on the target point.
        /// </summary>
        public double PinTipXOffset
        {
            get
            {
                return Pin.X1;
            }
        }

        public double PinTipYOffset
        {
            get
            {
                return Pin.Y2;
            }
        }

        //Normalized position in the canvas. If position changes the canvaspositions need to recalculated based on the new width and height of the canvas
        public static readonly DependencyProperty LocationProperty =
        DependencyProperty.Register("Location", typeof(Point), typeof(FlagMarker), new PropertyMetadata(new Point(0, 0), OnLocationChanged));

        /// <summary>
        /// Normalized 0..1 coordinates relative to the parent canvas size, so the marker follows
        /// resizes.
        /// </summary>
        public Point Location
        {
            get { return (Point)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        private static void OnLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FlagMarker)d).UpdateCanvasPosition();
        }

        /// <summary>
        /// Updates the canvas position of the flag marker using the Location property and the actual width/height of the ParentCanvas
        /// </summary>
        public void UpdateCanvasPosition()
        {
            if (m_ParentCanvas == null)
            {
                return;
            }

            // For example, Location (0.5, 0.25) on an 800x600 canvas is (400, 150), giving Left
            // 396 and Top 90.
            double x = this.Location.X * m_ParentCanvas.ActualWidth;
            double y = this.Location.Y * m_ParentCanvas.ActualHeight;

            //LocationTip of the pin needs to be used as position
            Canvas.SetLeft(this, x - PinTipXOffset);
            Canvas.SetTop(this, y - PinTipYOffset);
        }

        /// <summary>
        /// Updates the canvas position of the flag marker marker using the Location property and the actual width/height of the ParentCanvas
        /// </summary>
        public Point UpdateRotatedCanvasPosition(double rotationAngle)
        {
            Point position = new Point();
            if (m_ParentCanvas == null)
            {
                return position;
            }
            // Stored so that ParentCanvas_SizeChanged can reapply the same rotation.
            m_RotationAngle = rotationAngle;

            double nonRotatedWidth = m_ParentCanvas.ActualWidth;
            double nonRotatedHeight = m_ParentCanvas.ActualHeight;

            // to find left, use x and width 
            double x = this.Location.X;
            double y = this.Location.Y;

            //Compute pin-orientation based on the rotation of the image
            int quadrant = (((int)Math.Round(((m_RotationAngle % 360 + 360) % 360) / 90)) % 4);

            double rotatedX = x;
            double rotatedY = y;

            switch (quadrant)
            {
                case 0: // 0° → normal
                    rotatedX = x;
                    rotatedY = y;
                    break;

                case 1: // 90° → top edge → right edge
                    rotatedX = 1 - y;
                    rotatedY = x;
                    break;

                case 2: // 180° → bottom edge → top edge (flipped dimensions)
                    rotatedX = 1 - x;
                    rotatedY = 1 - y;
                    break;

                case 3: // 270° → right edge → bottom
                    rotatedX = y;
                    rotatedY = 1 - x;
                    break;
            }
            // Convert to actual canvas coords
            double left = rotatedX * nonRotatedWidth;
            double top = rotatedY * nonRotatedHeight;

            // The returned point is the control's top-left corner, not the pin tip.
            position = new Point(left - PinTipXOffset, top - PinTipYOffset);

            Canvas.SetLeft(this, position.X);
            Canvas.SetTop(this, position.Y);
            return position;
        }

        /// <summary>
        /// When false, the marker ignores all mouse input, including pin-point clicks.
        /// </summary>
        public void SetMode(bool allowMouseReactions)
        {
            if (allowMouseReactions)
            {
                IsHitTestVisible = true;
            }
            else
            {
                IsHitTestVisible = false;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// "-" is removed because it is not allowed in a WPF element Name; the result is 32 hex
        /// digits after the prefix.
        /// </summary>
        public static string GetFlagMarkerNameFromGuid(System.Guid guid)
        {
            return "FlagMarker_" + guid.ToString().Replace("-", "");
        }

        /// <summary>
        /// Removes the FlagMarker from the canvas in which it is shown.
        /// </summary>
        public void RemoveFromCanvas()
        {
            if (m_ParentCanvas == null)
            {
                return;
            }

            // The event subscription is left in place; Detach removes it.
            m_ParentCanvas.Children.Remove(this);
        }

        #endregion Methods

        #region Forms

        public static readonly DependencyProperty LabelForegroundProperty =
        DependencyProperty.Register("LabelForeground", typeof(Brush), typeof(FlagMarker), new PropertyMetadata(Brushes.Black));

        public Brush LabelForeground
        {
            get { return (Brush)GetValue(LabelForegroundProperty); }
            set { SetValue(LabelForegroundProperty, value); }
        }

        public static readonly DependencyProperty FlagFillProperty =
        DependencyProperty.Register("FlagFill", typeof(Brush), typeof(FlagMarker), new PropertyMetadata(Brushes.White));

        public Brush FlagFill
        {
            get { return (Brush)GetValue(FlagFillProperty); }
            set { SetValue(FlagFillProperty, value); }
        }

        public static readonly DependencyProperty LabelFontSizeProperty =
                        DependencyProperty.Register("LabelFontSize", typeof(double), typeof(FlagMarker), new PropertyMetadata(14.0));

        public double LabelFontSize
        {
            get { return (double)GetValue(LabelFontSizeProperty); }
            set { SetValue(LabelFontSizeProperty, value); }
        }

        public static readonly DependencyProperty SensorValueForegroundProperty =
        DependencyProperty.Register("SensorValueForeground", typeof(Brush), typeof(FlagMarker), new PropertyMetadata(Brushes.Black));

        public Brush SensorValueForeground
        {
            get { return (Brush)GetValue(SensorValueForegroundProperty); }
            set { SetValue(SensorValueForegroundProperty, value); }
        }

        public static readonly DependencyProperty SensorValueFontSizeProperty =
                        DependencyProperty.Register("SensorValueFontSize", typeof(double), typeof(FlagMarker), new PropertyMetadata(12.0));

        public double SensorValueFontSize
        {
            get
            {
                return (double)GetValue(SensorValueFontSizeProperty);
            }
            set
            {
                SetValue(SensorValueFontSizeProperty, value);
            }
        }

        private void Ellipse_OnClick(object sender, MouseButtonEventArgs e)
        {
            OnClickFlagmarker?.Invoke(this, e);
        }

        public Cursor RemoveFlagMarkerCursor
        {
            get
            {
                string assebmlyName = typeof(FlagMarker).Assembly.GetName().Name;
                // A new Cursor is built on every read, and GetResourceStream fails if
                // Resources/delete_cursor.cur is not embedded in this assembly.
                return new Cursor(Application.GetResourceStream(new System.Uri($"pack://application:,,,/{assebmlyName};component/Resources/delete_cursor.cur")).Stream);
            }
        }

        #endregion Forms
    }
}
