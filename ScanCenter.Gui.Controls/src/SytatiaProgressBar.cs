using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Progress bar of the device search dialog.
    /// </summary>
    public class SytatiaProgressBar : ProgressBar
    {
    }
}
