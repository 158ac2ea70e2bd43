/*
 * Copies printer identity and window settings from the data store into an existing status window,
 * then shows it. The command needs a data store, a window, a window-settings node and a
 * printer-info node. If any of them is missing it returns FAILURE and leaves the window untouched.
 * Every setter runs before ShowRBDialog, which reads the title, priority tab, display time and
 * notification flag they store.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter;

namespace RedBudWPF
{
    namespace RedBudUI
    {
        namespace UICommands
        {
            public class UpdateStatusWindowCmd : IUICommand
            {
                public UpdateStatusWindowCmd()
                {
                }

                /// <summary>
                /// Executes the command 
                /// </summary>
                /// <param name="cmdInfo">information necessary to execute the command</param>
                /// <param name="wndHandler"> the status window manager</param>
                /// <returns>0 if successful; otherwise, -1</returns>
                public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
                {
                    int iResult = RedBudAPIConstants.FAILURE;
                    if (cmdInfo != null)
                    {
                        IRBDataElement dataStore = cmdInfo.GetDataStore();
                        // A direct cast, so the window held in the command info must be a
                        // RedBudStatusWindow.
                        RedBudStatusWindow statusWnd = (RedBudStatusWindow)cmdInfo.GetRedudWindow();
                        if (dataStore != null && statusWnd != null)
                        {
                            WindowSettingsNode windowSettings = (WindowSettingsNode)dataStore.GetElement(DataElementName.DialogSettingsTagName);
                            PrinterInfoNode printerInfo = (PrinterInfoNode)dataStore.GetElement(DataElementName.PrinterInfoTagName);
                            if (windowSettings != null && printerInfo != null)
                            {
                                statusWnd.SetUniqueID(printerInfo.GetUniqueID());
                                statusWnd.SetPrintObjectName(printerInfo.GetPrintObjectName());
                                statusWnd.SetModelName(printerInfo.GetModelName());
                                statusWnd.SetHWName(printerInfo.GetHardwareName());
                                statusWnd.SetVendorName(printerInfo.GetVendorName());

                                statusWnd.SetNotificationInterested(windowSettings.IsNotificationInterested());

                                string dlgTitle = windowSettings.GetDisplayName();
                                // For right-to-left layouts, a left-to-right mark (U+200E) goes
                                // right after the first ")". For example, "Name (Model)" gets the
                                // mark after its closing parenthesis. A title with no ")" stays
                                // unchanged.
                                if (windowSettings.IsRTL())
                                { 
                                    int iStart = -1;
                                    string RTLMarker = "\u200E";
                                    //The RTL embedded model name before the ending paren for printer status on Windows8
                                    iStart = dlgTitle.IndexOf(")");
                                    if (iStart != -1)
                                    {
                                        dlgTitle = dlgTitle.Insert(iStart+1, RTLMarker);
                                    }
                                }

                                statusWnd.SetDialogTitle(dlgTitle);

                                statusWnd.SetDisplayTime(windowSettings.GetDisplayTime());
                               
                                // The RTL flag goes with the language, so the window can set its
                                // direction together with the strings.
                                statusWnd.SetDlgLanguage(windowSettings.GetLanguage(), windowSettings.IsRTL());
                                statusWnd.SetPriorityTab(windowSettings.GetPriorityTab());
                                // The data store is attached before showing, so actions that the
                                // window builds later can read its node type and elements.
                                statusWnd.SetRBDialogData(dataStore);
                                // In testing mode ShowRBDialog returns at once, but the command
                                // still reports SUCCESS.
                                statusWnd.ShowRBDialog(windowSettings.IsWindowMaximized(), cmdInfo.IsTesting());
                                iResult = RedBudAPIConstants.SUCCESS;
                            }
                        }
                    }

                    return iResult;
                }

            }
        }
    }
}
