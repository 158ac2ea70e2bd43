/*
 * UICommandInfo carries the inputs and output of one UI command: command kind, data element,
 * windows and two flags. CreateAboutWindowCmd reads the parent window from it, builds the about
 * window owned by and centred on that parent, and stores the new window back with SetRedudWindow,
 * where the caller picks it up through GetRedudWindow. SetParentWindow must therefore be called
 * before Execute.
 */
using System;
using RedBudWPF.RedBudUI;
using System.Windows;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;

namespace RedBudWPF.RedBudUI.UICommands
{
    #region UICommandInfo class
    public class UICommandInfo
    {
        /// <summary>
        /// The parent window and testing flag are not constructor arguments; they stay null and
        /// false until their setters run.
        /// </summary>
        public UICommandInfo(UICommandID cmdType, RedbudWindow rbWindow, IRBDataElement data, bool bCreateXamlWriter)
        {
            m_cmdType = cmdType;
            m_rbWindow = rbWindow;
            m_dataStore = data;
            m_bCreateXamlWriter = bCreateXamlWriter;
        }

        #region Public Functions

        public IRBDataElement GetDataStore()
        {
            return m_dataStore;
        }

        public RedbudWindow GetRedudWindow()
        {
            return m_rbWindow;
        }

        public void SetRedudWindow(RedbudWindow rbWindow)
        {
            m_rbWindow = rbWindow;
        }

        public void SetCommandType(UICommandID cmdType)
        {
            m_cmdType = cmdType;
        }

        public UICommandID GetCommandType()
        {
            return m_cmdType;
        }

        public bool DoCreateXamlWriter()
        {
            return m_bCreateXamlWriter;
        }

        public void SetParentWindow(RedbudWindow wndParent)
        {
            m_rbParentWindow = wndParent;
        }

        public RedbudWindow GetParentWindow()
        {
            return m_rbParentWindow;
        }

        public void EnableTesting(bool bEnable)
        {
            m_bIsTesting = bEnable;
        }

        public bool IsTesting()
        {
            return m_bIsTesting;
        }
        #endregion

        private RedbudWindow m_rbWindow;
        private RedbudWindow m_rbParentWindow;
        private IRBDataElement m_dataStore;
        private UICommandID m_cmdType = UICommandID.UIUnknownCommand;
        private bool m_bCreateXamlWriter;
        private bool m_bIsTesting;
    }
    #endregion

    #region CreateAboutWindowCmd class
    class CreateAboutWindowCmd : IUICommand
    {
        public CreateAboutWindowCmd()
        {

        }

        /// <summary>
        /// Returns FAILURE when cmdInfo or its parent window is null, leaving the stored window
        /// unchanged. The window is created here but not shown.
        /// </summary>
        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            int nRetVal = RedBudAPIConstants.FAILURE;

            if (cmdInfo != null)
            {
                RedbudWindow parent = cmdInfo.GetParentWindow();
                if (null != parent)
                {
                    RedBudAboutWindow wnd = new RedBudAboutWindow(wndHandler, m_registartionName);
                    // CenterOwner needs an Owner to centre against, so the owner is set before the
                    // startup location.
                    wnd.Owner = parent;
                    wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    cmdInfo.SetRedudWindow(wnd);
                    nRetVal = RedBudAPIConstants.SUCCESS;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Registration name handed to the about window's constructor.
        /// </summary>
        private String m_registartionName = "AboutDialog";
    }
    #endregion
}
