/*
 * Exposes a SytatiaDeviceItem to UI Automation as a list item. Its accessible name is the text
 * from GetDeviceInfo, its automation id is the item's DeviceItemIndex, and its class name is
 * fixed.
 */
using System.Windows.Automation.Peers;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaDeviceItemAutomationPeer : UserControlAutomationPeer
    {
        public SytatiaDeviceItemAutomationPeer(SytatiaDeviceItem owner)
            : base(owner)
        {
        }

        SytatiaDeviceItem OwnerControl
        {
            // The constructor accepts only a SytatiaDeviceItem, so this cast returns that owner.
            get { return Owner as SytatiaDeviceItem; }
        }

        protected override string GetNameCore()
        {
            return OwnerControl.GetDeviceInfo();
        }

        protected override string GetAutomationIdCore()
        {
            return OwnerControl.DeviceItemIndex;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.ListItem;
        }

        protected override string GetClassNameCore()
        {
            return "SytatiaDeviceItem";
        }
    }
}
