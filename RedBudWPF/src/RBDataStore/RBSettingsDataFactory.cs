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
                        printerId = "",
                        warnSettings = "",
                        supplySettings = "",
                        jobCompleteSettings = "",
                        showMaximizedSettings = "",
                        bAutoCloseSettings = "";

                    XmlAttributeCollection
                        attribCollection = null;

                    XmlNode
                        settingsNodes = dataNode.SelectSingleNode("descendant::Settings");

                    if (settingsNodes != null)
                    {
                        attribCollection = settingsNodes.Attributes;
                        if (attribCollection != null)
                        {
                            XmlNode
                                prntIdNode = attribCollection.GetNamedItem("printer");
                            if (prntIdNode != null)
                                printerId = prntIdNode.Value;
                        }

                        XmlNode
                            warnChkNode = settingsNodes.SelectSingleNode("descendant::Warning");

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
                            bAutoCloseSettings = CloseChkNode.InnerText;
                    }
                    settingsNode = new RBPrinterSettingsNode (printerId);
                    settingsNode.SetWarningSettings(warnSettings);
                    settingsNode.SetCompleteJobSettings(jobCompleteSettings);
                    settingsNode.SetSupplySettings(supplySettings);
                    settingsNode.SetAutoCloseSettings(bAutoCloseSettings);
                    settingsNode.SetShowMaximizedSettings(showMaximizedSettings);

                    XmlNode
                        deviceSettingsNode = dataNode.SelectSingleNode("descendant::DeviceSettings");

                    string
                       sPrefLanguage = "",
                       sLanguageId = "";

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
                                    if (langIdNode != null)
                                    {
                                        sPrefLanguage = langIdNode.InnerText;
                                        sLanguageId = cPrefLanguageNode.InnerText;
                                    }
                                }
                            }
                            settingsNode.SetPrefLanguage(sPrefLanguage, sLanguageId);

                            XmlNode
                                cLangListNode = cLanguageSettingsNode.SelectSingleNode("descendant::LanguageIds");
                            // Get Device Supported Language list
                            if (cLangListNode != null)
                            {
                                XmlNodeList
                                    cLangIdsNodeList = cLangListNode.ChildNodes;

                                if (cLangIdsNodeList != null)
                                {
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
                                                    sPrefLanguage = attrNode.InnerText;
                                                    sLanguageId = langIdNode.InnerText;
                                                    settingsNode.SetDevLangId(sPrefLanguage, sLanguageId);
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
