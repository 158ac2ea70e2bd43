using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui
{
    /// <summary>
    /// Short-lived note shown under a control (help or error text); one per owner window.
    /// </summary>
    public class Toast : Window
    {
        private TextBlock text_ = new TextBlock();
        private DispatcherTimer hideTimer_ = new DispatcherTimer();

        public Toast()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // The toast must not take the focus from the control it describes.
            ShowActivated = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            Background = new SolidColorBrush(Color.FromRgb(255, 255, 225));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            text_.Margin = new Thickness(6, 4, 6, 4);
            text_.MaxWidth = 300;
            text_.TextWrapping = TextWrapping.Wrap;
            Content = text_;
            hideTimer_.Interval = TimeSpan.FromSeconds(5);
            hideTimer_.Tick += delegate { hideTimer_.Stop(); Hide(); };
            MouseDown += delegate { Hide(); };
        }

        /// <summary>
        /// The control the toast is shown under.
        /// </summary>
        public FrameworkElement PlacementTarget { get; set; }

        /// <summary>
        /// Shows a string id's text (or the text itself when it is no id) under the placement target.
        /// </summary>
        public void ShowToast(string content)
        {
            string text = SytatiaPropertyManager.Instance.GetLocalString(content);
            text_.Text = (text != null && text.Length > 0) ? text : content;
            // Without a placement target the toast keeps its last position.
            if (PlacementTarget != null)
            {
                Point below = PlacementTarget.PointToScreen(new Point(0, PlacementTarget.ActualHeight));
                PresentationSource source = PresentationSource.FromVisual(PlacementTarget);
                if (source != null)
                {
                    // PointToScreen gives device pixels, but Left and Top are device-independent
                    // units. At 150% scaling, pixel 300 becomes 200.
                    below = source.CompositionTarget.TransformFromDevice.Transform(below);
                }
                Left = below.X;
                Top = below.Y;
            }
            Show();
            hideTimer_.Stop();
            // Restarting the timer gives a repeated toast its full 5 seconds.
            hideTimer_.Start();
        }
    }
}
