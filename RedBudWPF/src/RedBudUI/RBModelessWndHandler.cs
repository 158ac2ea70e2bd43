using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace RedBudWPF.RedBudUI
{
    class RBModelessWndHandler : RBWindowHandler
    
    {

        // This only work for Create modeless window request in Windowhandler thread.
        // This is for part of ability that could open more than one modeless at a time.
        // Also, this could kill main thread issue (that a modeless window would specifically
        // allocate it's own thread to create and destroy, so that no modeless window would
        // cause the UI doublock issue.)
        ManualResetEvent createCommandEvent = new ManualResetEvent(false);
        private Object m_LockObject = new Object();

        public RBModelessWndHandler(WindowManager wndManager, ResourceManager resManager, Dictionary<UICommandID, IUICommand> uiCommands)
            : base(wndManager, resManager, uiCommands)
        {
        }

        #region public methods

        /*! \brief Central request handler to parse RBAR command info, create commands
         * and feed into WindowManager the request process. RB Design has formalized the 
         * RBAR to RBUI to be highly asynchronous. The "Create", "Delta" and "Destroy" commands
         * are all via separate data/command message which is implemented in the WindowManager 
         * and  RBWindowHandler. 
         * \param[in] dataStore - Data carrier from RBAR;
         * \return - int operation result, 0 is success.
         */
        public override int ProcessRequest(IRBDataElement dataStore)
        {
            // The info starts as a Find command. Find may change its type and window, and the
            // branch below reads both.
            UICommandInfo commandInfo = CreateCommandInfo(dataStore);

            // Some cases may make sense when we want to know if a useful UI has been there. 
            // We need to send a Find command to find this window - then the CommandInfo's 
            // Redbud window object will be updated, then we're able to deference it.
            IUICommand findCommand;

            // Critical section - when processing modeless w/ create/delta sent together.
            lock (m_LockObject)
            {
                if (m_UICommands.ContainsKey(UICommandID.UIFindCommand))
                {
                    findCommand = m_UICommands[UICommandID.UIFindCommand];
                    findCommand.Execute(commandInfo, this);
                }

                if (commandInfo.GetCommandType() == UICommandID.UICreateCommand)
                {
                    this.ProcessCreateUiRequest(commandInfo);
                }
                else
                {
                    this.ProcessUpdateUiRequest(commandInfo);
                }
            }

            return RedBudAPIConstants.SUCCESS;
        }

        // Handling create UI request
        private int ProcessCreateUiRequest(UICommandInfo commandInfo)
        {
            int iReturn = RedBudAPIConstants.FAILURE;
            RedbudWindow rbWindow = null;
            try
            {
                if (commandInfo != null)
                {
                    // First we need to make sure that the large chunk of command thread is separated from the 
                    // windowhandler/windowmanager/logdevice component which controls UI queueing and process.
                    createCommandEvent.Reset();
                    List<IUICommand> reqList = GetCommandList(commandInfo.GetCommandType());
                    // Each modeless window gets its own STA thread and dispatcher, so a blocked
                    // window cannot stall the handler thread or other windows.
                    Thread nThd = new Thread(delegate()
                    {
                        try
                        {
                            foreach (IUICommand uiCommand in reqList)
                            {
                                if (uiCommand != null)
                                {
                                    uiCommand.Execute(commandInfo, this);
                                }
                            }

                            // Process Message pump in case RedbudWindow is a modeless one.
                            rbWindow = commandInfo.GetRedudWindow();
                            //Release waiting thread.
                            createCommandEvent.Set();
                            if (rbWindow != null)
                            {
                                rbWindow.Closed += delegate(object sender1, EventArgs e1)
                                {
                                    // Shutting down the dispatcher when the window closes makes
                                    // Dispatcher.Run return, which ends the thread.
                                    rbWindow.Dispatcher.InvokeShutdown();
                                };
                                //Message pump is required to allow the dispatcher (and therefore)
                                //RBWindow to stay alive on this pseudo main thread.
                                Dispatcher.Run();
                            }
                        }

                        catch (Exception exp)
                        {
                            exp.Message.Remove(0);
                            //Release the waiting thread when a create command failed before it was released.
                            if (rbWindow == null)
                            {
                                createCommandEvent.Set();
                            }
                        }
                    });

                    nThd.SetApartmentState(ApartmentState.STA);
                    nThd.IsBackground = true;
                    nThd.Start();

                    // Wait until the window thread has run the create commands.
                    createCommandEvent.WaitOne();
                    // Short pause before returning to the caller.
                    System.Threading.Thread.Sleep(50);

                    iReturn = RedBudAPIConstants.SUCCESS;

                }
            }
            catch (Exception)
            {
            }

            return iReturn;
        }

        // Handling Delta update request.
        private int ProcessUpdateUiRequest(UICommandInfo commandInfo)
        {
            // Returns FAILURE without running anything if no window is known for the request.
            int iReturn;
            RedbudWindow rbWindow;

            iReturn = RedBudAPIConstants.FAILURE;
            rbWindow = null;

            if (commandInfo != null)
            {
                rbWindow = commandInfo.GetRedudWindow();
                if (rbWindow != null)
                {
                    // For Delta command (Modeless UI), we have to get the dispatcher from RedbudWindow and invoke
                    // the update UI command.
                    Dispatcher dispatcher = rbWindow.Dispatcher;
                    // The commands are queued on the window's own thread, and this method returns
                    // before they run.
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        List<IUICommand> reqList = GetCommandList(commandInfo.GetCommandType());
                        try
                        {
                            foreach (IUICommand uiCommand in reqList)
                            {
                                if (uiCommand != null)
                                {
                                    uiCommand.Execute(commandInfo, this);
                                }
                            }
                        }

                        catch (Exception)
                        {
                        }
                    }), null);

                    iReturn = RedBudAPIConstants.SUCCESS;
                }
            }

            return iReturn;
        }

        // Helper function to create UI request Data carrier with UIFIND set to false.
        // Modeless window don't have unique identifier. So we always want the data update
        // go fast - and those existing pending commands should be overwritten.
        protected virtual UICommandInfo CreateCommandInfo(IRBDataElement dataStore)
        {
            UICommandInfo commandInfo = new UICommandInfo(UICommandID.UIFindCommand, null, dataStore, false);
            return commandInfo;

        }

        // Helper function to map FSM command type to command lists.
        protected List<IUICommand> GetCommandList(UICommandID commandType)
        {
            List<IUICommand> reqs = new List<IUICommand>();

            if (commandType == UICommandID.UICreateCommand)
            {
                if (m_UICommands.ContainsKey(UICommandID.UICreateCommand))
                    reqs.Add(m_UICommands[UICommandID.UICreateCommand]);

                if (m_UICommands.ContainsKey(UICommandID.UIVisitDataStoreCommand))
                    reqs.Add(m_UICommands[UICommandID.UIVisitDataStoreCommand]);

                if (m_UICommands.ContainsKey(UICommandID.UISetWndPositionCommand))
                    reqs.Add(m_UICommands[UICommandID.UISetWndPositionCommand]);

                if (m_UICommands.ContainsKey(UICommandID.UIUpdateWindowCommand))
                    reqs.Add(m_UICommands[UICommandID.UIUpdateWindowCommand]);
            }
            else if (commandType == UICommandID.UIUpdateWindowCommand)
            {
                if (m_UICommands.ContainsKey(UICommandID.UIVisitDataStoreCommand))
                    reqs.Add(m_UICommands[UICommandID.UIVisitDataStoreCommand]);

                if (m_UICommands.ContainsKey(UICommandID.UIUpdateWindowCommand))
                    reqs.Add(m_UICommands[UICommandID.UIUpdateWindowCommand]);
            }
            else if (commandType == UICommandID.UIDestroyCommand)
            {
                if (m_UICommands.ContainsKey(UICommandID.UIDestroyCommand))
                    reqs.Add(m_UICommands[UICommandID.UIDestroyCommand]);
            }

            return reqs;
        }
        // Invoke close all windows when window is dispatched. This is required for Modeless windows.
        public override int CloseAllWindows()
        {
            int numRemainingUI;
            // The lock blocks new requests while windows are being closed.
            lock (m_LockObject)
            {
                numRemainingUI = m_rbWindowDict.Count;
                while (numRemainingUI > 0)
                {
                    RedbudWindow rbWnd = GetRedBudWindow(0);
                    if( rbWnd != null)
                    {
                        // Invoke waits for Close to finish on the window's thread before the count
                        // is reread. The loop ends only once closing removes entries from
                        // m_rbWindowDict.
                        rbWnd.Dispatcher.Invoke(new Action(()=>{rbWnd.Close();}), null);
                    }
                    numRemainingUI = m_rbWindowDict.Count;
                }
            }

            return numRemainingUI;
        }

        #endregion
    }
}
