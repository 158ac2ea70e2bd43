using System.Windows.Automation.Peers;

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

        protected override string GetClassNameCore()
        {
            return "SytatiaButton";
        }
    }
}
