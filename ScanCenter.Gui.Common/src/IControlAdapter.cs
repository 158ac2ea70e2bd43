/*
 * Click callbacks for a control: one runs before the click and one runs for an item click.
 */
using System;

namespace Calterel.Gui.Common
{
    public interface IControlAdapter
    {
        bool OnBeforeClick(object sender, EventArgs args);
        bool OnItemClick(object sender, EventArgs args);
    }
}
