/*
 * Uses the printer info and dialog settings in the command's data store to decide whether to open
 * a status window or to skip the UI. When no window is attached yet and the settings want
 * notifications with a nonzero display time, it creates a RedBudStatusWindow for the printer and
 * stores it on the command info. When notifications are not wanted, it instead builds an action
 * string from the on-close job list and sends it through the window handler without showing
 * anything.
 */
using System;
using RedBudWPF.RBDataStore;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using RedBudWPF.ErrorResource;
using RedBudWPF.Utility;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RedBudUI.UICommands
{
    /*
     *  Concrete type of UI command.
     *  
     */
    public class CreateStatusWindowCmd : IUICommand
    {
        public CreateStatusWindowCmd()
        {
        }

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            // Stays RB_ERROR when there is no data store, a window already exists, the printer or
            // settings node is missing, notifications are wanted with a display time of 0, or no
            // job status node is present.
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            if (cmdInfo != null)
            {
                IRBDataElement element = cmdInfo.GetDataStore();
                if (element != null)
                {
                    RedbudWindow window = cmdInfo.GetRedudWindow();

                    // When a window is already attached, this command does nothing and returns
                    // RB_ERROR.
                    if (window == null)
                    {
                        PrinterInfoNode printerInfoNode = (PrinterInfoNode)element.GetElement(DataElementName.PrinterInfoTagName);

                        WindowSettingsNode windowSettingsNode = (WindowSettingsNode)element.GetElement(DataElementName.DialogSettingsTagName);

                        if (printerInfoNode != null && windowSettingsNode != null)
                        {
                            //To check whether window should be created, to show the alerts/jobs
                            if (windowSettingsNode.IsNotificationInterested() &&
                                windowSettingsNode.GetDisplayTime() != 0)
                            {
                                RedBudStatusWindow wnd = new RedBudStatusWindow(wndHandler,
                                                                                printerInfoNode.GetUniqueID(),
                                                                                printerInfoNode.GetPrintObjectName(),
                                                                                printerInfoNode.GetModelName(),
                                                                                printerInfoNode.GetHardwareName());
                            
                                cmdInfo.SetRedudWindow(wnd);
                                iRC = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;

                            }
                            else if (!windowSettingsNode.IsNotificationInterested())
                            {
                                // For GUIDLESS case, no need to show UI.
                                // flow control to close the apps.

                                JobStatus jobStatusInfo = (JobStatus)element.GetElement(DataElementName.JobStatusRootTagName);

                                if(jobStatusInfo != null)
                                {
                                    // OnClosejobList reduces the job list string before it is
                                    // packed, with the printer identity, the display name and the
                                    // root node's type, into the action string.
                                    String sJobList = jobStatusInfo.GetJobList() ;

                                    String sOnCloseJobList = RBGenericUtil.OnClosejobList(sJobList);

                                    // The node type of the data store root goes into the action
                                    // string as an integer.
                                    nodeType nodeTypeValue = element.GetNodeType();

                                    String sActionString = RBGenericUtil.GetActionString(sOnCloseJobList,
                                        printerInfoNode.GetUniqueID(),
                                        printerInfoNode.GetPrintObjectName(),
                                        printerInfoNode.GetModelName(),
                                        printerInfoNode.GetHardwareName(),
                                        windowSettingsNode.GetDisplayName(), (int)nodeTypeValue);
                            
  
                                    // Sending the action here, with no window created, is how this
                                    // path ends without any UI.
                                    wndHandler.TakeAction(sActionString);
                                    iRC = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                                }
                            }
                        }
                    }
                }
            }

            return iRC;
        }
    }
}
