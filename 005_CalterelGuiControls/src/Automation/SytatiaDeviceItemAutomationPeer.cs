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
            get { return Owner as SytatiaDeviceItem; }
        }

        protected override string GetClassNameCore()
        {
            return "SytatiaDeviceItem";
        }
    }
}
