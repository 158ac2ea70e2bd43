/*
 * Parses a settings XML fragment into an RBPrinterSettingsNode. It reads the printer name, the
 * warning, completed-job, supply, auto-close and show-maximized values, then the preferred
 * language and the languages the device supports. Each value comes from the first matching
 * descendant element and stays an empty string when that element is missing. A null node gives
 * null. Any exception is swallowed, so the caller gets null if it happened before the node was
 * built and a partly filled node if it happened after.
 */
using System;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class RBSettingsDataFactory: IDataFactory 
    {

        public IRBDataElement Parse (XmlNode dataNode)
        {
            RBPrinterSettingsNode
                settingsNode = null;

            if (dataNode != null)
            {
                try
                {
                    string
                        printerName = "",
                        warnSettings = "",
                        supplySettings = "",
                        jobCompleteSettings = "",
                        showMaximizedSettings = "",
                        sAutoCloseSettings = "";

                    XmlAttributeCollection
                        attribCollection = null;

                    // The descendant axis finds the first Settings element at any depth below
                    // dataNode, not only a direct child.
                    XmlNode
                        settingsNodes = dataNode.SelectSingleNode("descendant::Settings");

                    // Without a Settings element the node is still built, with an empty printer
                    // name and empty check-box values.
                    if (settingsNodes != null)
                    {
                        attribCollection = settingsNodes.Attributes;
                        if (attribCollection != null)
                        {
                            XmlNode
                                printerNameAttr = attribCollection.GetNamedItem("printer");
                            if (printerNameAttr != null)
                                printerName = printerNameAttr.Value;
                        }

                        XmlNode
                            warnChkNode = settingsNodes.SelectSingleNode("descendant::Warning");

                        // Values stay as raw InnerText strings; nothing is converted here.
                        if (warnChkNode != null)
                            warnSettings = warnChkNode.InnerText;

                        XmlNode
                            jobChkNode = settingsNodes.SelectSingleNode("descendant::CompleteJob");

                        if (jobChkNode != null)
                            jobCompleteSettings = jobChkNode.InnerText;

                        XmlNode
                          suppChkNode = settingsNodes.SelectSingleNode("descendant::Supply");

                        if (suppChkNode != null)
                            supplySettings = suppChkNode.InnerText;

                        XmlNode
                          showMaxChkNode = settingsNodes.SelectSingleNode("descendant::ShowMaximized");

                        if (showMaxChkNode != null)
                            showMaximizedSettings = showMaxChkNode.InnerText;

                        XmlNode
                            CloseChkNode = settingsNodes.SelectSingleNode("descendant::AutoClose");

                        if (CloseChkNode != null)
                            sAutoCloseSettings = CloseChkNode.InnerText;
                    }
                    // The node is created only after all five strings are read, and their setters
                    // run before the language part, so an exception in the language part leaves
                    // them already set.
                    settingsNode = new RBPrinterSettingsNode (printerName);
                    settingsNode.SetWarningSettings(warnSettings);
                    settingsNode.SetCompleteJobSettings(jobCompleteSettings);
                    settingsNode.SetSupplySettings(supplySettings);
                    settingsNode.SetAutoCloseSettings(sAutoCloseSettings);
                    settingsNode.SetShowMaximizedSettings(showMaximizedSettings);

                    // Searched from dataNode, not from the Settings element, so DeviceSettings
                    // does not have to sit inside Settings.
                    XmlNode
                        deviceSettingsNode = dataNode.SelectSingleNode("descendant::DeviceSettings");

                    string
                       sLanguageId = "",
                       sLanguageName = "";

                    if (deviceSettingsNode != null)
                    {
                        // Get Language (Pref/Device) Setting
                        XmlNode
                            cLanguageSettingsNode = deviceSettingsNode.SelectSingleNode("descendant::LanguageSetting");

                        if (cLanguageSettingsNode != null)
                        {
                            XmlNode
                            cPrefLanguageNode = cLanguageSettingsNode.SelectSingleNode("descendant::PrefLanguage");
                       
                            if (cPrefLanguageNode != null)
                            {
                                attribCollection = cPrefLanguageNode.Attributes;
                                if (attribCollection != null)
                                {
                                    XmlNode
                                        langIdNode = attribCollection.GetNamedItem("id");
                                    // The name is read only when an id attribute exists, so a
                                    // PrefLanguage without an id also yields no name; for an
                                    // attribute, InnerText is its value.
                                    if (langIdNode != null)
                                    {
                                        sLanguageId = langIdNode.InnerText;
                                        sLanguageName = cPrefLanguageNode.InnerText;
                                    }
                                }
                            }
                            // Runs whenever LanguageSetting exists, even if PrefLanguage or its id
                            // is missing; in that case it receives two empty strings.
                            settingsNode.SetPrefLanguage(sLanguageId, sLanguageName);

                            XmlNode
                                cLangListNode = cLanguageSettingsNode.SelectSingleNode("descendant::LanguageIds");
                            // Get Device Supported Language list
                            if (cLangListNode != null)
                            {
                                XmlNodeList
                                    cLangIdsNodeList = cLangListNode.ChildNodes;

                                if (cLangIdsNodeList != null)
                                {
                                    // Every child of LanguageIds that has an id attribute is
                                    // added, whatever its element name is. Text and comment
                                    // children have no attribute collection and are skipped. For
                                    // example, two children with ids a and b produce two
                                    // SetDevLangId calls in document order.
                                    foreach (XmlNode langIdNode in cLangIdsNodeList)
                                    {
                                        if (langIdNode != null)
                                        {
                                            attribCollection = langIdNode.Attributes;
                                            if (attribCollection != null)
                                            {
                                                XmlNode
                                                    attrNode = attribCollection.GetNamedItem("id");
                                                if (attrNode != null)
                                                {
                                                    sLanguageId = attrNode.InnerText;
                                                    sLanguageName = langIdNode.InnerText;
                                                    settingsNode.SetDevLangId(sLanguageId, sLanguageName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }

            }

            return settingsNode;
        }
    }
}
