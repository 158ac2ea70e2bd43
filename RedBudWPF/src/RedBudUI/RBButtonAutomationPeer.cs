/*
 * Supplies UI Automation properties for an RBButton. Each override casts Owner back to RBButton
 * and reads its Name, Content, buttonHotKey, buttonHelpText or hideChildren, so automation clients
 * see the button's own values instead of the ButtonAutomationPeer defaults.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation.Peers;


namespace RedBudWPF.RedBudUI
{
    // Created to override AutomationPeer on RBButton's UIElement description
    public class RBButtonAutomationPeer : ButtonAutomationPeer
    {
        public RBButtonAutomationPeer(RBButton owner)
            : base(owner)
        {
        }

        protected override string GetAutomationIdCore()
        {
            RBButton rbButton = (RBButton) this.Owner;
            return rbButton.Name;
        }

        protected override string GetNameCore()
        {
            RBButton rbButton = (RBButton) this.Owner;
            // Content is converted to text and every underscore is stripped, since WPF uses '_' to
            // mark the access key; for example "_Close" is reported as "Close".
            string name = Convert.ToString(rbButton.Content);
            // Remove accessor _;
            name = name.Replace("_", "");

            return name;
        }

        protected override string GetAccessKeyCore()
        {
            RBButton rbButton = (RBButton) this.Owner;
            return rbButton.buttonHotKey;
        }

        protected override string GetHelpTextCore()
        {
            RBButton rbButton = (RBButton) this.Owner;
            string text = rbButton.buttonHelpText;
            return text;
        }

        // Set the Control type
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }

        protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore()
        {
            RBButton rbButton = (RBButton) this.Owner;
            // Returning null exposes the button as a leaf, so its content elements stay out of the
            // automation tree.
            if (rbButton.hideChildren)
            {
                return null;
            }
            return base.GetChildrenCore();
        }


    }
}
