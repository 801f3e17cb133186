/*
 * Wraps an inner text box, a header text and a placeholder text into one input control. Header,
 * Text, MaxLength and IsReadOnly values are pushed into those inner elements by property-changed
 * callbacks or setters, and text typed into the inner box flows back into Text. Layout has two
 * modes: the normal mode shows the header above the box, while the small mode hides it and shows
 * the header through the placeholder text, indenting typed text past its end. The Loaded handler
 * applies the first layout and colours because heights rely on ActualHeight, and the focus
 * handlers and IsEnabledChanged redo parts of that work afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// Interaktionslogik für ExtTextBox.xaml
    /// </summary>
    public partial class ExtTextBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// A value set from XAML, a binding or a style skips the CLR setter below, so it changes
        /// the height only when Loaded or a focus handler next runs.
        /// </summary>
        public static readonly DependencyProperty UseSmallModeProperty =
            DependencyProperty.Register("UseSmallMode", typeof(bool), typeof(ExtTextBox));

        /// <summary>
        /// Only read in GotFocus in small mode: when true, the control grows to box plus header
        /// height while editing, so the header stays visible above the box.
        /// </summary>
        public static readonly DependencyProperty ShowHeaderWhileEditingProperty =
            DependencyProperty.Register("ShowHeaderWhileEditing", typeof(bool), typeof(ExtTextBox));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(ExtTextBox), new PropertyMetadata(null, OnHeaderPropertyChanged));

        /// <summary>
        /// The callback copies every new value into the inner box; the reverse direction runs
        /// through HandleBaseTextBox_TextChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ExtTextBox), new PropertyMetadata(null, OnTextPropertyChanged));

        /// <summary>
        /// Registered as string, not int, so it can hold any text; OnMaxLengthPropertyChanged parses
        /// it before passing it to the inner text box.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(string), typeof(ExtTextBox), new PropertyMetadata(null, OnMaxLengthPropertyChanged));

        private static readonly DependencyProperty PlaceholderPaddingProperty =
            DependencyProperty.Register("PlaceholderPadding", typeof(Thickness), typeof(ExtTextBox));

        private static readonly DependencyProperty TextPaddingProperty =
            DependencyProperty.Register("TextPadding", typeof(Thickness), typeof(ExtTextBox));

        /// <summary>
        /// Defaults to false, which the constructor also copies into the inner box.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ExtTextBox), new PropertyMetadata(false));

        public bool UseSmallMode
        {
            get { return (bool)GetValue(UseSmallModeProperty); }
            set
            {
                // ActualHeight is zero until the first layout pass, so the height is changed here
                // only once the control is loaded; before that, ExtTextBox_Loaded sets it.
                if (IsLoaded && value)
                {
                    // Example: a box 30 high under a header 16 high gives a Height of 46.
                    this.Height = BaseTextBox.ActualHeight + BaseHeader.ActualHeight;
                }
                else if (IsLoaded)
                {
                    this.Height = BaseTextBox.ActualHeight;
                }

                // Stored after the resize, so the branches above test the incoming value rather
                // than the getter, which still returns the old one at that point.
                SetValue(UseSmallModeProperty, value);
            }
        }

        public bool ShowHeaderWhileEditing
        {
            get { return (bool)GetValue(ShowHeaderWhileEditingProperty); }
            set { SetValue(ShowHeaderWhileEditingProperty, value); }
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Runs on every change, also one from XAML, a binding or a style, which sets the value
        /// without the setter.
        /// </summary>
        private static void OnHeaderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExtTextBox)d).BaseHeader.Text = (string)e.NewValue;
        }

        /// <summary>
        /// Backing field for the header text shown as placeholder; it starts empty and is refreshed
        /// from Header on Loaded and on every focus change.
        /// </summary>
        private string m_PlaceholderText = "";

        private string PlaceholderText
        {
            get { return m_PlaceholderText; }
            set
            {
                m_PlaceholderText = value;
                // Writing the element here means a ": " suffix appended directly to
                // BasePlaceholderText.Text is dropped the next time this setter runs, so the
                // suffix never piles up across focus changes.
                BasePlaceholderText.Text = value;
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExtTextBox)d).BaseTextBox.Text = (string)e.NewValue;
        }

        public string MaxLength
        {
            get { return (string)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        private static void OnMaxLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null, non-numeric, zero or negative values fail one of the two checks and leave the
            // inner MaxLength as it was: "50" sets 50, while "abc" or "0" changes nothing.
            int parsedMaxLength = -1;
            if (int.TryParse((string)e.NewValue, out parsedMaxLength))
            {
                if (parsedMaxLength > 0)
                {
                    ((ExtTextBox)d).BaseTextBox.MaxLength = parsedMaxLength;
                }
            }
        }

        /// <summary>
        /// Base padding for the inner text; the placeholder adds 2 top and 1 left to it, and the
        /// small mode adds the placeholder's text width to its left side.
        /// </summary>
        private Thickness BaseTextBoxDefaultPadding = new Thickness(10, 5, 10, 5);

        private Thickness PlaceholderPadding
        {
            get { return (Thickness)GetValue(PlaceholderPaddingProperty); }
            set
            {
                // Thickness is a struct, so adjusting this copy leaves the caller's value intact;
                // the default (10,5,10,5) becomes (11,7,10,5), stored in the property and applied
                // to the placeholder element.
                Thickness adaptedThickness = value;
                adaptedThickness.Top = adaptedThickness.Top + 2;
                adaptedThickness.Left = adaptedThickness.Left + 1; //for Top and Header-modes
                SetValue(PlaceholderPaddingProperty, adaptedThickness); BasePlaceholderText.Padding = adaptedThickness;
            }
        }

        private Thickness TextPadding
        {
            get { return (Thickness)GetValue(TextPaddingProperty); }
            // Stores the value and applies it to the inner box; Loaded and the focus handlers
            // switch it between the default and the offset padding.
            set { SetValue(TextPaddingProperty, value); BaseTextBox.Padding = value; }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set
            {
                SetValue(IsReadOnlyProperty, value);
                // The inner box is written directly here, and from Loaded on a binding also keeps
                // it in step when the value is set without this setter.
                BaseTextBox.IsReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed; IsReadOnly
        /// passes its name explicitly.
        /// </summary>
        protected virtual void NotifyPropertyChanged(
            [CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ExtTextBox()
        {
            // Must run first: the Header and Text assignments below fire callbacks that write to
            // BaseHeader and BaseTextBox, which exist only after this call.
            InitializeComponent();
            // IsLoaded is false here, so the setter only stores the value without touching Height.
            UseSmallMode = false;
            ShowHeaderWhileEditing = false;
            // Changing from the null default to an empty string raises the callback, so the inner
            // elements start with empty strings rather than null.
            Header = "";
            Text = "";
            BaseHeader.Text = Header;
            BaseTextBox.Text = Text;
            BasePlaceholderText.Text = Header;
            // Lets the UserControl itself take focus; GotFocus then passes focus on to the inner
            // box.
            Focusable = true;
            GotFocus += ExtTextBox_GotFocus;
            LostFocus += ExtTextBox_LostFocus;
            Loaded += ExtTextBox_Loaded;
            IsEnabledChanged += ExtTextBox_IsEnabledChanged;
            BaseTextBox.IsReadOnly = IsReadOnly;
            BaseTextBox.TextChanged += HandleBaseTextBox_TextChanged;
        }

        public event System.Windows.Controls.TextChangedEventHandler TextChanged;

        /// <summary>
        /// When Text is set from outside, its callback writes the inner box and this handler then
        /// finds both equal and does nothing, so the public TextChanged event fires only for
        /// changes that start in the inner box; the check also stops a write-back loop between the
        /// two.
        /// </summary>
        private void HandleBaseTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Text != BaseTextBox.Text)
            {
                Text = BaseTextBox.Text;
                OnBaseTextBoxTextChanged(e);
            }
        }

        protected virtual void OnBaseTextBoxTextChanged(TextChangedEventArgs e)
        {
            // Passes on the inner box's event arguments with this control as sender.
            TextChanged?.Invoke(this, e);
        }

        private int CalculatePlacementTextOffset()
        {
            // Index Text.Length is the caret position after the last character, so Right is the x
            // position just past the placeholder text inside its element, including its left
            // padding; the cast truncates it, e.g. 42.7 becomes 42.
            Rect lastCharRect = BasePlaceholderText.GetRectFromCharacterIndex(BasePlaceholderText.Text.Length);
            var offset = lastCharRect.Right;
            return (int)offset;
        }

        private Thickness GetTextPaddingWithOffset()
        {
            int leftOffset = CalculatePlacementTextOffset();
            // Only the left side grows: with an offset of 42 the default (10,5,10,5) becomes
            // (52,5,10,5), so typed text starts right after the inline header.
            return new Thickness(BaseTextBoxDefaultPadding.Left + leftOffset, BaseTextBoxDefaultPadding.Top, BaseTextBoxDefaultPadding.Right, BaseTextBoxDefaultPadding.Bottom);
        }

        /// <summary>
        /// Runs after the first layout, when ActualHeight values are set, and applies the text, the
        /// read-only binding, colours and height for the current mode.
        /// </summary>
        private void ExtTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            BaseHeader.Text = Header;
            BaseTextBox.Text = Text;
            // From here on the inner box's IsReadOnly follows this control's IsReadOnly dependency
            // property, also when a binding or style sets it past the setter.
            BaseTextBox.SetBinding(
                System.Windows.Controls.Primitives.TextBoxBase.IsReadOnlyProperty,
                new Binding()
                {
                    Path = new PropertyPath("IsReadOnly"),
                    Source = this,
                    UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });
            BasePlaceholderText.Text = Header;
            // Through the setter this becomes (11,7,10,5) on the placeholder element.
            PlaceholderPadding = BaseTextBoxDefaultPadding;

            //default state if enabled is alse set to enabled style and if enabled changes to disabled the style is updated accordingly
            if (IsEnabled)
            {
                // The enabled style here matches the one in IsEnabledChanged, which takes over for
                // every later change of IsEnabled.
                BaseHeader.Foreground = new SolidColorBrush(Colors.Black);
                BaseTextBox.Background = new SolidColorBrush(Colors.White);
                BaseTextBox.BorderThickness = new Thickness(2);
                BaseTextBox.BorderBrush = new SolidColorBrush(Colors.Gray);
                BasePlaceholderText.Foreground = new SolidColorBrush(Colors.Gray);
                TextOptions.SetTextFormattingMode(BaseHeader, TextFormattingMode.Ideal);
                TextOptions.SetTextFormattingMode(BaseTextBox, TextFormattingMode.Ideal);
                TextOptions.SetTextFormattingMode(BasePlaceholderText, TextFormattingMode.Ideal);
            }
            else
            {
                //set values for disabled style
                BaseHeader.Foreground = FindResource("DisabledLabelColor") as SolidColorBrush;
                BaseTextBox.Background = new SolidColorBrush(Colors.DarkGray);
                BaseTextBox.BorderThickness = new Thickness(2);
                BaseTextBox.BorderBrush = new SolidColorBrush(Colors.Transparent);
                BasePlaceholderText.Foreground = new SolidColorBrush(Colors.Gray);
                TextOptions.SetTextFormattingMode(BaseHeader, TextFormattingMode.Display);
                TextOptions.SetTextFormattingMode(BaseTextBox, TextFormattingMode.Display);
                TextOptions.SetTextFormattingMode(BasePlaceholderText, TextFormattingMode.Display);
            }

            if (UseSmallMode)
            {
                // Small mode: one box high plus 6, e.g. 36 for a box 30 high; MinHeight keeps
                // layout from shrinking it below that.
                MinHeight = BaseTextBox.ActualHeight + 6;
                Height = BaseTextBox.ActualHeight + 6;
                PlaceholderText = Header;
                // The ": " separator is added only when both header and text are non-empty: header
                // "Name" with text "42" shows "Name: " before indented text, while empty text
                // shows "Name" with default padding.
                if (PlaceholderText != null && PlaceholderText.Length > 0 && Text != null && Text.Length > 0)
                {
                    BasePlaceholderText.Text = BasePlaceholderText.Text + ": ";
                }
                BaseTextBox.VerticalAlignment = VerticalAlignment.Top;
                BaseHeader.Visibility = Visibility.Hidden;
                BasePlaceholderText.Visibility = Visibility.Visible;
                if (Text != null && Text.Length > 0)
                {
                    TextPadding = GetTextPaddingWithOffset();
                }
                else
                {
                    TextPadding = BaseTextBoxDefaultPadding;
                }
            }
            else
            {
                // Normal mode: header above the box plus 6, e.g. 30 + 16 + 6 = 52.
                Height = BaseTextBox.ActualHeight + BaseHeader.ActualHeight + 6;
                MinHeight = BaseTextBox.ActualHeight + BaseHeader.ActualHeight + 6;
                BaseHeader.Visibility = Visibility.Visible;
                BasePlaceholderText.Visibility = Visibility.Hidden;
                PlaceholderText = Header;
                TextPadding = BaseTextBoxDefaultPadding;
            }
        }

        private void ExtTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //default state if enabled is alse set to enabled style and if enabled changes to disabled the style is updated accordingly
            if (IsEnabled)
            {
                // The disabled branch reads "DisabledLabelColor" with FindResource, which throws
                // when the key is not found in the element tree or application resources, and
                // gives null through the as-cast if that resource is not a SolidColorBrush.
                BaseHeader.Foreground = new SolidColorBrush(Colors.Black);
                BaseTextBox.Background = new SolidColorBrush(Colors.White);
                BaseTextBox.BorderThickness = new Thickness(2);
                BaseTextBox.BorderBrush = new SolidColorBrush(Colors.Gray);
                BasePlaceholderText.Foreground = new SolidColorBrush(Colors.Gray);
                TextOptions.SetTextFormattingMode(BaseHeader, TextFormattingMode.Ideal);
                TextOptions.SetTextFormattingMode(BaseTextBox, TextFormattingMode.Ideal);
                TextOptions.SetTextFormattingMode(BasePlaceholderText, TextFormattingMode.Ideal);
            }
            else
            {
                //set values for disabled style
                BaseHeader.Foreground = FindResource("DisabledLabelColor") as SolidColorBrush;
                BaseTextBox.Background = new SolidColorBrush(Colors.LightGray);
                BaseTextBox.BorderThickness = new Thickness(2);
                BaseTextBox.BorderBrush = new SolidColorBrush(Colors.Transparent);
                BasePlaceholderText.Foreground = new SolidColorBrush(Colors.DarkGray);
                TextOptions.SetTextFormattingMode(BaseHeader, TextFormattingMode.Display);
                TextOptions.SetTextFormattingMode(BaseTextBox, TextFormattingMode.Display);
                TextOptions.SetTextFormattingMode(BasePlaceholderText, TextFormattingMode.Display);
            }
        }

        /// <summary>
        /// LostFocus bubbles, so this also runs when the inner box loses focus; it rebuilds the
        /// placeholder from Header and copies the inner text into Text before laying out the mode.
        /// </summary>
        private void ExtTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Resetting through the setter drops any ": " left by GotFocus before it is added
            // again below.
            PlaceholderText = Header;
            Text = BaseTextBox.Text;
            if (UseSmallMode)
            {
                // Here the separator also needs text, so an empty field shows the bare header.
                if (PlaceholderText != null && PlaceholderText.Length > 0 && Text != null && Text.Length > 0)
                {
                    BasePlaceholderText.Text = BasePlaceholderText.Text + ": ";
                }
                BaseHeader.Visibility = Visibility.Hidden;
                BasePlaceholderText.Visibility = Visibility.Visible;
                // Back to one box high with the box at the top, as GotFocus leaves it without
                // ShowHeaderWhileEditing.
                Height = BaseTextBox.ActualHeight;
                BaseTextBox.VerticalAlignment = VerticalAlignment.Top;
                // The indent depends on the header alone, so a non-empty header still indents an
                // empty field.
                if (PlaceholderText != null && PlaceholderText.Length > 0)
                {
                    TextPadding = GetTextPaddingWithOffset();
                }
                else
                {
                    TextPadding = BaseTextBoxDefaultPadding;
                }
            }
            else
            {
                BaseHeader.Visibility = Visibility.Visible;
                BasePlaceholderText.Visibility = Visibility.Hidden;
                PlaceholderText = Header;
                TextPadding = BaseTextBoxDefaultPadding;
            }
        }

        /// <summary>
        /// GotFocus bubbles, so this also runs when focus lands directly on the inner box, where
        /// the Focus call at the end then has nothing left to do.
        /// </summary>
        private void ExtTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (UseSmallMode)
            {
                PlaceholderText = Header;
                BasePlaceholderText.Visibility = Visibility.Visible;
                // While editing, the separator is shown whenever a header exists, even before any
                // text is typed.
                if (PlaceholderText != null && PlaceholderText.Length > 0)
                {
                    BasePlaceholderText.Text = BasePlaceholderText.Text + ": ";
                }
                if (ShowHeaderWhileEditing)
                {
                    // The control grows by the header height and the box moves to the bottom,
                    // leaving the header visible above it.
                    Height = BaseTextBox.ActualHeight + BaseHeader.ActualHeight;
                    BaseTextBox.VerticalAlignment = VerticalAlignment.Bottom;
                    BaseHeader.Visibility = Visibility.Visible;
                }
                else
                {
                    Height = BaseTextBox.ActualHeight;
                    BaseTextBox.VerticalAlignment = VerticalAlignment.Top;
                    BaseHeader.Visibility = Visibility.Hidden;
                }
                if (PlaceholderText != null && PlaceholderText.Length > 0)
                {
                    TextPadding = GetTextPaddingWithOffset();
                }
                else
                {
                    TextPadding = BaseTextBoxDefaultPadding;
                }
            }
            else
            {
                BaseHeader.Visibility = Visibility.Visible;
                BasePlaceholderText.Visibility = Visibility.Hidden;
                PlaceholderText = Header;
                TextPadding = BaseTextBoxDefaultPadding;
            }
            BaseTextBox.Focus();
        }
    }
}
