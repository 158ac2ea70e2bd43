/*
 * Creates a RedBudMessageWindow for the printer identified by the data store's PrinterInfo node.
 * It makes the command's parent window the owner and stores the new window in the command info,
 * where later commands such as positioning, updating and disposing find it.
 */
using System.Windows;

using RedBudWPF.RBDataStore;


namespace RedBudWPF.RedBudUI.UICommands
{
    class CreateMessageWindowCmd : IUICommand
    {
        public CreateMessageWindowCmd()
        {

        }

        #region IUICommand Members

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            if (cmdInfo != null)
            {
                RedbudWindow parentWnd = cmdInfo.GetParentWindow();
                IRBDataElement dataStore = cmdInfo.GetDataStore();
                if (dataStore != null)
                {
                    // The unique ID from PrinterInfo is passed to the new window; without that
                    // node no window is created.
                    PrinterInfoNode printInfo = (PrinterInfoNode)dataStore.GetElement(DataElementName.PrinterInfoTagName);
                    if (printInfo != null)
                    {
                        RedBudMessageWindow msgWnd = new RedBudMessageWindow(wndHandler, printInfo.GetUniqueID());
                        msgWnd.Owner = parentWnd;
                        cmdInfo.SetRedudWindow(msgWnd);
                    }
                }
            }
            // Returns SUCCESS in every case, including when no window was created, so the result
            // does not show whether a window exists.
            return  RedBudAPIConstants.SUCCESS;
        }

        #endregion
    }
}
