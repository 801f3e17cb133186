// Stand-in for MahApps.Metro's FlipView, which no package registry serves here: a selector that
// shows its selected item between a back and a forward button.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace MahApps.Metro.Controls
{
    public class FlipView : Selector
    {
        private Button m_BackButton;
        private Button m_ForwardButton;
        private bool m_bControlButtonsHidden = false;

        static FlipView()
        {
            FrameworkElementFactory backButton = new FrameworkElementFactory(typeof(Button), "PART_BackButton");
            backButton.SetValue(DockPanel.DockProperty, Dock.Left);
            backButton.SetValue(ContentControl.ContentProperty, "<");

            FrameworkElementFactory forwardButton = new FrameworkElementFactory(typeof(Button), "PART_ForwardButton");
            forwardButton.SetValue(DockPanel.DockProperty, Dock.Right);
            forwardButton.SetValue(ContentControl.ContentProperty, ">");

            FrameworkElementFactory selectedItem = new FrameworkElementFactory(typeof(ContentPresenter));
            selectedItem.SetBinding(ContentPresenter.ContentProperty,
                new Binding("SelectedItem") { RelativeSource = RelativeSource.TemplatedParent });
            selectedItem.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ItemTemplateProperty));

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(backButton);
            panel.AppendChild(forwardButton);
            panel.AppendChild(selectedItem);

            // A style key of its own, for which no theme has a style: with ItemsControl's key, the
            // theme's ItemsControl style would set the Template and this one would never be used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlipView), new FrameworkPropertyMetadata(typeof(FlipView)));
            TemplateProperty.OverrideMetadata(typeof(FlipView),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(FlipView)) { VisualTree = panel }));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_BackButton = (Button)GetTemplateChild("PART_BackButton");
            m_ForwardButton = (Button)GetTemplateChild("PART_ForwardButton");
            m_BackButton.Click += (sender, e) => GoBack();
            m_ForwardButton.Click += (sender, e) => GoForward();
            if (m_bControlButtonsHidden)
            {
                HideControlButtons();
            }
        }

        public void GoBack()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;
            }
        }

        /// <summary>
        /// At the last item GoForward, and at the first GoBack, does nothing here while both
        /// buttons stay visible. MahApps' FlipView hides the button that has no item to go to.
        /// </summary>
        public void GoForward()
        {
            if (SelectedIndex < Items.Count - 1)
            {
                SelectedIndex++;
            }
        }

        public void HideControlButtons()
        {
            m_bControlButtonsHidden = true;
            if (m_BackButton != null)
            {
                m_BackButton.Visibility = Visibility.Collapsed;
                m_ForwardButton.Visibility = Visibility.Collapsed;
            }
        }
    }
}
