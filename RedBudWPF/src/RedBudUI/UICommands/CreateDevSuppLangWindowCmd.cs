/*
 * Creates a device language window only when the command info has a data store, holds no window
 * yet, and the data store contains printer info. The new window is stored back into the command
 * info, so later commands in the sequence can find it.
 */
using RedBudWPF.RBDataStore;

namespace RedBudWPF
{
    namespace RedBudUI
    {
        namespace UICommands
        {
            class CreateDevSuppLangWindowCmd : IUICommand
            {
                public CreateDevSuppLangWindowCmd()
                {
                }

                /// <summary>
                /// Executes the command 
                /// </summary>
                /// <param name="cmdInfo">information necessary to execute the command</param>
                /// <param name="wndHandler"> the device settings window manager</param>
                /// <returns>0 if successful; otherwise, -1</returns>
                public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
                {
                    // FAILURE is the default result. It is returned when any check fails,
                    // including when a window already exists.
                    int iResult = RedBudAPIConstants.FAILURE;
                    if (cmdInfo != null)
                    {
                        IRBDataElement dataStore = cmdInfo.GetDataStore();
                        if (dataStore != null)
                        {
                            RedbudWindow window = cmdInfo.GetRedudWindow();
                            if (window == null)
                            {
                                PrinterInfoNode printerInfo = (PrinterInfoNode)dataStore.GetElement(DataElementName.PrinterInfoTagName);
                                if (printerInfo != null)
                                {
                                    // The window gets the print object name from the printer info.
                                    RedBudDevLanguageWindow rbDialog = new RedBudDevLanguageWindow(wndHandler, printerInfo.GetPrintObjectName());
                                    cmdInfo.SetRedudWindow(rbDialog);
                                    iResult = RedBudAPIConstants.SUCCESS;
                                }
                            }
                        }
                    }

                    return iResult;
                }
            }
        }
    }
}
