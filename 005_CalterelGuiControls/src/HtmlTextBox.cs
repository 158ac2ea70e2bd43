using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Text block showing a localized string (HtmlText = string id) with simple HTML markup.
    /// </summary>
    public class HtmlTextBox : TextBlock
    {
        public string HtmlText { set { } }

        public double LineSpacing { set { } }
    }
}
