/*
 * Exposes the toggle list to UI Automation as a custom control named after its header text.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace Calterel.Gui.Controls.Automation
{
    public class ToggleListViewAutomationPeer : FrameworkElementAutomationPeer
    {
        public ToggleListViewAutomationPeer(ToggleListView owner)
            : base(owner)
        {
        }

        ToggleListView OwnerControl
        {
            get { return Owner as ToggleListView; }
        }

        protected override string GetNameCore()
        {
            // HeaderContent is filled from the root "value" attribute in
            // ToggleListView.SetContent, so the name is empty until content has been loaded.
            return OwnerControl.HeaderContent;
        }

        protected override string GetClassNameCore()
        {
            return "ToggleListView";
        }
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

    
    }
}
