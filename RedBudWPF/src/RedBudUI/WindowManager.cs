/*
 * One handler per document root type is built at construction: one status handler, two modeless
 * handlers and three modal handlers. Each gets its command set from UICommandsFactory, and all
 * share one ResourceManager. ProcessRequest parses the XML and dispatches on the root node type.
 * FindParentWindow searches across handlers, TakeAction forwards to RedBudUIEntry, and
 * ExitApplication tears everything down on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;

namespace RedBudWPF.RedBudUI
{
    /*
     *  Takes every document the framework reports, parses it and hands it to
     *  the handler of its window kind; hands the windows' actions back to the
     *  framework; closes everything on exit.
     */
    public class WindowManager
    {
        private RedBudUIEntry m_rbUIEntry;
        private RBDataParser m_dataParser = new RBDataParser();
        private ResourceManager m_resManager = new ResourceManager();
        /// <summary>
        /// Add throws on a duplicate key, so each root type can be mapped only once.
        /// </summary>
        private Dictionary<nodeType, RBWindowHandler> m_wndHandlers = new Dictionary<nodeType, RBWindowHandler>();

        public WindowManager(RedBudUIEntry rbUIEntry)
        {
            m_rbUIEntry = rbUIEntry;

            // Every handler gets this same ResourceManager, so one loaded language serves all the
            // windows.
            RBWindowHandler statusHandler = new RBStatusWndHandler(this, m_resManager, UICommandsFactory.GetStatusWindowCommands(m_resManager));
            RBWindowHandler settingsHandler = new RBModelessWndHandler(this, m_resManager, UICommandsFactory.GetSettingsWindowCommands(m_resManager));
            RBWindowHandler devLangHandler = new RBModelessWndHandler(this, m_resManager, UICommandsFactory.GetDevSuppLangWindowCommands(m_resManager));
            RBWindowHandler aboutHandler = new RBModalWndHandler(this, m_resManager, UICommandsFactory.GetAboutWindowCommands(m_resManager));
            RBWindowHandler messageHandler = new RBModalWndHandler(this, m_resManager, UICommandsFactory.GetMessageWindowCommands(m_resManager));
            RBWindowHandler emailHandler = new RBModalWndHandler(this, m_resManager, UICommandsFactory.GetEmailSupplyWindowCommands(m_resManager));

            m_wndHandlers.Add(nodeType.kStatusRootNode, statusHandler);
            m_wndHandlers.Add(nodeType.kSettingsRootNode, settingsHandler);
            m_wndHandlers.Add(nodeType.kDevSuppLangRootNode, devLangHandler);
            m_wndHandlers.Add(nodeType.kAboutRootNode, aboutHandler);
            m_wndHandlers.Add(nodeType.kMessageWindowRootNode, messageHandler);
            m_wndHandlers.Add(nodeType.kSupplyEmailRootNode, emailHandler);
        }

        #region public methods

        // A document whose root no handler takes is ignored.
        public int ProcessRequest(string sXml)
        {
            int ret = RedBudAPIConstants.FAILURE;
            // A document that fails to parse, or whose root type has no mapped handler, returns
            // FAILURE without touching any window.
            IRBDataElement dataStore = m_dataParser.ParseData(sXml);
            RBWindowHandler handler;
            if (dataStore != null && m_wndHandlers.TryGetValue(dataStore.GetNodeType(), out handler))
            {
                ret = handler.ProcessRequest(dataStore);
            }
            return ret;
        }

        /*
         *  The window an about, message or e-mail window belongs to: the
         *  window of the same printer in the handler of WindowSettings/ParentTypeID
         *  (the sender echoed back), else in the status or settings handler.
         */
        public RedbudWindow FindParentWindow(IRBDataElement dataStore)
        {
            PrinterInfoNode printerInfo = (PrinterInfoNode)dataStore.GetElement(DataElementName.PrinterInfoTagName);
            WindowSettingsNode settings = (WindowSettingsNode)dataStore.GetElement(DataElementName.DialogSettingsTagName);
            if (printerInfo == null)
            {
                return null;
            }

            List<nodeType> parentTypes = new List<nodeType>();
            // ParentType is cast to nodeType and used only when a handler owns it, so a missing or
            // unknown value falls straight through to status, then settings.
            if (settings != null && m_wndHandlers.ContainsKey((nodeType)settings.GetParentType()))
            {
                parentTypes.Add((nodeType)settings.GetParentType());
            }
            // Status and settings are always tried; if ParentType already names one of them, that
            // handler is searched twice.
            parentTypes.Add(nodeType.kStatusRootNode);
            parentTypes.Add(nodeType.kSettingsRootNode);

            foreach (nodeType parentType in parentTypes)
            {
                RBWindowHandler handler = m_wndHandlers[parentType];
                // Three lookups per handler: unique id as key, print-object name as key, then a
                // scan of each window's own print-object name.
                RedbudWindow parent = handler.GetRedBudWindow(printerInfo.GetUniqueID())
                                      ?? handler.GetRedBudWindow(printerInfo.GetPrintObjectName())
                                      ?? handler.GetRedBudWindowByPrintObjName(printerInfo.GetPrintObjectName());
                // A closed parent does not end the search; the next handler type is tried.
                if (parent != null && !parent.IsClosed())
                {
                    return parent;
                }
            }
            return null;
        }

        public void TakeAction(string sActionInfo)
        {
            // Goes through the static RedBudUIEntry.TakeAction, not through m_rbUIEntry.
            RedBudUIEntry.TakeAction(sActionInfo);
        }

        // Closes every window, stops the framework and shuts the application down.
        public void ExitApplication()
        {
            // The caller returns at once. Inside, windows are closed before the framework is
            // stopped, and the application shuts down last.
            Thread exitThread = new Thread(delegate()
            {
                foreach (RBWindowHandler handler in m_wndHandlers.Values)
                {
                    handler.CloseAllWindows();
                }

                if (m_rbUIEntry != null)
                {
                    m_rbUIEntry.Stop();
                }

                ShutdownApplication();
            });
            // A background thread does not keep the process alive once shutdown completes.
            exitThread.IsBackground = true;
            exitThread.Start();
        }

        #endregion

        private static void ShutdownApplication()
        {
            Application app = Application.Current;
            if (app != null)
            {
                // Application.Shutdown must run on the dispatcher's thread, so it is queued with
                // BeginInvoke instead of being called from the exit thread.
                app.Dispatcher.BeginInvoke(new Action(() => { app.Shutdown(); }));
            }
        }
    }
}
