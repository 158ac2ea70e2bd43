/*
 * Gives a SytatiaButton its accessible name: the localized text of its SytatiaLabel when that
 * label is non-empty, else the base button name.
 */
using System.Windows.Automation.Peers;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaButtonAutomationPeer : ButtonAutomationPeer
    {
        public SytatiaButtonAutomationPeer(SytatiaButton owner)
            : base(owner)
        {
        }

        SytatiaButton OwnerControl
        {
            get { return Owner as SytatiaButton; }
        }

        protected override string GetNameCore()
        {
            if (OwnerControl.SytatiaLabel.Length > 0)
            {
                return SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.SytatiaLabel, true);
            }
            return base.GetNameCore();
        }

        /// <summary>
        /// Reported to UI automation in place of the base peer's class name.
        /// </summary>
        protected override string GetClassNameCore()
        {
            return "SytatiaButton";
        }
    }
}
