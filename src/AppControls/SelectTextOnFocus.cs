/*
 * Provides an attached Active property that makes a TextBox, or the BaseTextBox inside an
 * ExtTextBox, select all its text when it gains keyboard focus. Turning Active on hooks two
 * handlers: a preview left mouse press on an unfocused box focuses it and marks the event handled,
 * keeping the box's own mouse handling from placing the caret and clearing the selection, and the
 * focus event then selects everything. Turning it off unhooks both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Talmevio.AppConstructionKit.AppControls
{
    public class SelectTextOnFocus : DependencyObject
    {
        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.RegisterAttached("Active", typeof(bool), typeof(SelectTextOnFocus),
            new PropertyMetadata(false, ActivePropertyChanged));

        /// <summary>
        /// A value that is not a bool counts as false and unhooks; elements of other types are
        /// ignored. Removing a handler that was never added does nothing, so turning Active off
        /// twice raises no error.
        /// </summary>
        static void ActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox)
            {
                var textbox = d as TextBox;
                if ((e.NewValue as bool?).GetValueOrDefault(false))
                {
                    textbox.GotKeyboardFocus += OnKeyboardFocusSelectText;
                    textbox.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
                    
                }
                else
                {
                    textbox.GotKeyboardFocus -= OnKeyboardFocusSelectText;
                    textbox.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
                }
            }
            else if (d is ExtTextBox)
            {
                var textbox = d as ExtTextBox;
                if ((e.NewValue as bool?).GetValueOrDefault(false))
                {
                    textbox.BaseTextBox.GotKeyboardFocus += OnKeyboardFocusSelectText;
                    textbox.BaseTextBox.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
                }
                else
                {
                    textbox.BaseTextBox.GotKeyboardFocus -= OnKeyboardFocusSelectText;
                    textbox.BaseTextBox.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
                }
            }
        }

        static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click may land on an element inside the box, so the visual tree is walked up to
            // find the enclosing box.
            var parent = GetParentFromVisualTree(e.OriginalSource);
            if (parent == null)
            {
                return;
            }

            if (parent is TextBox)
            {
                TextBox textBox = (TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
            else if (parent is ExtTextBox)
            {
                ExtTextBox textBox = (ExtTextBox)parent;
                
                if (!textBox.BaseTextBox.IsKeyboardFocusWithin)
                {
                    textBox.BaseTextBox.Focus();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Acts only when the element that received focus is itself a TextBox.
        /// </summary>
        static void OnKeyboardFocusSelectText(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OriginalSource is TextBox)
            {
                TextBox textBox = e.OriginalSource as TextBox;
                if (textBox != null)
                {
                    textBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Returns the source itself or its nearest ancestor that is a TextBox, ExtTextBox or
        /// ComboBox; a source that is not a UIElement, or no match up to the root, gives null. A
        /// ComboBox stops the walk, and the mouse handler then leaves the event alone.
        /// </summary>
        static DependencyObject GetParentFromVisualTree(object source)
        {
            DependencyObject parent = source as UIElement;
            while (parent != null && !(parent is TextBox) && !(parent is ExtTextBox) && !(parent is ComboBox))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent;
        }

        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(ExtTextBox))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]

        public static bool GetActive(DependencyObject @object) { return (bool)@object.GetValue(ActiveProperty); }
        public static void SetActive(DependencyObject @object, bool value) { @object.SetValue(ActiveProperty, value); }
    }
}
