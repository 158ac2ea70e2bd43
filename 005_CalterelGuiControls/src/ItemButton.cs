using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Item of the IconListScroller: an image over a label.
    /// </summary>
    public class ItemButton : Button
    {
        public string ImageSource { set { } }

        public string LabelContent { set { } }

        public bool Selected { set { } }
    }
}
