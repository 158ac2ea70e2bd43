/*
 * Supplies UI Automation properties for an RBImage. The automation id comes from Name, and both
 * the accessible name and the help text come from the image's ToolTip content with underscores
 * removed. The class name is fixed as "RBImage", and whether the image counts as a control element
 * is read from isControlElement.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;

namespace RedBudWPF.RedBudUI
{
    // Created to override AutomationPeer on RBImage
    public class RBImageAutomationPeer : ImageAutomationPeer
    {
        public RBImageAutomationPeer(RBImage owner)
            : base (owner)
        {
        }

        protected override string GetAutomationIdCore()
        {
            RBImage rbImage = (RBImage) this.Owner;
            return rbImage.Name;
        }

        protected override string GetNameCore()
        {
            string name = "";
            RBImage rbImage = (RBImage) this.Owner;
            if (rbImage != null)
            {
                // When no ToolTip is set, the empty name is returned.
                System.Windows.Controls.ToolTip toolTip = (System.Windows.Controls.ToolTip)rbImage.ToolTip;
                if (toolTip != null)
                {
                    // Content.ToString() gives the displayed text; for example, a ToolTip showing
                    // "_Print" yields the name "Print".
                    name = toolTip.Content.ToString();
                    name = name.Replace("_", "");
                }
            }
            return name;
        }

         protected override string GetClassNameCore()
        {
            return "RBImage";
        }

        protected override string GetHelpTextCore()
        {
            string textHelp = "";
            RBImage rbImage = (RBImage) this.Owner;
            if (rbImage != null)
            {
                System.Windows.Controls.ToolTip toolTip = (System.Windows.Controls.ToolTip)rbImage.ToolTip;
                if (toolTip != null)
                {
                    textHelp = toolTip.Content.ToString();
                    textHelp = textHelp.Replace("_", "");
                }
            }
            return textHelp;
        }

        // Set the Control type
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Image;
        }

        /// <summary>
        /// Returning false keeps the image out of the control view of the automation tree.
        /// </summary>
        protected override  bool IsControlElementCore()
        {
            RBImage rbImage = (RBImage)this.Owner;
            return rbImage.isControlElement;
        }
    }
}
