/*
 * Window lookups, registration, rekeying and removal all run under one lock, so callers on
 * different threads see a consistent table. Actions and exit requests go to the WindowManager and
 * string lookups to the ResourceManager. Subclasses override ProcessRequest and CloseAllWindows;
 * the base versions return FAILURE and 0. RegisterWindow also records the newest window, which
 * GetFreeSlotForWindow leaves out when it collects the slots already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;

namespace RedBudWPF.RedBudUI
{
    /*
     *  Base of the window handlers: keeps the windows of one kind by key,
     *  the UI commands that open them, and hands strings and actions on.
     *  Called from the framework's callback thread and from every window thread.
     */
    public class RBWindowHandler
    {
        protected WindowManager m_wndManager;
        protected ResourceManager m_resManager;
        protected Dictionary<UICommandID, IUICommand> m_UICommands;
        /// <summary>
        /// FindRBWindowCmd looks windows up here first by the printer's unique id, then by its
        /// print-object name.
        /// </summary>
        protected Dictionary<string, RedbudWindow> m_rbWindowDict = new Dictionary<string, RedbudWindow>();

        /// <summary>
        /// Guards m_rbWindowDict and m_lastRegistered; every method that touches either one takes
        /// it.
        /// </summary>
        private Object m_dictLock = new Object();
        private RedbudWindow m_lastRegistered = null;

        public RBWindowHandler(WindowManager wndManager, ResourceManager resManager, Dictionary<UICommandID, IUICommand> uiCommands)
        {
            m_wndManager = wndManager;
            m_resManager = resManager;
            m_UICommands = uiCommands;
        }

        #region public methods

        public virtual int ProcessRequest(IRBDataElement dataStore)
        {
            return RedBudAPIConstants.FAILURE;
        }

        public virtual int CloseAllWindows()
        {
            return 0;
        }

        public RedbudWindow GetRedBudWindow(int index)
        {
            lock (m_dictLock)
            {
                // The index follows the dictionary's enumeration order, which is not guaranteed to
                // match registration order; an out-of-range index gives null.
                return (index >= 0 && index < m_rbWindowDict.Count) ? m_rbWindowDict.Values.ElementAt(index) : null;
            }
        }

        public RedbudWindow GetRedBudWindow(string sKey)
        {
            lock (m_dictLock)
            {
                RedbudWindow rbWindow = null;
                if (sKey != null)
                {
                    // A missing key leaves rbWindow null, so a null key and an unknown key both
                    // return null.
                    m_rbWindowDict.TryGetValue(sKey, out rbWindow);
                }
                return rbWindow;
            }
        }

        public RedbudWindow GetRedBudWindowByPrintObjName(string sPrintObjectName)
        {
            lock (m_dictLock)
            {
                foreach (RedbudWindow rbWindow in m_rbWindowDict.Values)
                {
                    // Linear scan; if two windows share a print-object name, the first one in
                    // enumeration order wins.
                    if (rbWindow.GetPrintObjectName() == sPrintObjectName)
                    {
                        return rbWindow;
                    }
                }
                return null;
            }
        }

        public void ResetRedBudWindowDictionary(string sOldKey, string sNewKey, RedbudWindow rbWindow)
        {
            lock (m_dictLock)
            {
                // Removing an absent old key does nothing; the indexer overwrites any window
                // already under the new key, which drops that window from the table.
                m_rbWindowDict.Remove(sOldKey);
                m_rbWindowDict[sNewKey] = rbWindow;
            }
        }

        public void RegisterWindow(string sKey, RedbudWindow rbWindow)
        {
            lock (m_dictLock)
            {
                m_rbWindowDict[sKey] = rbWindow;
                // Remembered so GetFreeSlotForWindow skips this window; the next registration
                // replaces it.
                m_lastRegistered = rbWindow;
            }
        }

        public void UnRegisterWindow(string sKey)
        {
            lock (m_dictLock)
            {
                m_rbWindowDict.Remove(sKey);
            }
        }

        // Cascade slot for a new window: the smallest slot no other open window holds.
        // The window being placed registered last.
        public int GetFreeSlotForWindow()
        {
            lock (m_dictLock)
            {
                List<int> usedSlots = new List<int>();
                foreach (RedbudWindow rbWindow in m_rbWindowDict.Values)
                {
                    if (rbWindow != m_lastRegistered && !rbWindow.IsClosed())
                    {
                        usedSlots.Add(rbWindow.GetDialogSlot());
                    }
                }

                int iSlot = 0;
                // Closed windows give up their slots. Example: open windows hold slots 0 and 2, so
                // the loop stops at 1.
                while (usedSlots.Contains(iSlot))
                {
                    iSlot++;
                }
                return iSlot;
            }
        }

        public void TakeAction(string sActionInfo)
        {
            // With no WindowManager the action is dropped.
            if (m_wndManager != null)
            {
                m_wndManager.TakeAction(sActionInfo);
            }
        }

        // Never null: "" for a string the table lacks.
        public string GetLocalizedString(string sID)
        {
            LocalizedString locStr = (m_resManager != null) ? m_resManager.GetLocalizedStringObject(sID) : null;
            return (locStr != null) ? locStr.GetStringText() : "";
        }

        public void ExitApplication(string sReason)
        {
            // Returns at once: WindowManager.ExitApplication does the closing and the shutdown on
            // its own background thread.
            if (m_wndManager != null)
            {
                m_wndManager.ExitApplication();
            }
        }

        #endregion
    }
}
