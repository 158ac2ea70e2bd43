/*
 * Decides the window operation but does not carry it out. It reads the parsed document held in the
 * UICommandInfo and looks the target window up in the given handler. It then writes the chosen
 * command type back into the same UICommandInfo, and for an existing window the window as well.
 */
using RedBudWPF.RBDataStore;

namespace RedBudWPF.RedBudUI.UICommands
{
    /*
     *  Finds the window a document is for, by PrinterInfo/uniqueId or else by
     *  PRINTOBJECTNAME, and sets the command: create when there is none,
     *  destroy when WindowSettings/DisposeWindow is set, else update.
     */
    class FindRBWindowCmd : IUICommand
    {
        public FindRBWindowCmd()
        {
        }

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            // Stays NO_STATUS when the command info, handler, document or PrinterInfo is missing;
            // the command type is then left unchanged.
            int ret = RedBudAPIConstants.NO_STATUS;
            if (cmdInfo != null && wndHandler != null)
            {
                IRBDataElement data = cmdInfo.GetDataStore();
                PrinterInfoNode printerInfo = (data != null) ? (PrinterInfoNode)data.GetElement(DataElementName.PrinterInfoTagName) : null;
                if (printerInfo != null)
                {
                    string sKey = printerInfo.GetUniqueID();
                    // An empty unique id skips the first lookup; sKey ends up holding whichever
                    // key matched, so the UnRegisterWindow below removes the right entry.
                    RedbudWindow rbWindow = (sKey != "") ? wndHandler.GetRedBudWindow(sKey) : null;
                    if (rbWindow == null)
                    {
                        sKey = printerInfo.GetPrintObjectName();
                        rbWindow = wndHandler.GetRedBudWindow(sKey);
                    }

                    // A window that has closed but is still registered is dropped, so a new one is
                    // created in its place.
                    if (rbWindow != null && rbWindow.IsClosed())
                    {
                        wndHandler.UnRegisterWindow(sKey);
                        rbWindow = null;
                    }

                    if (rbWindow == null)
                    {
                        cmdInfo.SetCommandType(UICommandID.UICreateCommand);
                    }
                    else
                    {
                        WindowSettingsNode settings = (WindowSettingsNode)data.GetElement(DataElementName.DialogSettingsTagName);
                        // The window is set only on the update and destroy paths; the create path
                        // leaves it unset.
                        cmdInfo.SetRedudWindow(rbWindow);
                        if (settings != null && settings.GetDisposeWndFlag())
                        {
                            cmdInfo.SetCommandType(UICommandID.UIDestroyCommand);
                        }
                        else
                        {
                            cmdInfo.SetCommandType(UICommandID.UIUpdateWindowCommand);
                        }
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }
    }
}
