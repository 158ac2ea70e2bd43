/*
 * Contract for the window that hosts the application's screens. It registers named types and moves
 * between screens by id, passing string data. It shows busy, popup, message-box and toast
 * feedback, manages named container controls and the help context, and exposes the WPF Window
 * itself. Results come back as FWEventArgs through the PopupClosed and ContainerControlChanged
 * events. IsSilentMode can only be set, not read.
 */
using System.Windows;

namespace Calterel.Gui.Common
{
    public interface IActivityContainer
    {
        bool RegisterType(string name, string type);
        bool UnRegisterType(string name);
        void OnUICallback(string id, string data);
        bool StartMain(string screenId, string data);
        bool MoveNextScreen(string screenId, string data);
        bool MovePreviousScreen(string screenId, string eventId, string data);
        bool MovePrevious(string data);
        bool IsOpaqued { get; set; }
        void ShowBusyDialog(bool show, string txtContent = "");
        void ShowBusyText(bool show, string txtContent = "");
        void ShowPopupDialog(string dialogName, bool show, string extraData, string titleId);
        /// <summary>
        /// Takes an untyped argument list, so the implementation decides the count, order and types
        /// of the arguments and the meaning of the int it returns.
        /// </summary>
        int ShowMessageBox(params object[] args);
        void ShowContainerControl(string controlName, bool visible);
        void UpdateContainerControl(string controlName, string Value);
        void EnableContainerControl(string controlName, bool enable);
        void ShowHelpErrorToast(FrameworkElement controlWithError, string txtLabel);
        void UpdateTitleText(bool bShowName);
        void SetCurrentHelpContext(string context);
        bool IsSilentMode { set; }
        event FWEventHandler PopupClosed;
        event FWEventHandler ContainerControlChanged;
        object invokeContainer(string name, string msg, params object[] args);
        void ShowToast(FrameworkElement control, string txtLabel);
        void ReStartMain(string screenId, string data, bool isSilent);
        void CloseApp();
        void ShowTaskBarProgress(bool show, int percent);
        Window WindowObject { get; }
        void ActivateWindow();
        void ShowWindowEx();
    }
}
