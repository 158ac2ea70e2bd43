/*
 * A combo box whose entries are built from an XML document. Each child element of the root becomes
 * either a plain PropertyData entry or, when it holds more than one nested element, an embedded
 * ToggleListView shown as a single drop-down entry. The root's "select" attribute chooses the
 * initial selection in both kinds. Picks from the plain list and from the list view both reach
 * NotifyPropertyChange, which reports the chosen id and index to SytatiaPropertyManager unless
 * IsInternalEvent is set, then may run a late validation whose outcome InErrorState reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Xml;
using System.Xml.Linq;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls {
    public class SytatiaComboBoxWithListView : SytatiaComboBox {
        /// <summary>
        /// User message from the last late validation that flagged an error; InErrorState shows it.
        /// </summary>
        private string controlErrorMsg_ = string.Empty;
        private bool isValidPropertyData_;
        /// <summary>
        /// Last choice from either the plain entries or an embedded list view. A list view pick
        /// updates this field but not the inherited SelectedItem.
        /// </summary>
        private PropertyData selectedItem;
        /// <summary>
        /// Only the most recently created list view is kept here, and only that one is flagged in
        /// OnDropDownOpened.
        /// </summary>
        private ToggleListView listview_;

        public SytatiaComboBoxWithListView() {

        }

        /// <summary>
        /// Returns true only if the root has at least one child element. Example: &lt;Property
        /// select="b"&gt;&lt;Item id="a"&gt;A&lt;/Item&gt;&lt;Item
        /// id="b"&gt;B&lt;/Item&gt;&lt;/Property&gt; yields two plain entries, with "b" selected.
        /// </summary>
        public override bool PopulateControlData(string xmlData) {
            isValidPropertyData_ = false;

            XDocument xmlDoc = XDocument.Parse(xmlData);
            if (xmlDoc != null) {
                // save ItemSelectionChange event state
                bool eventState = this.IsInternalEvent;

                this.Items.Clear();

                // restore ItemSelectionChange event state
                this.IsInternalEvent = eventState;

                IEnumerable<XElement> items;
                XAttribute selectAttr = xmlDoc.Root.Attribute(XName.Get("select"));

                // Walks only the root's direct children, and stops at the first sibling that is
                // not an element, such as a text node.
                for (XElement containerItem = xmlDoc.Root.FirstNode as XElement; containerItem != null; containerItem = containerItem.NextNode as XElement) {
                    isValidPropertyData_ = true;

                    // Descendants counts nested elements at every depth, so an element with zero
                    // or one nested element becomes a plain entry.
                    items = containerItem.Descendants();

                    // this item refers to a listview control
                    if (items.Count() > 1) {
                        listview_ = new ToggleListView();
                        listview_.selectionChanged += view_selectionChanged;
                        // The list view gets the whole element's XML plus the select id, so it can
                        // preselect its own row.
                        listview_.SetContent(containerItem.ToString(), selectAttr.Value);

                        this.Items.Add(listview_);
                        int index = this.Items.IndexOf(listview_);
                        // Opening the drop-down for a moment lets the generator create the
                        // ComboBoxItem container so it can be styled. If no container exists yet,
                        // the Loaded handler finishes the setup later.
                        this.IsDropDownOpen = true;
                        var item = this.ItemContainerGenerator.ContainerFromIndex(index) as ComboBoxItem;
                        if (item != null) {
                            item.SetResourceReference(ComboBoxItem.StyleProperty, "ComboBoxListItem");
                            item.SetValue(AutomationProperties.AutomationIdProperty, "listToggleItem");
                            // The automation name is a single space.
                            item.SetValue(AutomationProperties.NameProperty, " ");
                            item.IsKeyboardFocusedChanged += item_IsKeyboardFocusedChanged;
                        } else {
                            // container not generated yet (drop-down not shown): set it up when the list view first loads in it
                            listview_.Loaded += listview_LoadedInDropDown;
                        }
                        this.IsDropDownOpen = false;
                    }
                        // this item is a simple comboxbox item
                    else {
                        // Elements with no id attribute are skipped. The entry's Value is the
                        // element's combined text.
                        XAttribute idAttr = containerItem.Attribute(XName.Get("id"));
                        if (idAttr != null) {
                            PropertyData item = new PropertyData();
                            item.Id = idAttr.Value;
                            item.Value = containerItem.Value;

                            this.Items.Add(item);
                            if (idAttr.Value.Equals(selectAttr.Value)) {
                                // Setting SelectedItem runs OnSelectionChanged, which records
                                // selectedItem and sends a notification.
                                this.SelectedItem = item;
                            }
                        }
                    }
                }
            }

            return isValidPropertyData_;
        }

        /// <summary>
        /// Unsubscribes only after the container is found, so later loads retry until it exists.
        /// The setup then matches the path in PopulateControlData.
        /// </summary>
        private void listview_LoadedInDropDown(object sender, RoutedEventArgs e) {
            ToggleListView listview = sender as ToggleListView;
            var item = this.ItemContainerGenerator.ContainerFromItem(listview) as ComboBoxItem;
            if (item != null) {
                listview.Loaded -= listview_LoadedInDropDown;
                item.SetResourceReference(ComboBoxItem.StyleProperty, "ComboBoxListItem");
                item.SetValue(AutomationProperties.AutomationIdProperty, "listToggleItem");
                item.SetValue(AutomationProperties.NameProperty, " ");
                item.IsKeyboardFocusedChanged += item_IsKeyboardFocusedChanged;
            }
        }

        private void item_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Runs on both gaining and losing focus, and in either case sends keyboard focus to
            // the list view's listToggle.
            ToggleListView listview = (sender as ComboBoxItem).Content as ToggleListView;

            if (listview != null) {
                Keyboard.Focus(listview.listToggle);
            }
        }

        /// <summary>
        /// Check whether client has valid xml infomation to set up SytatiaComboBoxWithListView.
        /// </summary>
        public override bool IsValidPropertyData {
            get {
                return isValidPropertyData_;
            }

            set {
                isValidPropertyData_ = value;

                // Setting false clears every entry. Setting true leaves the entries as they are.
                if (!isValidPropertyData_) {
                    this.Items.Clear();
                }
            }
        }

        /// <summary>
        /// Get/Set value of SytatiaComboBoxWithListView.
        /// </summary>
        public override string CurrentPropertyValue {
            get {
                StringBuilder sb = new StringBuilder();
                // A disabled control yields an empty string. Example: ProperyId "mode" with "b"
                // selected gives <Property name= "mode" select="b" />. With nothing selected it
                // gives select="".
                if (this.IsEnabled) {
                    string strDefaultId = "";
                    if (selectedItem != null) {
                        strDefaultId = selectedItem.Id;
                    }

                    sb.AppendFormat("<Property name= \"{0}\" select=\"{1}\" />", ProperyId, strDefaultId);
                }

                return sb.ToString();
            }

            // Selects the first PropertyData whose id matches, then stops. A list view met before
            // that match is passed the id, and the combo's own selection is cleared. The type test
            // is exact, so a subclass of PropertyData falls to the list view branch.
            set {
                string selectedId = "";
                XDocument xmlDoc = XDocument.Parse(value);
                if (xmlDoc != null) {
                    XElement rootNode = xmlDoc.Root;
                    if (rootNode != null) {
                        XAttribute attrib = rootNode.Attribute(XName.Get("select"));
                        selectedId = attrib.Value;

                        for (int i = 0; i < Items.Count; i++) {
                            if (Items.GetItemAt(i).GetType().Equals(typeof(PropertyData))) {
                                PropertyData item = Items.GetItemAt(i) as PropertyData;
                                if (item.Id.Equals(selectedId)) {
                                    this.SelectedItem = item;
                                    // Both the combo selection and the private field are set.
                                    // Setting SelectedItem also runs OnSelectionChanged.
                                    this.selectedItem = item;
                                    return;
                                }
                            } else {
                                ToggleListView listview = Items.GetItemAt(i) as ToggleListView;
                                if (listview != null) {
                                    this.SelectedIndex = -1;
                                    listview.SelectItem(selectedId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check whether current indicates error or not.
        /// </summary>
        public override bool InErrorState {
            get {
                // Reading this property while it is invalid shows the error message each time.
                if (false != this.IsInvalidValueSelected) {
                    SytatiaPropertyManager.Instance.ShowControlError(this, controlErrorMsg_);
                }

                return IsInvalidValueSelected;
            }
        }

        /// <summary>
        /// Sends the property id and value to the framework API. An errordata/error text of "true",
        /// in any case, marks the value invalid and takes errordata/usermsg as the message. This
        /// method only sets the flag to true; NotifyPropertyChange clears it before validating.
        /// </summary>
        public override void SetLateValidationContent(string propValue) {
            string param = string.Format("<propname>{0}</propname><propvalue>{1}</propvalue>", ProperyId, propValue);
            string lateCheckResult = (string)SytatiaPropertyManager.Instance.ControllerInvoke("invokeFwApi", "MODULE_SCAN.LateValidateData", param);

            // If the result cannot be parsed, the exception is caught and the error state is left
            // as it was.
            try {
                XmlDocument xmlResult = new XmlDocument();
                xmlResult.LoadXml(lateCheckResult);
                XmlNode node = xmlResult.SelectSingleNode(@"/errordata/error");
                if (node != null) {
                    if (node.FirstChild.Value.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase)) {
                        IsInvalidValueSelected = true;

                        node = xmlResult.SelectSingleNode(@"/errordata/usermsg");
                        if (node != null) {
                            controlErrorMsg_ = node.FirstChild.Value;
                        }
                    }
                }
            } catch (Exception ex) {
                ex.ToString();
            }
        }

        private void view_selectionChanged(object sender, EventArgs e) {
            ListView lv = sender as ListView;
            // Setting the flag keeps the list view pick from being reported to the manager.
            // NotifyPropertyChange then resets the flag.
            IsInternalEvent = true;
            if (lv.SelectedItem != null) {
                // Tag holds the selected object itself here, whereas a plain pick stores its
                // Value.
                this.Tag = lv.SelectedItem;

                selectedItem = lv.SelectedItem as PropertyData;
                NotifyPropertyChange();
            }
        }

        /// <summary>
        /// A plain-entry pick unselects every embedded list view so that only one choice stays
        /// active. Changes that add a list view entry are neither handled nor passed to base. Only
        /// changes that remove items without adding any reach base.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            if (e.AddedItems.Count > 0) {
                Type itemType = e.AddedItems[0].GetType();
                if (itemType.Equals(typeof(PropertyData))) {
                    foreach (var item in this.Items) {
                        if (item.GetType().Equals(typeof(ToggleListView))) {
                            ToggleListView listView = item as ToggleListView;
                            listView.UnselectAllItems();
                        }
                    }

                    PropertyData data = e.AddedItems[0] as PropertyData;
                    selectedItem = data;
                    this.Tag = data.Value;
                    NotifyPropertyChange();
                }
            } else {
                base.OnSelectionChanged(e);
            }
        }

        /// <summary>
        /// Clears the invalid flag, then either reports the change or consumes IsInternalEvent, so
        /// each set of the flag suppresses exactly one report.
        /// </summary>
        private void NotifyPropertyChange() {
            IsInvalidValueSelected = false;

            if (!IsInternalEvent) {
                string def = "";

                PropertyData data = selectedItem;
                if (data != null) {
                    def = data.Id;
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("default", def);
                // Example: after picking the second plain entry with id "b", the dictionary is
                // {"default":"b","index":"1"}.
                dic.Add("index", SelectedIndex.ToString());

                SytatiaPropertyManager.Instance.OnPropertyControlValueChanged(this, dic);
            } else {
                IsInternalEvent = false;
            }

            if (LateValidate) {
                // Late validation checks the recorded selection's id.
                SetLateValidationContent(selectedItem.Id);
            }
        }

        protected override void OnDropDownOpened(EventArgs e) {
            if (this.listview_ != null) {
                // The kept list view is flagged before the base opening logic runs.
                this.listview_.FocusSetFlag = true;
            }
            base.OnDropDownOpened(e);
        }
    }
}
