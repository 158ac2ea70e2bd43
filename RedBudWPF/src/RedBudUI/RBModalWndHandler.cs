using System;
using System.Collections.Generic;
using System.Threading;
using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;

namespace RedBudWPF.RedBudUI
{
    /*
     *  Handler of the modal windows (about, message, e-mail). They end in
     *  ShowDialog and are owned by the printer's status or settings window,
     *  so their commands run on that window's thread (or, with no owner,
     *  on a thread of their own) without holding up the caller.
     */
    class RBModalWndHandler : RBModelessWndHandler
    {
        public RBModalWndHandler(WindowManager wndManager, ResourceManager resManager, Dictionary<UICommandID, IUICommand> uiCommands)
            : base(wndManager, resManager, uiCommands)
        {
        }

        /// <summary>
        /// Always returns SUCCESS. The commands are only queued or started here, and their
        /// exceptions are swallowed.
        /// </summary>
        public override int ProcessRequest(IRBDataElement dataStore)
        {
            UICommandInfo commandInfo = new UICommandInfo(UICommandID.UICreateCommand, null, dataStore, false);
            commandInfo.SetParentWindow(m_wndManager.FindParentWindow(dataStore));

            // Find runs first so that the existing window, if any, is set on commandInfo before
            // the owner thread is chosen below.
            if (m_UICommands.ContainsKey(UICommandID.UIFindCommand))
            {
                m_UICommands[UICommandID.UIFindCommand].Execute(commandInfo, this);
            }

            List<IUICommand> reqList = GetCommandList(commandInfo.GetCommandType());
            Action runCommands = delegate()
            {
                try
                {
                    foreach (IUICommand uiCommand in reqList)
                    {
                        uiCommand.Execute(commandInfo, this);
                    }
                }
                catch (Exception)
                {
                }
            };

            // The commands run on the found window's dispatcher, otherwise on the parent's. Only
            // with neither is a new thread started.
            RedbudWindow ownerThreadWnd = commandInfo.GetRedudWindow() ?? commandInfo.GetParentWindow();
            if (ownerThreadWnd != null)
            {
                ownerThreadWnd.Dispatcher.BeginInvoke(runCommands);
            }
            else
            {
                Thread wndThread = new Thread(new ThreadStart(runCommands));
                // WPF windows need an STA thread. Because the thread is a background thread, it
                // does not keep the process alive.
                wndThread.SetApartmentState(ApartmentState.STA);
                wndThread.IsBackground = true;
                wndThread.Start();
            }

            return RedBudAPIConstants.SUCCESS;
        }
    }
}
