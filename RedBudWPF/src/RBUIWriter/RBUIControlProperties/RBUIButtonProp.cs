/*
 * Describes a push button and builds its WPF control the first time getElementTree runs. The
 * constructor stores the text, click handler and margin. setActionData has to come before the
 * first getElementTree, because the action is copied into the button's Tag only when the control
 * is created. getElementTree registers the control, binds it into the parent and, when it is the
 * default focus, passes it to the parent for focusing.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using RedBudWPF.UIWriter;
using RedBudWPF.RedBudUI;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    /*
     *  A push button (RBButton) whose Tag carries the action it sends.
     */
    class RBUIButtonProp : IRBUIControlsProp
    {
        private RBButton m_WPFelement;
        private handler_func m_handler;
        private string m_actionData = "";

        public RBUIButtonProp(string elemId, double width, double height, string sText,
                              handler_func handler, RBMargin margin)
            : base(elemId, width, height, margin, false, false)
        {
            setDesc(sText);
            m_handler = handler;
            m_WPFelement = null;
        }

        public void setActionData(string actionData)
        {
            m_actionData = actionData;
        }

        public override FrameworkElement getWPFElement()
        {
            return m_WPFelement;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int iStatus = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            try
            {
                // Later calls reuse the same control and bind it again instead of building a new
                // one.
                if (m_WPFelement == null)
                {
                    CreateButton();
                }

                iStatus = RegsiterItem(m_WPFelement);
                if (parent != null)
                {
                    // The parent's bind result replaces the registration status; with no parent,
                    // the registration status is returned.
                    iStatus = parent.BindWithChild(m_WPFelement);
                    if (m_defaultFocus)
                    {
                        parent.setDefaultFocusedItem(m_WPFelement);
                    }
                }
            }
            catch (Exception)
            {
            }
            // After a swallowed exception, this is whatever status had been reached, or RB_ERROR
            // if none.
            return iStatus;
        }

        private void CreateButton()
        {
            m_WPFelement = new RBButton();
            setBaseProperty(m_WPFelement);

            // AccessText treats an underscore as the access-key marker, so "_Cancel" shows
            // "Cancel" with C as the access key.
            AccessText accessText = new AccessText();
            accessText.Text = getDesc();
            m_WPFelement.Content = accessText;
            m_WPFelement.Tag = m_actionData;
            if (m_handler != null)
            {
                m_WPFelement.Click += new RoutedEventHandler(m_handler);
            }

            // Empty when no hotkey is enabled.
            m_WPFelement.buttonHotKey = IsHotKeyEnabled() ? GetHotKey().ToString() : "";
            m_WPFelement.buttonHelpText = getToolTips();

            // Removes every underscore so that screen readers announce "Cancel" instead of
            // "_Cancel".
            string sName = getDesc().Replace("_", "");
            AutomationProperties.SetName(m_WPFelement, sName);
            AutomationProperties.SetAutomationId(m_WPFelement, getId());
            AutomationProperties.SetHelpText(m_WPFelement, getToolTips());
        }
    }
}
