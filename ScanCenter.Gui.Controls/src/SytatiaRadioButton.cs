/*
 * Radio button whose Content is the localized string for the id in SytatiaLabel.
 */
using System.Windows.Controls;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Radio button whose text is a localized string id (SytatiaLabel).
    /// </summary>
    public class SytatiaRadioButton : RadioButton
    {
        private string sytatiaLabel_ = "";

        public string SytatiaLabel
        {
            get { return sytatiaLabel_; }
            set
            {
                sytatiaLabel_ = value ?? "";
                // An empty id leaves the existing Content as it is, e.g. text set in XAML.
                if (sytatiaLabel_.Length > 0)
                {
                    this.Content = SytatiaPropertyManager.Instance.GetLocalString(sytatiaLabel_);
                }
            }
        }
    }
}
