using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Calterel.Gui.Common;

namespace Calterel.Gui
{
    /// <summary>
    /// Help or error note placed just above the control in error (the host sets Left and Top from Height).
    /// </summary>
    public class HelpAndErrorToast : Window
    {
        private DispatcherTimer closeTimer_ = new DispatcherTimer();

        /// <param name="controller">Controller giving the text of the string id.</param>
        /// <param name="txtLabel">String id of the text (or the text itself).</param>
        public HelpAndErrorToast(IController controller, string txtLabel)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // Not activated, so focus stays on the control in error.
            ShowActivated = false;
            Width = 260;
            // Fixed height: the host places the toast at the control's top minus this height.
            Height = 48;
            Background = new SolidColorBrush(Color.FromRgb(255, 255, 225));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            string text = controller.Invoke("getGuiString", txtLabel) as string;
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(6, 4, 6, 4);
            textBlock.TextWrapping = TextWrapping.Wrap;
            // Falls back to txtLabel when it names no known string.
            textBlock.Text = (text != null && text.Length > 0) ? text : txtLabel;
            Content = textBlock;

            // Closes on its own 5 s after loading, or at the first click. Closed stops the timer,
            // so no Tick follows a close by click.
            closeTimer_.Interval = TimeSpan.FromSeconds(5);
            closeTimer_.Tick += delegate { closeTimer_.Stop(); Close(); };
            Loaded += delegate { closeTimer_.Start(); };
            MouseDown += delegate { Close(); };
            Closed += delegate { closeTimer_.Stop(); };
        }
    }
}
