/*
 * Window that hosts a popup and receives the close result as an event id, data and extra data.
 */
using System.Windows;

namespace Calterel.Gui.Common
{
    public interface IPopupContainer
    {
        Window PopupWindow { get; }
        void OnClosePopup(string eventId, string data, string extraData);
        void CloseContainer();
    }
}
