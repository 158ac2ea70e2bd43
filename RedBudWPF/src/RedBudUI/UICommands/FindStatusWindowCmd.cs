/*
 * Decides, for incoming printer data, whether an existing status window is updated or destroyed,
 * or whether a new one must be created. Execute reads the printer info node and finds a matching
 * window through the window handler by unique ID or print object name. It then rewrites the
 * command type in cmdInfo and attaches the window found.
 */
using System;
using RedBudWPF.UIWriter;
using RedBudWPF.RBVisitors;
using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI;
using System.Windows;
namespace RedBudWPF.RedBudUI.UICommands
{
    public class FindStatusWindowCmd : IUICommand
    {
        public FindStatusWindowCmd()
        {
        }
        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            if (cmdInfo != null)
            {
                IRBDataElement data = cmdInfo.GetDataStore();
                if (data != null)
                {
                    try
                    {
                        // A missing printer info node leaves the command type unchanged. So does
                        // any exception, such as a failed cast, because the catch swallows it.
                        // Execute returns SUCCESS in every case.
                        PrinterInfoNode root = (PrinterInfoNode)data.GetElement(DataElementName.PrinterInfoTagName);
                        if (root != null)
                        {
                            string sUniqueId = root.GetUniqueID();
                            string sPrintObjectName = root.GetPrintObjectName();
                            RedbudWindow statusWnd = GetStatusWindow(wndHandler, sUniqueId, sPrintObjectName);
                            if (statusWnd != null)
                            {
                                WindowSettingsNode setNode = (WindowSettingsNode)data.GetElement(DataElementName.DialogSettingsTagName);
                                // For commands other than a search, the window's timer is stopped
                                // with automatic resume when the settings ask for notifications.
                                if (cmdInfo.GetCommandType() != UICommandID.UISearchCommand && setNode != null && setNode.IsNotificationInterested())
                                {
                                    statusWnd.StopTimer(true);
                                }
                                cmdInfo.SetRedudWindow(statusWnd);
                                // Missing settings, or a dispose flag of false, lead to an update.
                                // Only a set dispose flag turns the command into a destroy.
                                if (setNode == null || setNode.GetDisposeWndFlag() == false)
                                {
                                    cmdInfo.SetCommandType(UICommandID.UIUpdateWindowCommand);
                                }
                                else
                                {
                                    cmdInfo.SetCommandType(UICommandID.UIDestroyCommand);
                                }
                            }
                            else
                            {
                                // No usable window, including one found but already closed, means
                                // a new window must be created.
                                cmdInfo.SetCommandType(UICommandID.UICreateCommand);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            return RedBudAPIConstants.SUCCESS;
        }
        /// <summary>
        /// Lookup order: by unique ID, then by print object name as a key, then by the handler's
        /// print-object-name search. A closed result is unregistered and returned as null.
        /// </summary>
        private RedbudWindow GetStatusWindow(RBWindowHandler wndHandler, string sUniqueId, string sPrintObjectName)
        {
            RedbudWindow statusWnd = null;
            // An empty unique ID skips the first lookup.
            if (sUniqueId != "")
            {
                statusWnd = wndHandler.GetRedBudWindow(sUniqueId);
            }
            if (statusWnd == null)
            {
                statusWnd = wndHandler.GetRedBudWindow(sPrintObjectName);
                // When the window was keyed by print object name but a distinct, non-empty unique
                // ID now exists, both keys go to ResetRedBudWindowDictionary and the window takes
                // the new ID. An empty unique ID leaves the entry unchanged.
                if ((statusWnd != null) && (sUniqueId != "") && (sUniqueId != sPrintObjectName))
                {
                    wndHandler.ResetRedBudWindowDictionary(sPrintObjectName, sUniqueId, statusWnd);
                    statusWnd.SetUniqueID(sUniqueId);
                }
            }

            if (statusWnd == null)
            {
                statusWnd = wndHandler.GetRedBudWindowByPrintObjName(sPrintObjectName);
                if (statusWnd != null)
                {
                    // The window's current unique ID is passed as the old key and replaced by the
                    // incoming one, even when the incoming ID is empty.
                    wndHandler.ResetRedBudWindowDictionary(statusWnd.GetUniqueID(), sUniqueId, statusWnd);
                    statusWnd.SetUniqueID(sUniqueId);
                }
            }
            if ((statusWnd != null) && (statusWnd.IsClosed() == true))
            {
                // The window is unregistered under its unique ID when it has one, and otherwise
                // under its print object name.
                if (statusWnd.GetUniqueID() != "")
                {
                    wndHandler.UnRegisterWindow(statusWnd.GetUniqueID());
                }
                else
                {
                    wndHandler.UnRegisterWindow(statusWnd.GetPrintObjectName());
                }
                statusWnd = null;
            }
            return statusWnd;
        }
    }
}
