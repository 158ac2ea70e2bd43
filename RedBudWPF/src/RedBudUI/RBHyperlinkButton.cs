/*
 * A WPF Button that also stores hyperlink text and hotkey strings and reports itself to UI
 * Automation through RBHyperlinkAutomationPeer.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace RedBudWPF.RedBudUI
{
    public class RBHyperlinkButton : Button
    {       
        private String m_sHotkey = "";
        /*
           Set the HotKey for the hyperlink in this button
         */
        public String linkHotKey
        {
            get { return m_sHotkey; }
            set { m_sHotkey = value; }
        }

        private String m_sText = "";
        public String linkText
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        /// <summary>
        /// Replaces the default button peer, so accessibility clients see the peer this returns.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new RBHyperlinkAutomationPeer(this);
        }

    }
}
