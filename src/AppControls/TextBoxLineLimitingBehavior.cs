using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// Only allows for limited Lines (<see cref="TextBoxMaxAllowedLines"/> property).
    /// Additional and excessive lines will be removed.
    /// </summary>
    public class TextBoxLineLimitingBehavior : Behavior<TextBox>, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        protected override void OnAttached()
        {
            // Removing first keeps the handler from being registered twice if the behavior is
            // attached again.
            AssociatedObject.TextChanged -= OnTextBoxTextChanged; // to avoid duplicate or multiple registrations
            AssociatedObject.TextChanged += OnTextBoxTextChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.TextChanged -= OnTextBoxTextChanged;
        }

        /// <summary>
        /// Registered as attached properties, but read through the behavior instance. 0 or less
        /// turns the limit off.
        /// </summary>
        public static readonly DependencyProperty TextBoxMaxAllowedLinesProperty =
                DependencyProperty.RegisterAttached("TextBoxMaxAllowedLines", typeof(int), typeof(TextBoxLineLimitingBehavior), new PropertyMetadata(0));

        public static readonly DependencyProperty IsLimitterEnabledProperty =
                DependencyProperty.RegisterAttached("IsLimitterEnabled", typeof(bool), typeof(TextBoxLineLimitingBehavior), new PropertyMetadata(true)); // initial condition: limitter is activated.

        /// <summary>
        /// Runs after the text has already changed, so lines over the limit are undone by editing
        /// the text again. Setting Text raises TextChanged once more; that second pass ends once
        /// the count is back within the limit.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int lines = tb.LineCount;

            if (TextBoxMaxAllowedLines <= 0)
                return;

            if (!IsLimitterEnabled)
                return;

            if (lines > TextBoxMaxAllowedLines)
            {
                // Fallback when there is no change record: remove one character at the start of
                // the first line past the limit. For example, a limit of 3 cuts at the start of
                // line index 3.
                int nCharactersToRemove = tb.GetCharacterIndexFromLineIndex(TextBoxMaxAllowedLines);
                int nNewCharsLen = 1;
                var changeObj = e.Changes.LastOrDefault();
                if (changeObj != null)
                {
                    // A change that ends the text and starts before the first line past the limit,
                    // such as pasted, loaded or bound text, loses only its lines past the limit:
                    // the cut goes before the line break that ends the last line kept.
                    int nChangeEnd = changeObj.Offset + changeObj.AddedLength;
                    if (nChangeEnd == tb.Text.Length && changeObj.Offset < nCharactersToRemove)
                    {
                        nCharactersToRemove = changeObj.Offset + tb.Text.Substring(changeObj.Offset, nCharactersToRemove - changeObj.Offset).TrimEnd().Length;
                        nNewCharsLen = nChangeEnd - nCharactersToRemove;
                    }
                    else
                    {
                        // Any other change is undone, by removing exactly the characters it added
                        // at its offset.
                        nCharactersToRemove = changeObj.Offset;        // Cut the changes off.
                        nNewCharsLen = changeObj.AddedLength;
                    }
                }
                // Guards Remove against an offset at or past the end. The result is trimmed and
                // the caret placed at the end, so the trim may also drop leading or trailing
                // whitespace the user typed.
                if (nCharactersToRemove < tb.Text.Length)
                {
                    tb.Text = (tb.Text.Remove(nCharactersToRemove, nNewCharsLen)).Trim();
                    tb.Select(tb.Text.Length, 0);
                }
            }
        }

        public int TextBoxMaxAllowedLines
        {
            get { return (int)GetValue(TextBoxMaxAllowedLinesProperty); }
            set
            {
                SetValue(TextBoxMaxAllowedLinesProperty, value);
                NotifyPropertyChanged();
            }
        }

        public bool IsLimitterEnabled
        {
            get { return (bool)GetValue(IsLimitterEnabledProperty); }
            set
            {
                SetValue(IsLimitterEnabledProperty, value);
                NotifyPropertyChanged();
            }
        }
    }


}
