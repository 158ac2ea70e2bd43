/*
 * A collapsible list in which a toggle header (listToggle) expands and collapses itemListView by
 * animating its height between zero and the height measured at first load. Items come from an XML
 * string: the root's "value" attribute is the header text, and child elements with an "id"
 * attribute become PropertyData items. The selectedItem field holds the remembered selection,
 * which SetContent or SelectItem can set before the list shows it; Loaded pushes it into
 * itemListView and expands the list. Right and Left open and close the list, while Up and Down
 * move focus between the header and the items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using Calterel.Gui.Common.Property;
using System.Windows.Automation.Peers;
using Calterel.Gui.Controls.Automation;
using System.Xml.Linq;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Calterel.Gui.Controls
{
    public partial class ToggleListView : UserControl
    {
        public event EventHandler selectionChanged;
        /// <summary>
        /// Full list height, captured once at first load; zero means not yet measured. For a list
        /// 120 units tall, the list is collapsed to 0 and then animated from 0 to 120 and back.
        /// </summary>
        double listHeight_ = 0;
        string headerText_ = "";
        Storyboard heightAnimStory;
        PropertyData selectedItem;
        /// <summary>
        /// While set, the next keyboard focus change on the header sends focus to the selected
        /// item; it is cleared after every such change.
        /// </summary>
        bool focusSetFlag;
        public ToggleListView()
        {
            InitializeComponent();
            heightAnimStory = this.Resources["heightAnimStoryboard"] as Storyboard;
            this.Loaded += new RoutedEventHandler(ToggleListView_Loaded);
            this.PreviewKeyDown += new KeyEventHandler(ToggleListView_PreviewKeyDown);
            listToggle.IsKeyboardFocusedChanged += new DependencyPropertyChangedEventHandler(listToggle_IsKeyboardFocusedChanged);
        }

        void listToggle_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsKeyboardFocusedChanged fires both when the header gains focus and when it loses
            // it, so the redirect runs on whichever comes first while the flag is set.
            if (FocusSetFlag && itemListView.SelectedItem != null)
            {
                SetKeyboardFocus();
            }
            FocusSetFlag = false;
        }

        void ToggleListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (listToggle.IsChecked == false)
                {
                    listToggle.IsChecked = true;
                }
            }
            if (e.Key == Key.Left)
            {
                if (listToggle.IsChecked == true)
                {
                    listToggle.IsChecked = false;
                    return;
                }
            }

            else if (e.Key == Key.Up)
            {

                // Up from the first item returns focus to the header, and Up while the open header
                // is focused clears the selection in both the list and selectedItem.
                if (listToggle.IsChecked == true && HasElementKeyboardFocus(0))
                {
                    Keyboard.Focus(listToggle);
                    e.Handled = true;
                }
                else if (listToggle.IsChecked == true && listToggle.IsKeyboardFocused)
                {
                    itemListView.SelectedIndex = -1;
                    selectedItem = null;
                }
            }
            else if (e.Key == Key.Down)
            {
                // Down from the open header moves focus into the list, to the selected item or
                // else to the first item.
                if (listToggle.IsChecked == true && listToggle.IsKeyboardFocused)
                {
                    SetKeyboardFocus();
                    e.Handled = true;
                }
            }

        }

        void ToggleListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can run more than once, so the zero check measures and collapses the list
            // only the first time it has a height.
            if (listHeight_ == 0)
            {
                listHeight_ = itemListView.ActualHeight;
                itemListView.Height = 0;
            }

            // Applies a selection remembered by SetContent or SelectItem; checking the header then
            // expands the list through listToggle_Checked.
            if (selectedItem != null && selectedItem != itemListView.SelectedItem)
            {
                itemListView.SelectedItem = selectedItem;
                listToggle.IsChecked = true;
            }
        }

        public void SetContent(string data, string selectvalue)
        {
            // XDocument.Parse throws on malformed XML. With <list value="Size"><item
            // id="a">A4</item></list> and selectvalue "a", the header reads "Size", and one item
            // with Id "a" and Value "A4" is added and becomes selectedItem.
            XDocument xmlDoc = XDocument.Parse(data);
            if (xmlDoc != null)
            {
                XAttribute headerAttr = xmlDoc.Root.Attribute(XName.Get("value"));
                if (headerAttr != null)
                {
                    headerText_ = headerAttr.Value;
                    listToggle.Content = headerText_;
                }

                // Stops at the first sibling that is not an element, such as a comment or text,
                // and skips elements with no id. Items are appended, so a second call adds to the
                // list, and with duplicate ids the last match is selected.
                for (XElement xemItem = xmlDoc.Root.FirstNode as XElement; xemItem != null; xemItem = xemItem.NextNode as XElement)
                {

                    XAttribute idAttr = xemItem.Attribute(XName.Get("id"));
                    if (idAttr != null)
                    {
                        PropertyData listItem = new PropertyData();
                        listItem.Id = idAttr.Value;
                        listItem.Value = xemItem.Value;
                        itemListView.Items.Add(listItem);
                        if (idAttr.Value.Equals(selectvalue))
                        {
                            selectedItem = listItem;
                        }
                    }
                }
            }
        }

        private void itemListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps selectedItem in step with the user's selection, then forwards the event with
            // the ListView as sender and the original arguments.
            selectedItem = itemListView.SelectedItem as PropertyData;
            if (selectionChanged != null)
            {
                selectionChanged(sender, e);
            }
        }

        internal void UnselectAllItems()
        {
            itemListView.SelectedIndex = -1;
            selectedItem = null;
            listToggle.IsChecked = false;
        }

        public void SelectItem(string item)
        {


            if (item.Length > 0)
            {
                // Only records the match in selectedItem; the ListView selection follows on the
                // next Loaded. An empty id or no match leaves it unchanged.
                for (int index = 0; index < itemListView.Items.Count; ++index)
                {
                    PropertyData data = itemListView.Items.GetItemAt(index) as PropertyData;
                    if (data.Id.Equals(item))
                    {
                       
                        selectedItem = data;
                        return;
                    }
                }
            }
        
        }

        void listToggle_Checked(object sender, RoutedEventArgs e)
        {
            if (heightAnimStory != null)
            {
                // From and To are rewritten on each toggle, so one storyboard whose first child is
                // a DoubleAnimation serves both directions.
                DoubleAnimation anim = heightAnimStory.Children[0] as DoubleAnimation;
                anim.From = 0;
                anim.To = listHeight_;
                heightAnimStory.Begin();
            }
        }

        void listToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            if (heightAnimStory != null)
            {
                DoubleAnimation anim = heightAnimStory.Children[0] as DoubleAnimation;
                anim.From = listHeight_;
                anim.To = 0;
                heightAnimStory.Begin();
            }
        }

        public void SetKeyboardFocus()
        {
            if (itemListView.SelectedItem != null)
            {
                // ContainerFromItem returns null when no container has been generated for the
                // item, and then focus is not moved.
                ListViewItem itemContainer = (ListViewItem)itemListView.ItemContainerGenerator.ContainerFromItem(itemListView.SelectedItem);
                if (itemContainer != null)
                {
                    if (itemContainer.IsKeyboardFocused == false)
                    {
                        Keyboard.Focus(itemContainer);
                    }
                }
            }
            else
            {
                ListViewItem itemContainer = (ListViewItem)itemListView.ItemContainerGenerator.ContainerFromIndex(0);
                if (itemContainer != null)
                {
                    if (itemContainer.IsKeyboardFocused == false)
                    {
                        Keyboard.Focus(itemContainer);
                        // With no selection, the first item gets focus and is selected, which
                        // raises SelectionChanged and updates selectedItem.
                        itemListView.SelectedIndex = 0;
                    }
                }
            }
        }
        public bool HasElementKeyboardFocus(int index)
        {
            bool set = false;
            ListViewItem itemContainer = (ListViewItem)itemListView.ItemContainerGenerator.ContainerFromIndex(index);
            if (itemContainer != null)
            {
                if (itemContainer.IsKeyboardFocused == true)
                {
                    set = true;
                }
            }
            return set;
        }

        public PropertyData SelectedData
        {
            get
            {
                return selectedItem;
            }
        }

        public bool FocusSetFlag
        {
            get { return focusSetFlag; }
            set { focusSetFlag = value; }
        }
        public string HeaderContent
        {
            get { return headerText_; }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ToggleListViewAutomationPeer(this);
        }
    }
  }
