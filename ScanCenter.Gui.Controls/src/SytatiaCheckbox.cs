/*
 * Binds a check box to one scan property held by the property manager. PopulateControlData reads
 * the two item ids that stand for unchecked and checked and sets the state from select; loading
 * does not report the change. A user toggle calls OnPropertyControlValueChanged with the matching
 * id under the "default" key and marks the control dirty. CurrentPropertyValue writes the state
 * back as a Property element, or an empty string while the control is disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Xml.Linq;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Check box whose text is a localized string id (SytatiaLabel); as a scan property control
    /// (ScreenPropertyId) it reads &lt;Property name="id" select="ON"&gt;&lt;item id="OFF"/&gt;&lt;item id="ON"/&gt;&lt;/Property&gt;
    /// (first item = unchecked, second = checked) or, without items, select="true|false"; it writes the same select value.
    /// </summary>
    public class SytatiaCheckbox : CheckBox, IScanPropertyControl
    {
        private string sytatiaLabel_ = "";
        private string screenId_ = "";
        private string screenPropertyId_ = "";
        private string propertyId_ = "";
        /// <summary>
        /// True while PopulateControlData applies a value, so the Checked or Unchecked event that
        /// follows is not reported.
        /// </summary>
        private bool populating_;
        private bool isDirty_;
        /// <summary>
        /// The select values for the two states. They default to false and true and are replaced by
        /// item ids when the data has exactly two items.
        /// </summary>
        private string offId_ = "false";
        private string onId_ = "true";

        public string SytatiaLabel
        {
            get { return sytatiaLabel_; }
            set
            {
                // A null label is stored as empty, and an empty label leaves the current Content
                // unchanged.
                sytatiaLabel_ = value ?? "";
                if (sytatiaLabel_.Length > 0)
                {
                    this.Content = SytatiaPropertyManager.Instance.GetLocalString(sytatiaLabel_);
                }
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaCheckBoxAutomationPeer(this);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            NotifyPropertyChange();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            NotifyPropertyChange();
        }

        private void NotifyPropertyChange()
        {
            // Nothing is reported during population, or before ScreenPropertyId has supplied a
            // property id.
            if (populating_ || propertyId_.Length == 0)
                return;
            // IsInternalEvent works as a one-shot suppression: the first event after it is set is
            // swallowed, and the flag is cleared.
            if (IsInternalEvent)
            {
                IsInternalEvent = false;
                return;
            }
            isDirty_ = true;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("default", SelectValue);
            SytatiaPropertyManager.Instance.OnPropertyControlValueChanged(this, dic);
        }

        private string SelectValue
        {
            get { return (IsChecked == true) ? onId_ : offId_; }
            set
            {
                // The comparison ignores case and also accepts "1". For example, with on id ON,
                // both "on" and "1" check the box, and any other value, including the off id,
                // unchecks it.
                IsChecked = value.Equals(onId_, StringComparison.InvariantCultureIgnoreCase) || value.Equals("1");
            }
        }

        #region IScanPropertyControl Members

        public string UniqueId
        {
            get { return this.Name; }
        }

        public string ScreenPropertyId
        {
            get { return screenPropertyId_; }
            set
            {
                screenPropertyId_ = value;
                ScreenProperty.Register(this, value, ref screenId_, ref propertyId_);
            }
        }

        public string ScreenId
        {
            get { return screenId_; }
        }

        public string ProperyId
        {
            get { return propertyId_; }
        }

        public string CurrentPropertyValue
        {
            get
            {
                if (!this.IsEnabled)
                    return "";
                // A disabled control returns an empty string instead of a Property element.
                return string.Format("<Property name=\"{0}\" select=\"{1}\" />", ProperyId, SelectValue);
            }
            set
            {
                XAttribute attrib = XDocument.Parse(value).Root.Attribute("select");
                if (attrib != null)
                    SelectValue = attrib.Value;
            }
        }

        public string ControlLabel { get; set; }

        public bool IsValidPropertyData { get; set; }

        public bool IsInternalEvent { get; set; }

        public bool LateValidate { get; set; }

        public bool InErrorState
        {
            get { return false; }
        }

        public bool PopulateControlData(string xmlData)
        {
            List<XElement> items = XDocument.Parse(xmlData).Root.Elements().ToList();
            // With two items the first id means unchecked and the second means checked, e.g. OFF
            // and ON; any other count restores false and true.
            offId_ = items.Count == 2 ? (string)items[0].Attribute("id") : "false";
            onId_ = items.Count == 2 ? (string)items[1].Attribute("id") : "true";
            populating_ = true;
            // The setter's state change fires OnChecked or OnUnchecked synchronously, which is why
            // populating_ must be set around it.
            CurrentPropertyValue = xmlData;
            populating_ = false;
            // Any pending suppression is cleared, so the next user toggle is reported.
            IsInternalEvent = false;
            IsValidPropertyData = true;
            return true;
        }

        public void UpdateSynchData(Dictionary<string, string> values)
        {
            string value;
            if (values != null && values.TryGetValue("default", out value))
                SelectValue = value;
            IsInternalEvent = false;
        }

        public bool IsDirty()
        {
            return isDirty_;
        }

        public void ResetDirtyFlag()
        {
            isDirty_ = false;
        }

        public void EnableControl(bool enable)
        {
            this.IsEnabled = enable;
        }

        public void ShowControl(bool show)
        {
            this.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetContent(string content)
        {
            this.SytatiaLabel = content;
        }

        public void SetControlMessage(string content)
        {
            this.ToolTip = content;
        }

        public string BackgroundImage { get; set; }

        [DefaultValue(false)]
        public bool IsAutoDisabledControl { get; set; }

        #endregion
    }
}
