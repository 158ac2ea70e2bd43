/*
 * Gives a SytatiaTextbox a UI Automation name built from localized text, and keeps the standard
 * text box peer behavior for everything else.
 */
using System.Windows.Automation.Peers;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaTextboxAutomationPeer : TextBoxAutomationPeer
    {
        public SytatiaTextboxAutomationPeer(SytatiaTextbox owner)
            : base(owner)
        {
        }

        SytatiaTextbox OwnerControl
        {
            get { return Owner as SytatiaTextbox; }
        }

        /// <summary>
        /// The name comes from the first source that applies: the localized tooltip id when it is
        /// non-empty, else the localized text of the linked label element, else the base text box
        /// name.
        /// </summary>
        protected override string GetNameCore()
        {
            if (OwnerControl.SytatiaTooltip.Length > 0)
            {
                return SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.SytatiaTooltip, true);
            }
            if (OwnerControl.LabelElement != null)
            {
                return SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.LabelElement.SytatiaLabel, true);
            }
            return base.GetNameCore();
        }

        protected override string GetClassNameCore()
        {
            return "SytatiaTextbox";
        }
    }
}
