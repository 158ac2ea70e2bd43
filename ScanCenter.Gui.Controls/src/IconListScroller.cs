/*
 * Shows a horizontally scrolling row of ItemButtons whose number, look and click handling come
 * from an IIconScrollerAdapter. Assigning Adapter initializes the adapter with this control and
 * rebuilds the row at once. LayoutControls can be called again to rebuild the row, and the
 * position-based methods act on the button at that index.
 */
using System.Windows;
using System.Windows.Controls;

using Calterel.Gui.Common;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Scrolling row of ItemButtons whose content and clicks go to an IIconScrollerAdapter
    /// (the adapter is initialized with this control when it is set).
    /// </summary>
    public class IconListScroller : UserControl
    {
        private IIconScrollerAdapter adapter_;
        private StackPanel panel_;

        public IconListScroller()
        {
            panel_ = new StackPanel();
            panel_.Orientation = Orientation.Horizontal;
            ScrollViewer viewer = new ScrollViewer();
            viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            viewer.Content = panel_;
            this.Content = viewer;
        }

        public IIconScrollerAdapter Adapter
        {
            set
            {
                adapter_ = value;
                adapter_.Initialize(this);
                LayoutControls();
            }
        }

        public void LayoutControls()
        {
            panel_.Children.Clear();
            if (adapter_ == null)
                return;
            for (int pos = 0; pos < adapter_.Count; pos++)
            {
                ItemButton button = new ItemButton();
                // A per-iteration copy, because the for-loop variable is shared and every handler
                // would otherwise see its final value.
                int itemPos = pos;
                // Each click passes the position together with the adapter's element id for it,
                // looked up when the click happens.
                button.Click += delegate { adapter_.onItemClick(itemPos, adapter_.getElementId(itemPos)); };
                panel_.Children.Add(button);
                adapter_.getItemButton(button, pos);
            }
        }

        public void ScrollToSelecetPage(int pos)
        {
            // Out-of-range positions are ignored, so a value such as -1 does nothing.
            if (pos >= 0 && pos < panel_.Children.Count)
            {
                (panel_.Children[pos] as FrameworkElement).BringIntoView();
            }
        }

        public void SelectItem(int pos, bool select)
        {
            if (pos >= 0 && pos < panel_.Children.Count)
            {
                (panel_.Children[pos] as ItemButton).Selected = select;
            }
        }
    }
}
