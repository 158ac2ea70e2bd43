using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Row of ItemButtons filled from an IIconScrollerAdapter.
    /// </summary>
    public class IconListScroller : UserControl
    {
        public void LayoutControls()
        {
        }

        public void ScrollToSelecetPage(int pos)
        {
        }

        public void SelectItem(int pos, bool select)
        {
        }
    }
}
