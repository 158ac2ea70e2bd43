using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Calterel.App;
using Calterel.Gui.Common;
using Calterel.Gui.Controller;

namespace Calterel.Gui
{
    /// <summary>
    /// Modal window hosting one popup dialog (about, scan another, device search, preset save,
    /// save location): styled by key, grows the dialog in, reports the dialog's result when closed.
    /// </summary>
    public class PopupContainer : Window
    {
        private Point clientLeftTop_;
        private IPopupDialog content_;

        /// <param name="clientLeftTop">Screen position of the host window's client area.</param>
        /// <param name="styleKey">Application style of the window ("NormalPopup", "DevSearchPopup").</param>
        public PopupContainer(Point clientLeftTop, string styleKey)
        {
            clientLeftTop_ = clientLeftTop;
            SetResourceReference(StyleProperty, styleKey);
            WindowStartupLocation = WindowStartupLocation.Manual;
            // F1 (the Help command) goes to the hosted dialog's own help.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnHelp));
            Loaded += new RoutedEventHandler(OnLoaded);
            Closed += new EventHandler(OnClosed);
        }

        /// <summary>
        /// Hosts the dialog (a UserControl implementing IPopupDialog).
        /// </summary>
        public void SetContent(string dialogName, IPopupDialog content)
        {
            // Call before the window loads: OnLoaded, help and close use content_ without a null
            // check. The content must be a FrameworkElement, or the cast throws.
            content_ = content;
            FrameworkElement element = (FrameworkElement)content;
            element.HorizontalAlignment = HorizontalAlignment.Center;
            element.VerticalAlignment = VerticalAlignment.Center;
            Content = element;
            content.SetParent(this);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Keep the full size while the dialog grows from nothing
            Width = ActualWidth;
            Height = ActualHeight;
            SizeToContent = SizeToContent.Manual;
            Win32Helper.CenterOnClient(this, clientLeftTop_);
            content_.OnPopupLoaded();

            // A dialog type without a Scale dependency property is shown at full size at once,
            // with no animation.
            DependencyPropertyDescriptor scale = DependencyPropertyDescriptor.FromName("Scale", content_.GetType(), content_.GetType());
            if (scale != null)
            {
                UIElement element = (UIElement)content_;
                if (GuiController.Instance.GetFlag("disableanimation"))
                {
                    element.SetValue(scale.DependencyProperty, 1.0);
                }
                else
                {
                    // Scale runs from 0 to 1 over 250 ms and then holds at 1.
                    element.BeginAnimation(scale.DependencyProperty, new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(250))));
                }
            }
        }

        private void OnHelp(object sender, ExecutedRoutedEventArgs e)
        {
            content_.ShowHelp();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Runs on every close, the title bar button included, so the dialog's callback runs
            // once for each close.
            content_.TriggerCallback();
        }
    }
}
