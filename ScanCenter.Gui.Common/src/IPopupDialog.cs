/*
 * Contract that a popup dialog implements: it receives framework callbacks, its parent window and
 * load and help requests, and it exposes its name.
 */
using System.Windows;

namespace Calterel.Gui.Common
{
    public interface IPopupDialog
    {
        void OnFrameworkCallback(string cmdId, string data);
        void SetParent(Window parent);
        string DialogName { get; }
        bool TriggerCallback();
        bool OnPopupLoaded();
        void ShowHelp();
    }
}
