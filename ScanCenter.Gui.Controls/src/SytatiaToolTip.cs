using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Tooltip showing a localized text.
    /// </summary>
    public class SytatiaToolTip : ToolTip
    {
        public string TipContent
        {
            // Write-only; the text is shown exactly as given.
            set { this.Content = value; }
        }
    }
}
