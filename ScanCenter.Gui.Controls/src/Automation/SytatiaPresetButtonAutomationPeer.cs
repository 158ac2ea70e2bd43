/*
 * Exposes a preset button to UI Automation. The name and automation id come straight from the
 * owner's ButtonText and ButtonId, and the class name and control type are fixed.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaPresetButtonAutomationPeer : ButtonAutomationPeer
    {
        public SytatiaPresetButtonAutomationPeer(SytatiaPresetButton owner)
            : base(owner)
        {
        }

        SytatiaPresetButton OwnerControl
        {
            get { return Owner as SytatiaPresetButton; }
        }

        protected override string GetNameCore()
        {
            // Unlike the checkbox and spin editor peers, no localization lookup is done here: the
            // name is whatever text the button currently holds.
            return OwnerControl.ButtonText;
        }

        protected override string GetAutomationIdCore()
        {
            return OwnerControl.ButtonId;
        }

        protected override string GetClassNameCore()
        {
            return "SytatiaPresetButton";
        }
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }
    }
}
