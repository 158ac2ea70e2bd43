/*
 * Creates the supply email window for a printer and hands it back through the command info, owned
 * by and centred on the parent window, without showing it. Success is returned only when the
 * command info, its data store, the printer-info element and the parent window are all present.
 */
using System.Windows;

using RedBudWPF.RBDataStore;

namespace RedBudWPF.RedBudUI.UICommands
{
    class CreateEmailWindowCmd : IUICommand
    {
        public CreateEmailWindowCmd() { }

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            int 
                 iStatus = RedBudAPIConstants.FAILURE; 

            if (cmdInfo != null)
            {
                IRBDataElement 
                    dataStore = cmdInfo.GetDataStore();

                if (dataStore != null)
                {
                    // The cast throws InvalidCastException if the stored element has another type;
                    // a null element passes through the cast and is caught by the check below.
                    PrinterInfoNode
                       infoNode = (PrinterInfoNode)dataStore.GetElement(DataElementName.PrinterInfoTagName);

                    if (infoNode != null)
                    {
                       RedbudWindow 
                            parentWnd = cmdInfo.GetParentWindow();
                           
                        if (parentWnd != null)
                        {
                            RedBudSupplyEmailWindow 
                                emailWindow = new RedBudSupplyEmailWindow(wndHandler, infoNode.GetUniqueID());  
                            emailWindow.Owner = parentWnd;
                            emailWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            cmdInfo.SetRedudWindow(emailWindow);

                            iStatus = RedBudAPIConstants.SUCCESS;
                        }
                    }
                }
            }

            return iStatus;
        }
    }
}
