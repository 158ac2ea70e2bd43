/*
 * A WPF Button that supplies its own automation peer and carries a hotkey string, help text and a
 * hide-children flag; the class only stores these three values and never reads them itself.
 */
using System;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RedBudWPF.RedBudUI
{
    public class RBButton : Button
    {
        private string m_sHotkey = "";
        private string m_sHelpText = "";
        private bool m_bHideChildren = false;
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new RBButtonAutomationPeer(this);
        }

        public String buttonHotKey
        {
            get { return m_sHotkey; }
            set { m_sHotkey = value; }
        }

        public bool hideChildren
        {
            get { return m_bHideChildren; }
            set { m_bHideChildren = value; }
        }

        public String buttonHelpText
        {
            get { return m_sHelpText; }
            set { m_sHelpText = value; }
        }
    }
}
