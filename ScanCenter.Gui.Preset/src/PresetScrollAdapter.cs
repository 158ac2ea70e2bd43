using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Controls;
using Calterel.Gui;
using Calterel.Gui.Common;
using Calterel.Gui.Controls;

namespace Calterel.Gui
{
    /// <summary>
    /// Provide methods to add and remove a item in the scan app's bottom page bar
    /// Provide call backs when items are clicked in Bottom Page Bar
    /// </summary>
    public class PresetScrollAdapter : IIconScrollerAdapter
    {
        /// <summary>
        /// Inner class to hold scroll item's data
        /// </summary>
        private class ScrollItem
        {
            public string label_;
            public string iconImage_;
            public string id_;
            public bool isfactoryDefault_ = true;

            public ScrollItem()
            { 

            }

            public ScrollItem(string label, string icon, string id)
            {
                label_ = label;
                iconImage_ = icon;
                id_ = id;
            }
        }

        /// <summary>
        /// IconList scroller control
        /// </summary>
        private IconListScroller listScroller_;

        /// <summary>
        /// List of Items added
        /// </summary>
        private List<ScrollItem> itemList_;

        // To keep track of which position in the list, the component has the focus.
        //
        private int selectedPos_;

        // To keep track of which element ID of the list, the component has the focus.
        private string selectedId_;

        private int defaultItemIndex_;
        private int currentItemIndex_;

        private Dictionary<string, string> presetIconMap_ = new Dictionary<string, string>();
        private Dictionary<string, string> presetNameMap_ = new Dictionary<string, string>();

        /// <summary>
        /// Index of the last preset added or updated.
        /// </summary>
        private int addedPresetIndex_ = -1;

        /// <summary>
        /// Constructor for Preset Scroll Adapter
        /// </summary>
        /// <param name="presetData_">input preset data as a string</param>
        /// <param name="presetIcons_">input preset icon</param>
        public PresetScrollAdapter(string presetData_, string presetIcons_)
        {
            // The icon table must exist before parsing, because each preset's icon is resolved
            // through it and a preset whose icon resolves to an empty path is never added to the
            // list.
            IconIdPath.CreatIconPathHashTable(presetIcons_);

            ParseAndCreatePresetList(presetData_);
        }


        /// <summary>
        /// Parses the given string data to create list of preset items
        /// </summary>
        /// <param name="data">input preset data </param>
        private void ParseAndCreatePresetList(string data, string extraData = "")
        {
            try
            {
                if (itemList_ == null)
                {
                    // Initial Creation of Preset List.
                    //
                    itemList_ = new List<ScrollItem>();
                }

                bool isNewPreset = false;
                string oldPresetId = "";

                if (extraData.Length > 0)
                {
                    XDocument xmlExtraData = XDocument.Load(XmlReader.Create(new System.IO.StringReader(extraData),
                        new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true }));
                    if (xmlExtraData != null && xmlExtraData.Root != null)
                    {
                        for (XElement extraElement = xmlExtraData.Root.FirstNode as XElement; extraElement != null;
                            extraElement = extraElement.NextNode as XElement)
                        {
                            if (extraElement.Name.Equals(XName.Get("isNewPreset")))
                            {
                                // Convert.ToBoolean accepts only "True" or "False" in any case,
                                // with surrounding spaces. Any other text throws, the outer catch
                                // ends the whole parse, and no preset is added.
                                isNewPreset = Convert.ToBoolean(extraElement.Value);
                            }
                            if (extraElement.Name.Equals(XName.Get("oldPresetId")))
                            {
                                oldPresetId = extraElement.Value;
                            }
                        }
                    }

                }

                XDocument xmlDoc = XDocument.Load(XmlReader.Create(new System.IO.StringReader(data),
                    new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true }));
                if (xmlDoc != null)
                {
                    // Parsing stops silently at the first exception. Items added before it stay in
                    // the list.
                    XElement xParent = xmlDoc.Root;
                    XElement xChild = xParent.FirstNode as XElement;
                    string id = "";
                    int position = itemList_.Count;
                    bool inserted = false;
                    for (; xChild != null; xChild = xChild.NextNode as XElement)
                    {
                        id =  xChild.Name.ToString();
                        //Get icon and label for preset buttons from xml presets
                        XAttribute iconAtt = xChild.Attribute(XName.Get("icon"));
                        XAttribute labelAtt = xChild.Attribute(XName.Get("name"));
                        XAttribute presetFactory = xChild.Attribute(XName.Get("isFactoryDefault"));
                        XAttribute presetCurrSelect = xChild.Attribute(XName.Get("isCurSelected"));
                        XAttribute presetDefault = xChild.Attribute(XName.Get("isDefSelected"));

                        if (!isNewPreset)
                        {
                            // When editing, the preset is placed at the index of oldPresetId. If
                            // no item has that id, inserted stays false and the preset is appended
                            // as a new one.
                            foreach (ScrollItem item in itemList_)
                            {
                                if (item.id_.Equals(oldPresetId))
                                {
                                    position = itemList_.IndexOf(item);
                                    inserted = true;
                                    break;
                                }
                            }
                        }

                        if (iconAtt != null && labelAtt != null)
                        {
                            try
                            {
                                // Add throws on an id that is already in a map. The throw is
                                // swallowed, so the first icon and name recorded for an id are
                                // kept, and the list entry is still added or updated below.
                                presetIconMap_.Add(id, iconAtt.Value);
                                presetNameMap_.Add(id, labelAtt.Value);
                            }
                            catch (Exception ex)
                            {
                            }

                            String itemIcon = IconIdPath.getIconPath(iconAtt.Value, "");

                            if (itemIcon.Length > 0)
                            {
                                if (!inserted)
                                {
                                    itemList_.Add(new ScrollItem(labelAtt.Value, itemIcon, id));

                                    // Add appended at index position, because position started at
                                    // the old Count and moves up by one per added item. A missing
                                    // isFactoryDefault attribute throws here, the outer catch ends
                                    // parsing, and the item stays with its default of true.
                                    itemList_[position].isfactoryDefault_ = Convert.ToBoolean(presetFactory.Value);
                                }
                                else
                                {
                                    // Only a custom preset is updated in place.
                                    if (!itemList_[position].isfactoryDefault_)
                                    {
                                        itemList_[position].id_ = id;
                                        itemList_[position].iconImage_ = itemIcon;
                                        itemList_[position].label_ = labelAtt.Value;
                                    }
                                }

                                // Remember the index of the default preset.
                                //
                                if (presetDefault.Value.Equals("true"))
                                {
                                    defaultItemIndex_ = position;
                                }

                                // Remember the index of the current preset.
                                //
                                if (presetCurrSelect.Value.Equals("true"))
                                {
                                    currentItemIndex_ = position;
                                    selectedPos_ = currentItemIndex_;
                                }

                                // Set for every preset that gets through, including a factory
                                // default left untouched in place, so AddPreset still scrolls to
                                // and selects it.
                                addedPresetIndex_ = position;

                                position++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Remove the item in the selected position
        /// </summary>
        /// <returns>data string</returns>
        public String RemoveSeleted()
        {
            if (selectedPos_ > -1 && selectedPos_ < itemList_.Count)
            {
                string removedId = itemList_[selectedPos_].id_;
                // selectedPos_, currentItemIndex_ and defaultItemIndex_ are not shifted, so after
                // removal they point at whatever item moved into that index, or past the end.
                itemList_.RemoveAt(selectedPos_);
                listScroller_.LayoutControls();
                return removedId;
            }

            return "";
        }

        /// <summary>
        /// Add a preset item to the end of the preset bar.
        /// </summary>
        /// <param name="label">Name of preset</param>
        /// <param name="iconImage">preset image Name</param>
        /// <param name="presetid">id of the preset</param>
        public bool AddPreset(String label, String iconImage, String presetid)
        {
            if (presetid.Length < 1)
            {
                return false;
            }

            if (iconImage.Length < 1)
            {
                // Unlike the XML path, the icon is not resolved through IconIdPath. ScrollItem
                // leaves isfactoryDefault_ true, so a preset added this way counts as a factory
                // default.
                iconImage = "^[COLOR_MODE]^/fav.png";
            }
            
            itemList_.Add(new ScrollItem(label, iconImage, presetid));

            listScroller_.LayoutControls();
            return true;
        }

        /// <summary>
        /// Adds preset to the preset bar
        /// </summary>
        /// <param name="presetXml">new preset info split with delimiter ':'</param>
        /// <returns>returns false</returns>
        public bool AddPreset(String presetXml, bool select = false)
        {
            bool retVal = false;
            string extraData = "";
            string presetData = presetXml;
            // The extra data follows the last ':', values in the preset xml may hold one.
            int separator = presetData.LastIndexOf(':');
            if (separator > -1)
            {
                extraData = presetData.Substring(separator + 1);
                presetData = presetData.Substring(0, separator);
            }
            // Reset so that a failed or empty parse leaves -1, and the previous add does not get
            // selected again.
            addedPresetIndex_ = -1;
            ParseAndCreatePresetList(presetData, extraData);

            if (addedPresetIndex_ != -1)
            {
                listScroller_.LayoutControls();

                // Selects the added or updated item as if the user had clicked it, after
                // LayoutControls has rebuilt the buttons, so the highlight falls on an existing
                // button.
                onItemClick(addedPresetIndex_, itemList_[addedPresetIndex_].id_);
                listScroller_.ScrollToSelecetPage(addedPresetIndex_);
            }

            return (retVal);
        }

        /// <summary>
        /// Pass the parent Control as input argument 
        /// </summary>
        /// <param name="parentControl">input parent control</param>
        public void Initialize(UIElement parentControl)
        {
            // Null when the parent is not an IconListScroller. Methods that call LayoutControls
            // then throw, while the selection methods check for null.
            listScroller_ = parentControl as IconListScroller;
        }

        /// <summary>
        /// Number of items in the list.
        /// </summary>
        public int Count
        {
            get
            {
                return itemList_.Count;
            }
        }

        /// <summary>
        /// Method to get id of the item
        /// </summary>
        /// <param name="pos">item position </param>
        /// <returns>string - Item id</returns>
        public String getElementId(int pos)
        {
            try
            {
                // Any out-of-range pos returns "ERROR" rather than throwing. Callers compare
                // against that text.
                return itemList_[pos].id_;
            }
            catch (Exception e)
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// Gets IsFactoryDefault property for a preset preset with pos index.
        /// </summary>
        /// <param name="pos">index of the preset in the scroller's list</param>
        /// <returns>true if the the preset is a factory default prset</returns>
        public bool isFactoryDefault(int pos)
        {
            try
            {
                // An out-of-range position reads as a custom preset.
                return itemList_[pos].isfactoryDefault_;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to get id of the item which is set internally as default item 
        /// </summary>
        public String getDefaultElementId()
        {
            try
            {
                // defaultItemIndex_ stays 0 when no preset is flagged isDefSelected. An empty list
                // or an index past the end returns "ERROR".
                return itemList_[defaultItemIndex_].id_;
            }
            catch (Exception e)
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the preset id.
        /// </summary>
        public bool IsPresetExists(String presetId)
        {
            bool isPresetFound = false;
            foreach (ScrollItem item in itemList_)
            {
                if (item.id_.Equals(presetId))
                {
                    isPresetFound = true;
                    break;
                }
            }

            return isPresetFound;
        }

        /// <summary>
        /// Callback for each item button inside a IconScroller control.
        /// set the label text and image.
        /// </summary>
        /// <param name="itemBtn">item button </param>
        /// <param name="pos">current position for which the view is retrived </param>
        /// <returns>UIElement - current position button with label and icon image set</returns>
        public UIElement getItemButton(System.Windows.UIElement itemBtn, int pos)
        {
            ItemButton itemButton = itemBtn as ItemButton;
            if (itemButton != null && pos < itemList_.Count)
            {
                itemButton.ImageSource = Common.Property.SytatiaPropertyManager.Instance.GetLocalizedPath(itemList_[pos].iconImage_);
                itemButton.LabelContent = itemList_[pos].label_;

                // Rebuilt buttons take their highlight from selectedPos_, so the selection
                // survives LayoutControls. A position past the end returns the button unchanged.
                if (pos == selectedPos_)
                {
                    itemButton.Selected = true;
                    if (listScroller_ != null)
                        listScroller_.SelectItem(selectedPos_, true);
                }
                else
                {
                    itemButton.Selected = false;
                }
            }

            // Null when itemBtn is not an ItemButton.
            return itemButton;
        }

        /// <summary>
        /// Call back for the OnClick event of the icon item button contained inside the
        /// iconList scroller control.
        /// </summary>
        /// <param name="pos">Clicked position</param>
        /// <param name="itemId">the id of the clicked position</param>
        /// <returns>boolean - indicates success and failure of this method</returns>
        public bool onItemClick(int pos, String itemId)
        {
            // The old item is cleared only when it differs from the new one. Clicking the already
            // selected item therefore never turns its highlight off.
            if (pos != selectedPos_)
            {
                if (listScroller_ != null)
                    listScroller_.SelectItem(selectedPos_, false);
            }

            if (listScroller_ != null)
                listScroller_.SelectItem(pos, true);

            selectedPos_ = pos;
            selectedId_ = itemId;

            currentItemIndex_ = pos;

            return true;
        }

        public string getCurrentPresetName()
        {
            try
            {
                // currentItemIndex_ comes from the isCurSelected flag or the last click. It is not
                // adjusted on removal, so it can be out of range, which gives "ERROR".
                return itemList_[currentItemIndex_].label_;
            }
            catch (Exception e)
            {
                return "ERROR";
            }
        }

        public string getCurrentPresetIcon()
        {
            try
            {
                return itemList_[currentItemIndex_].iconImage_;
            }
            catch (Exception e)
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// Gets IsFactoryDefault property for the current preset
        /// </summary>
        public bool isCurrentPresetFactoryDefault()
        {
            try
            {
                return itemList_[currentItemIndex_].isfactoryDefault_;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Id value of the current preset.
        /// </summary>
        public String getCurrentPresetId()
        {
            try
            {
                return itemList_[currentItemIndex_].id_;
            }
            catch (Exception e)
            {
                return "ERROR";
            }
        }
    }
}
