/*
 * Data source for a scrolling icon list: the host asks it for the count, ids and buttons by
 * position and reports item clicks back to it.
 */
using System.Windows;

namespace Calterel.Gui.Common
{
    public interface IIconScrollerAdapter
    {
        void Initialize(UIElement parentControl);
        int Count { get; }
        string getElementId(int pos);
        UIElement getItemButton(UIElement itemBtn, int pos);
        bool onItemClick(int pos, string itemId);
        bool isFactoryDefault(int pos);
        string getDefaultElementId();
    }
}
