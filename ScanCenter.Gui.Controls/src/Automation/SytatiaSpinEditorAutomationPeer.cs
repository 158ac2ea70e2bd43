/*
 * Exposes a spin editor to UI Automation as a custom control. Its name is localized text, taken
 * from the editor's own tooltip key if there is one and otherwise from the label element linked to
 * the editor.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaSpinEditorAutomationPeer : FrameworkElementAutomationPeer
    {
        public SytatiaSpinEditorAutomationPeer(SytatiaSpinEditor owner)
            : base(owner)
        {
        }

        SytatiaSpinEditor OwnerControl
        {
            get { return Owner as SytatiaSpinEditor; }
        }

        protected override string GetNameCore()
        {
            // The name stays empty when the tooltip key is empty and no label is linked. Both
            // branches strip underscores, so an access-key marker such as "_Copies" reads as
            // "Copies".
            string name = "";

            if (OwnerControl.SytatiaTooltip.Length > 0)
            {
                name = SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.SytatiaTooltip);
                name = name.Replace("_", "");
            }

            else
            {
                SytatiaStaticLabel label = OwnerControl.LabelElement;

                if (label != null)
                {
                    name = SytatiaPropertyManager.Instance.GetLocalString(label.SytatiaLabel);
                    name = name.Replace("_", "");
                }
            }

            return name;
        }

        protected override string GetClassNameCore()
        {
            return "SpinnerEditor";
        }
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }
    }
}
