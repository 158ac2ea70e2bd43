/*
 * UI Automation peer for RBHyperlinkButton that reports the control as a button. It takes the
 * automation id from the control's Name, the name and help text from linkText with underscores
 * removed, and the access key from linkHotKey.
 */
using System;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace RedBudWPF.RedBudUI
{
    public class RBHyperlinkAutomationPeer : ButtonAutomationPeer 
    {
        #region public
        public RBHyperlinkAutomationPeer(RBHyperlinkButton owner)
        : base(owner)
        {
        }

        // Get automation id.
        protected override string GetAutomationIdCore()
        {
            // The constructor accepts only an RBHyperlinkButton as owner, so this cast holds.
            RBHyperlinkButton hyperlink =(RBHyperlinkButton) this.Owner;

            return hyperlink.Name;
        }

         // Get name.
        protected override string GetNameCore()
        {
            RBHyperlinkButton hyperlink = (RBHyperlinkButton)this.Owner;
            String sName = hyperlink.linkText;
            // Removes every underscore, so an access-key marker is not read out; for example,
            // 'Order ink (_A)' is reported as 'Order ink (A)'.
            sName = sName.Replace("_","");
            return sName;
        }

         // Get class name.
        protected override string GetClassNameCore()
        {
            return "RBHyperlinkButton";
        }

         // Get access key.
        protected override string GetAccessKeyCore()
        {
            RBHyperlinkButton hyperlink = (RBHyperlinkButton)this.Owner;
            return hyperlink.linkHotKey;
        }

        // Get help text.
        protected override string GetHelpTextCore()
        {
            RBHyperlinkButton hyperlink = (RBHyperlinkButton)this.Owner;
            String sName = hyperlink.linkText;
            sName = sName.Replace("_","");
            return sName;
        }

        // Get control type.
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
             return AutomationControlType.Button;
        }

        // Get children elements.
        protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore()
        {
            // Returning null reports no child elements, so the button's inner content is not
            // exposed as separate automation elements.
            return null;
        }
        #endregion
    }
}
