/*
 * A single shared instance turns preset XML into a dictionary of PresetItem objects keyed by each
 * child element's name, and the GUI reads and updates selection, index and factory flags through
 * it. Initialize must run first: it stores the controller, builds the icon path table that parsing
 * reads, and then parses. UpdatePresetInformation rebuilds the map from scratch, while AddPreset
 * merges new entries into it. RemovePreset sends a delete request through the controller before
 * dropping the entry. Most methods swallow exceptions and return null, empty or unchanged state
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Calterel.Gui.Common;
namespace Calterel.Gui
{
    /// <summary>
    /// This class interacts with presetdata to achive two way comunication.
    /// </summary>
    public class PresetAdapter
    {
        private static PresetAdapter instance_;
        /// <summary>
        /// The static constructor builds the one instance before the type is first used, and the
        /// private constructor keeps other code from creating more.
        /// </summary>
        static PresetAdapter()
        {
            instance_ = new PresetAdapter();
        }

        public static PresetAdapter Instance
        {
            get
            {
                return instance_;
            }
        }

        /// <summary>
        /// controller object
        /// </summary>
        private IController controller_;
        /// <summary>
        /// Keys use the default case-sensitive comparer, but SelectPreset matches keys ignoring
        /// case. GetPresetIdItemMap hands out this same object, so its callers see every later
        /// change.
        /// </summary>
        private Dictionary<string, PresetItem> presetIDItemMap_ =new Dictionary<string,PresetItem>();
        private PresetAdapter()
        { 
           
        }

        /// <summary>
        /// The icon table is built before parsing because the parse resolves every icon id to paths
        /// through IconIdPath.
        /// </summary>
        public void Initialize(IController controller,String presetData, String presetIcons_)
        {
            controller_ = controller;
            IconIdPath.CreatIconPathHashTable(presetIcons_);

            ParseAndCreatePresetList(presetData);
        }

        /// <summary>
        /// Clearing first means presets missing from the new data disappear rather than lingering.
        /// </summary>
        public void UpdatePresetInformation(String presetData)
        {
            presetIDItemMap_.Clear();
            ParseAndCreatePresetList(presetData);
        }

        /// <summary>
        /// Returns the id of the last child that became an item. It returns "" if no child
        /// qualified or the document failed to load.
        /// </summary>
        private string ParseAndCreatePresetList(String presetData, string extraData = "")
        {
            string presetId= "";

            try
            {
                // Whitespace is ignored, so FirstNode and NextNode step from element to element. A
                // non-element sibling such as an XML comment casts to null and ends the loop
                // early.
                XDocument xmlDoc = XDocument.Load(XmlReader.Create(new System.IO.StringReader(presetData),
                    new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true }));
                if (xmlDoc != null)
                {
                    XElement xParent = xmlDoc.Root;
                    XElement xChild = xParent.FirstNode as XElement;
                    for (; xChild != null; xChild = xChild.NextNode as XElement)
                    {
                        // The element's name is the preset id, so <Preset1 icon=".." name=".."/>
                        // is stored under "Preset1".
                        String id = xChild.Name.ToString();
                        //Get icon and label for preset buttons from xml presets
                        XAttribute iconAtt = xChild.Attribute(XName.Get("icon"));
                        XAttribute labelAtt = xChild.Attribute(XName.Get("name"));
                        XAttribute presetTypeAtt = xChild.Attribute(XName.Get("presetType"));

                        XAttribute presetFactory = xChild.Attribute(XName.Get("isFactoryDefault"));
                        XAttribute presetCurrSelect = xChild.Attribute(XName.Get("isCurSelected"));
                        XAttribute presetDefault = xChild.Attribute(XName.Get("isDefSelected"));
                        XAttribute presetDesktopshortcutvalue = xChild.Attribute(XName.Get("hasDesktopShortcut"));
                        XAttribute presetPreview = xChild.Attribute(XName.Get("hasPreview"));
                        // Children lacking an icon or name attribute are skipped without notice.
                        if (iconAtt != null && labelAtt != null)
                        {
                            try
                            {
                                String name = labelAtt.Value;
                                // presetType, isFactoryDefault, isCurSelected and isDefSelected
                                // are required. If one is missing, or a flag is not "true" or
                                // "false" in any case, the inner catch skips only that child.
                                String type = presetTypeAtt.Value;
                                String image = IconIdPath.getIconPath(iconAtt.Value, "");
                                String mainImage = IconIdPath.getIconPath(iconAtt.Value, "Main");
                                String reviewImage = IconIdPath.getIconPath(iconAtt.Value, "Review");
                                String shortcut = IconIdPath.getIconPath(iconAtt.Value, "Shortcut");
                                String shortcutPrev = IconIdPath.getIconPath(iconAtt.Value, "ShortcutPreview");
                                bool isFactory = Convert.ToBoolean(presetFactory.Value);
                                bool isSelected = Convert.ToBoolean(presetCurrSelect.Value);
                                bool isDefault = Convert.ToBoolean(presetDefault.Value);
                                // When absent, hasDesktopShortcut defaults to false and hasPreview
                                // defaults to true.
                                bool desktopShortcut = false;
                                if(presetDesktopshortcutvalue!=null)
                                {
                                    desktopShortcut = Convert.ToBoolean(presetDesktopshortcutvalue.Value);
                                }

                                bool hasPreview = true;
                                if (presetPreview != null)
                                {
                                    hasPreview = Convert.ToBoolean(presetPreview.Value);
                                }

                                PresetItem presetItem = new PresetItem(name, 
                                                                       type,
                                                                      image,
                                                                      mainImage, 
                                                                      reviewImage, 
                                                                      shortcut,
                                                                      shortcutPrev,
                                                                      isFactory, 
                                                                      isDefault, 
                                                                      isSelected, 
                                                                      desktopShortcut,
                                                                      hasPreview);
                                // The icon id is not a constructor argument, so it is set
                                // afterwards.
                                presetItem.presetIconId_ = iconAtt.Value;
                                // The indexer overwrites an existing entry, so a repeated id keeps
                                // the data of its last occurrence.
                                presetIDItemMap_[id] = presetItem;
                                presetId = id;
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return presetId;
        }

        /// <summary>
        /// With selectvalue true, selection is exclusive: the case-insensitive match, e.g.
        /// "preset1" for key "Preset1", is set and every other item is cleared. If nothing matches,
        /// all items end up unselected. With false, only the exact key is cleared, and a missing
        /// key's KeyNotFoundException is swallowed.
        /// </summary>
        public void SelectPreset(String presetId, bool selectvalue)
        {
            try
            {
                if (selectvalue)
                {
                    var enumerator = presetIDItemMap_.GetEnumerator();
                    while (enumerator.MoveNext())
                    {

                        if (enumerator.Current.Key.Equals(presetId, StringComparison.InvariantCultureIgnoreCase))
                        {
                            enumerator.Current.Value.isSelected_ = true;
                        }
                        else
                        {
                            enumerator.Current.Value.isSelected_ = false;
                        }
                    }
                }
                else
                {
                    presetIDItemMap_[presetId].isSelected_ = selectvalue;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Unlike UpdatePresetInformation, this keeps existing entries and adds or replaces those
        /// in presetData.
        /// </summary>
        public String AddPreset(String presetData)
        {
            return ParseAndCreatePresetList(presetData);
        }


        /// <summary>
        /// Without a controller this reports true. Otherwise any reply but "true", compared
        /// ignoring case, gives false. A null or non-string reply makes checkShortcutStatus null,
        /// so Equals throws to the caller.
        /// </summary>
        public bool CheckShortcutAvailability(string presetId)
        {
            bool isShortcutAvailable = true;

            if (controller_ != null)
            {
                string checkShortcutStatus = controller_.Invoke("invokeFwApi", "MODULE_SCAN.CheckShortcutForCurrentDevice", presetId) as string;
                if (!checkShortcutStatus.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    isShortcutAvailable = false;
                }
            }

            return (isShortcutAvailable);
        }

        /// <summary>
        /// Returns true also when the id is unknown or the preset is factory-made, since both cases
        /// do nothing. It returns false only when an exception occurs.
        /// </summary>
        public bool RemovePreset(String presetId)
        {
            bool retVal = true;
            try
            {
                PresetItem item = GetPresetItem(presetId);
                if (item != null && item.isFactory_ == false)
                {
                    string presetData = "<PresetData>";
                    // isFactory_ is always false here, and bool formats as "False", so id "P7"
                    // yields
                    // <PresetData><isfactory>False</isfactory><presetid>P7</presetid></PresetData>.
                    presetData += string.Format("<isfactory>{0}</isfactory><presetid>{1}</presetid>", item.isFactory_, presetId);
                    presetData += "</PresetData>";

                    if (controller_ != null)
                    {
                        controller_.Invoke("invokeFwApi", "MODULE_SCAN.DeletePreset", presetData);
                    }

                    // The entry is removed only after Invoke returns. If Invoke throws, the entry
                    // stays and the method returns false.
                    presetIDItemMap_.Remove(presetId);
                }
            }
            catch (Exception q)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Only the local entry is dropped, with no controller request. Factory presets and unknown
        /// ids are left as they are.
        /// </summary>
        public bool RemovePresetForRename(String OldpresetId, String NewPresetId)
        {
            bool retVal = true;
            try
            {
                PresetItem item = GetPresetItem(OldpresetId);
                if (item != null && item.isFactory_ == false)
                {
                    presetIDItemMap_.Remove(OldpresetId);
                }
            }
            catch (Exception q)
            {
                retVal = false;
            }
            return retVal;
        }

        public Dictionary<string, PresetItem> GetPresetIdItemMap()
        {
            // This is the live dictionary rather than a copy, so callers can change adapter state
            // through it.
            return presetIDItemMap_;
        }

        public void SetPresetIndex(String presetId_, int index_)
        {
            try
            {
                // An unknown id throws KeyNotFoundException, which is swallowed, so nothing
                // changes.
                presetIDItemMap_[presetId_].presetIndex_ = index_;
            }
            catch(Exception e)
            {
            
            }
        }

        /// <summary>
        /// Returns the first selected key in dictionary enumeration order, or an empty string if no
        /// item is selected.
        /// </summary>
        public string GetCurrentSelectedPreset()
        {
            string currentSelectedId = string.Empty;
            var enumerator = presetIDItemMap_.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current.Value;
                if (item.isSelected_)
                {
                    currentSelectedId = enumerator.Current.Key;
                    break;
                }               
            }
            return currentSelectedId;
        }

        /// <summary>
        /// Like GetCurrentSelectedPreset but tests isDefault_. The first match wins, and an empty
        /// string means no preset is default.
        /// </summary>
        public string GetDefaultSelectedPreset()
        {
            string defaultSelectedPreset = string.Empty;
            var enumerator = presetIDItemMap_.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current.Value;
                if (item.isDefault_)
                {
                    defaultSelectedPreset = enumerator.Current.Key;
                    break;
                }
            }

            return defaultSelectedPreset;
        }

        /// <summary>
        /// Returns null for an unknown id. A null id also returns null, because the lookup's
        /// exception is swallowed.
        /// </summary>
        public PresetItem GetPresetItem(String presetId_)
        {
            PresetItem item = null;
            try
            {
                item = presetIDItemMap_[presetId_];
            }
            catch (Exception e)
            {

            }
            return item;
        }

        /// <summary>
        /// Counts every non-factory item. For example, two factory presets and three user presets
        /// give 3.
        /// </summary>
        public int GetCustomPresetCount()
        {
            var count = 0;

            var enumerator = presetIDItemMap_.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!(enumerator.Current.Value.isFactory_))
                {
                    count++;
                }
            }
            return count;
        }

        public bool isPresetExists(String presetId)
        {
            // A null or empty id reports true, so callers treat it as already taken. Other ids use
            // the exact, case-sensitive key check.
            if (presetId == null || presetId.Length < 1)
            {
                return true;
            }

            return presetIDItemMap_.ContainsKey(presetId);
        }

    }
}
