using System.Windows.Automation.Peers;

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

        protected override string GetClassNameCore()
        {
            return "SytatiaTextbox";
        }
    }
}
