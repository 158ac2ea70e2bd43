/*
 * Label whose Content is the localized string for the id in SytatiaLabel.
 */
using System.Windows.Controls;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Label whose text is a localized string id.
    /// </summary>
    public class SytatiaStaticLabel : Label
    {
        private string sytatiaLabel_ = "";

        public string SytatiaLabel
        {
            get { return sytatiaLabel_; }
            set
            {
                sytatiaLabel_ = value ?? "";
                // An empty id clears Content instead of looking up an empty string.
                this.Content = sytatiaLabel_.Length > 0 ? SytatiaPropertyManager.Instance.GetLocalString(sytatiaLabel_) : "";
            }
        }
    }
}
