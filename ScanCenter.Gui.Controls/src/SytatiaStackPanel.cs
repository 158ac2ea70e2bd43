using System.Windows;
using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Holds the screens; OnShiftInitilize brings the current (enabled) screen into view and hides the others.
    /// </summary>
    public class SytatiaStackPanel : StackPanel
    {
        public void OnShiftInitilize()
        {
            UIElement current = null;
            foreach (UIElement child in this.Children)
            {
                // The last enabled child wins. If no child is enabled, every child is collapsed.
                if (child.IsEnabled)
                    current = child;
            }
            foreach (UIElement child in this.Children)
            {
                child.Visibility = (child == current) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
