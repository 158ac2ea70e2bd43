/*
 * Exposes the checkbox to UI Automation under its localized label. Both the name and the access
 * key come from looking up the owner's SytatiaLabel through SytatiaPropertyManager, while the
 * class name and control type are fixed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls.Automation
{
    public class SytatiaCheckBoxAutomationPeer : CheckBoxAutomationPeer, IToggleProvider
    {
        public SytatiaCheckBoxAutomationPeer(SytatiaCheckbox owner)
            : base(owner)
        {
        }

        SytatiaCheckbox OwnerControl
        {
            get { return Owner as SytatiaCheckbox; }
        }

        protected override string GetNameCore()
        {
            // The localized label may mark its access key with an underscore, and removing every
            // underscore gives the spoken name, so "_Scan" is reported as "Scan".
            string name = SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.SytatiaLabel);
            name = name.Replace("_", "");
            return name;
        }

        protected override string GetClassNameCore()
        {
            return "SytatiaCheckbox";
        }
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.CheckBox;
        }
        protected override string GetAccessKeyCore()
        {
            string name = SytatiaPropertyManager.Instance.GetLocalString(OwnerControl.SytatiaLabel);

            // AccessText parses the underscore marker as a label would, so "_Scan" gives AccessKey
            // 'S' and the result "Alt+S"; text with no underscore gives an empty string.
            AccessText accessText = new AccessText();
            accessText.Text = name;
            string accessKey = accessText.AccessKey != (char)0 ? "Alt+" + accessText.AccessKey : "";

            return accessKey;
        }
    }
}
