/*
 * Binds a combo box to one scan property whose choices come from XML. PopulateControlData rebuilds
 * the items from the descendant elements that carry an id and selects the one matching select.
 * Items marked enabled="false" are recorded so their containers are disabled. A user selection
 * reports the chosen id and index to the property manager, marks the control dirty and, when
 * LateValidate is set, asks the controller whether the value is acceptable. InErrorState turns a
 * failed late validation into a shown error, and CurrentPropertyValue writes the selection back as
 * a Property element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Combo box of a scan property (or of the device list): items are PropertyData parsed from
    /// &lt;Property name="id" select="itemId"&gt;&lt;item id="itemId"&gt;Text&lt;/item&gt;...&lt;/Property&gt;
    /// (the items of a nested group are listed in line).
    /// </summary>
    public class SytatiaComboBox : ComboBox, IScanPropertyControl
    {
        private string screenId_ = "";
        private string screenPropertyId_ = "";
        private string propertyId_ = "";
        private string controlLabel_ = "";
        private string errorMessage_ = "";
        private bool isValidPropertyData_;
        /// <summary>
        /// One-shot flag: when set, the next selection change that gets past the populating check
        /// is swallowed and the flag is cleared.
        /// </summary>
        private bool isInternalEvent_;
        /// <summary>
        /// True while items or a synchronized selection are being applied, so those selection
        /// changes are not reported and do not clear isInternalEvent_.
        /// </summary>
        private bool populating_;
        private bool isDirty_;
        private List<object> disabledItems_ = new List<object>();   // items marked enabled="false"

        /// <summary>Click of the drop-down toggle (routed ButtonBase.Click bubbling from the template).</summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ButtonBase.ClickEvent, value); }
            remove { RemoveHandler(ButtonBase.ClickEvent, value); }
        }

        public bool IsInvalidValueSelected { get; set; }

        public virtual bool PopulateControlData(string xmlData)
        {
            // Validity starts false and becomes true at the first element with an id, so data
            // without such elements returns false and leaves an empty list.
            isValidPropertyData_ = false;
            XDocument xmlDoc = XDocument.Parse(xmlData);
            XAttribute selectAttr = xmlDoc.Root.Attribute("select");
            populating_ = true;
            try
            {
                this.Items.Clear();
                disabledItems_.Clear();
                // Descendants flattens groups: in <Property><group id="g"><item
                // id="a">A</item></group></Property> both g and a become items, and g also gets
                // the text A.
                foreach (XElement child in xmlDoc.Root.Descendants())
                {
                    XAttribute idAttr = child.Attribute("id");
                    if (idAttr == null)
                        continue;
                    PropertyData item = new PropertyData();
                    item.Id = idAttr.Value;
                    item.Value = child.Value;
                    if ("false".Equals((string)child.Attribute("enabled")))
                        disabledItems_.Add(item);
                    this.Items.Add(item);
                    isValidPropertyData_ = true;
                    // Matching is case-sensitive, and if several items share the select id the
                    // last one ends up selected.
                    if (selectAttr != null && idAttr.Value.Equals(selectAttr.Value))
                    {
                        this.SelectedItem = item;
                    }
                }
            }
            finally
            {
                // Running in finally clears both flags even when an exception escapes the loop, so
                // a failed load does not keep suppressing later selections.
                populating_ = false;
                isInternalEvent_ = false;
            }
            return isValidPropertyData_;
        }

        /// <summary>An item marked enabled="false" is shown disabled and cannot be chosen.</summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Containers are prepared as items are added, which is why PopulateControlData records
            // a disabled item before adding it.
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).IsEnabled = !disabledItems_.Contains(item);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (populating_)
                return;
            if (isInternalEvent_)
            {
                isInternalEvent_ = false;
                return;
            }
            PropertyData data = this.SelectedItem as PropertyData;
            if (data == null)
                return;
            isDirty_ = true;
            // A new user choice clears any earlier late-validation failure before the value is
            // checked again.
            IsInvalidValueSelected = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("default", data.Id);
            // index is the zero-based position in the flattened item list, e.g. "2" for the third
            // item.
            dic.Add("index", SelectedIndex.ToString());
            SytatiaPropertyManager.Instance.OnPropertyControlValueChanged(this, dic);
            if (LateValidate)
            {
                SetLateValidationContent(data.Id);
            }
        }

        private void SelectById(string id)
        {
            foreach (object obj in this.Items)
            {
                PropertyData item = obj as PropertyData;
                if (item != null && item.Id.Equals(id))
                {
                    this.SelectedItem = item;
                    return;
                }
            }
        }

        public virtual void SetLateValidationContent(string propValue)
        {
            // Builds the fragment <propname>id</propname><propvalue>value</propvalue> passed to
            // the controller's LateValidateData call.
            string param = string.Format("<propname>{0}</propname><propvalue>{1}</propvalue>", ProperyId, propValue);
            string result = SytatiaPropertyManager.Instance.ControllerInvoke("invokeFwApi", "MODULE_SCAN.LateValidateData", param) as string;
            // A missing or unparsable reply is ignored and leaves the previous validity state in
            // place.
            try
            {
                XElement root = XDocument.Parse(result).Root;
                XElement error = root.Element("error");
                // Only an error element whose trimmed text equals "true", in any letter case,
                // marks the selection invalid, and the user message is kept for InErrorState to
                // show. A success reply does not reset IsInvalidValueSelected; the next user
                // choice does.
                if (error != null && error.Value.Trim().Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
                {
                    IsInvalidValueSelected = true;
                    XElement msg = root.Element("usermsg");
                    errorMessage_ = msg != null ? msg.Value : "";
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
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

        public virtual string CurrentPropertyValue
        {
            get
            {
                // A disabled control returns an empty string; with nothing selected, select is
                // empty.
                if (!this.IsEnabled)
                    return "";
                PropertyData data = this.SelectedItem as PropertyData;
                return string.Format("<Property name=\"{0}\" select=\"{1}\" />", ProperyId, data != null ? data.Id : "");
            }
            set
            {
                // Only select is read, so the items must already be loaded for it to take effect.
                // This path is not guarded by populating_, so the change is reported and marks the
                // control dirty unless IsInternalEvent is set.
                XAttribute attrib = XDocument.Parse(value).Root.Attribute("select");
                if (attrib != null)
                {
                    SelectById(attrib.Value);
                }
            }
        }

        public string ControlLabel
        {
            get { return controlLabel_; }
            set { controlLabel_ = value; }
        }

        public virtual bool IsValidPropertyData
        {
            get { return isValidPropertyData_; }
            set { isValidPropertyData_ = value; }
        }

        public bool IsInternalEvent
        {
            get { return isInternalEvent_; }
            set { isInternalEvent_ = value; }
        }

        public bool LateValidate { get; set; }

        public virtual bool InErrorState
        {
            get
            {
                // Reading this property has a side effect: each read while the value is invalid
                // asks the property manager to show the stored message.
                if (IsInvalidValueSelected)
                {
                    SytatiaPropertyManager.Instance.ShowControlError(this, errorMessage_);
                }
                return IsInvalidValueSelected;
            }
        }

        public void UpdateSynchData(Dictionary<string, string> values)
        {
            string id;
            if (values != null && values.TryGetValue("default", out id))
            {
                // The guard keeps a synchronized selection from being reported back or marking the
                // control dirty.
                populating_ = true;
                SelectById(id);
                populating_ = false;
            }
            isInternalEvent_ = false;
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
            this.ToolTip = SytatiaPropertyManager.Instance.GetLocalString(content);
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
