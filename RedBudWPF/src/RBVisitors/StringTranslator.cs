/*
 * Visitor that writes display text into a parsed data tree from the ResourceManager. It sets tab
 * names, titles and hotkeys on the device, supply and job roots, localized names and descriptions
 * on ink, button and job nodes, and icon descriptions on alerts and warnings. ProcessDlgInfoNode
 * loads the string table for the dialog's language, and the other handlers read their strings from
 * it. Hyperlink alerts and warnings draw dynamic hotkeys from a counter that
 * ProcessAlertWarnRootNode resets. Handlers that do work return NO_STATUS when the resource
 * manager is null or the element is of another type; pass-through handlers always return SUCCESS
 * so that a composite node goes on to visit its children.
 */
using System;
using RedBudWPF.Utility;
using RedBudWPF.RBDataStore;

namespace RedBudWPF.RBVisitors
{
    class StringTranslator : IRBVisitor
    {
        public StringTranslator(ResourceManager resManager, IRBDataElement dataStore)
        {
            m_RBResManager = resManager;
            m_iAlertWrnHotkeyIndex = 0;
            m_dataStore = dataStore;

        }
        private ResourceManager m_RBResManager;
        /// <summary>
        /// Index of the next dynamic hotkey to hand out. It is reset to zero for each device status
        /// root and advanced by GetHotkeyEnableText each time it assigns a hotkey.
        /// </summary>
        private int m_iAlertWrnHotkeyIndex;

        /// <summary>
        /// Whole data tree. Alert, warning and ink handlers read the window settings node from it
        /// to learn whether the layout is right-to-left.
        /// </summary>
        private IRBDataElement m_dataStore;

        #region IRBVisitor Members

        public int ProcessDlgInfoNode(RedBudWPF.RBDataStore.IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                WindowSettingsNode dlgSettingsNode = element as WindowSettingsNode;

                if (dlgSettingsNode != null)
                {
                    if (m_RBResManager.IsInitialized() == false  ||
                        dlgSettingsNode.GetLanguage() != m_RBResManager.GetISOLaguage())
                    {
                        // never load resource
                        // load only when curreng resource is not equal to dialog setting language
                        m_RBResManager.LoadString(dlgSettingsNode.GetLanguage());
                    }
                    // SUCCESS is returned whether or not a reload happened.
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public  int ProcessStatusRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSettingsRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members


        public int ProcessAlertWarnRootNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            // The counter is reset before the type check, so the hotkey sequence for the alerts
            // and warnings that follow restarts at the first dynamic hotkey on every visit of this
            // root.
            m_iAlertWrnHotkeyIndex = 0;
            if (m_RBResManager != null)
            {
                DeviceStatus devStatus = element as DeviceStatus;
                if (devStatus != null)
                {
                    // The tab name may carry a hotkey; one is enabled only when the resource
                    // string marks it.
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("idDeviceTab");
                    if (locStr != null)
                    {
                        devStatus.SetName(locStr.GetStringText()); 
                        if (locStr.IsHotKeyEnabled())
                        {
                            devStatus.EnableHotkey(locStr.GetHotKey());
                        }
                    }
                    LocalizedString titleStr = m_RBResManager.GetLocalizedStringObject("idDeviceTabTitle");
                    if (titleStr != null)
                    {
                        devStatus.SetDescription(titleStr.GetStringText());
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessAlertRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessAlertNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                bool bRTL = false;
                if (m_dataStore != null)
                {
                    // The right-to-left flag comes from the dialog settings node in the stored
                    // tree, not from the alert itself.
                    WindowSettingsNode dlgNode = (WindowSettingsNode)m_dataStore.GetElement(DataElementName.DialogSettingsTagName);
                    bRTL = dlgNode.IsRTL();
                }
                AlertNode alert = element as AlertNode;
                if (alert != null)
                {
                    // Only hyperlink alerts get rewritten text and a dynamic hotkey; every alert
                    // gets the icon description below.
                    if( alert.IsHyperLink())
                    {
                        string sText = alert.GetDescription();
                        // Placeholder only; the value is used only when GetHotkeyEnableText
                        // returns true, and that call overwrites it.
                        char cHotKey = '0';
                        if (bRTL == true)
                        {
                            int index = -1;
                            // U+200E is the Unicode left-to-right mark. Placed after a neutral
                            // character such as a bracket or period, it makes bidirectional layout
                            // order that character left-to-right in a right-to-left window.
                            string strRTLCharacter = "\u200E";
                            // IndexOf finds only the first ']', ')' and '}', and each search runs
                            // on the already updated string. For example, 'Check (ink) now.'
                            // becomes 'Check (ink)' + mark + ' now.' + mark.
                            index = sText.IndexOf("]");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            index = -1;
                            index = sText.IndexOf(")");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            index = -1;
                            index = sText.IndexOf("}");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            if (sText.EndsWith("."))
                            {
                                sText = sText + strRTLCharacter;
                            }
                        }
                        // While dynamic hotkeys remain, the text gains a '(_X)' marker and the
                        // hotkey is enabled; once they run out, the text is set without one.
                        if (GetHotkeyEnableText(ref sText, ref cHotKey))
                        {
                            alert.SetName(sText);
                            alert.EnableHotkey(cHotKey);
                        }
                        else
                        {
                            alert.SetName(sText);
                        }
                    }
                    // The icon description comes from the 'alert' resource and is left unchanged
                    // when that string is missing.
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("alert");
                    if( locStr != null)
                    {
                        alert.SetIconDesc(locStr.GetStringText());
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike the other handlers, this one returns NO_STATUS when the 'unknown' string is
        /// missing, so success depends on the resource lookup as well as on the element type.
        /// </summary>
        public int ProcessCommFailAlertNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            AlertNode commFailAlert = element as AlertNode;
            if (commFailAlert != null && m_RBResManager != null)
            {
                LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("unknown");
                if (locStr != null)
                {
                    commFailAlert.SetIconDesc(locStr.GetStringText());
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessWarnRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        /// <summary>
        /// Mirrors ProcessAlertNode for WarningNode and shares the same hotkey counter, so between
        /// resets alerts and warnings draw from one hotkey sequence. The icon description uses the
        /// 'warning' resource.
        /// </summary>
        public int ProcessWarnNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                bool bRTL = false;
                if (m_dataStore != null)
                {
                    WindowSettingsNode dlgNode = (WindowSettingsNode)m_dataStore.GetElement(DataElementName.DialogSettingsTagName);
                    bRTL = dlgNode.IsRTL();
                }

                WarningNode warn = element as WarningNode;
                if (warn != null)
                {
                    if (warn.IsHyperLink())
                    {
                        string sText = warn.GetDescription();
                        char cHotKey = '0';
                        if (bRTL == true)
                        {
                            int index = -1;
                            // Same left-to-right mark handling as for alerts: marks go after the
                            // first ']', ')' and '}' and after a trailing period.
                            string strRTLCharacter = "\u200E";
                            index = sText.IndexOf("]");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            index = -1;
                            index = sText.IndexOf(")");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            index = -1;
                            index = sText.IndexOf("}");
                            if (index != -1)
                            {
                                sText = sText.Insert(index + 1, strRTLCharacter);
                            }
                            if (sText.EndsWith("."))
                            {
                                sText = sText + strRTLCharacter;
                            }
                        }
                        if (GetHotkeyEnableText(ref sText, ref cHotKey))
                        {
                            warn.SetName(sText);
                            warn.EnableHotkey(cHotKey);
                        }
                        else
                        {
                            warn.SetName(sText);
                        }
                    }
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("warning");
                    if (locStr != null)
                    {
                        warn.SetIconDesc(locStr.GetStringText());
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyRootNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                // Same pattern as the device root: the tab name and optional hotkey come from
                // 'idSupplyTab' and the description from 'idSupplyTabTitle'.
                SupplyStatus supplyStatus = element as SupplyStatus;
                if (supplyStatus != null)
                {
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("idSupplyTab");
                    if (locStr != null)
                    {
                        supplyStatus.SetName(locStr.GetStringText());
                        if (locStr.IsHotKeyEnabled())
                        {
                            supplyStatus.EnableHotkey(locStr.GetHotKey());
                        }
                    }
                    LocalizedString titleStr = m_RBResManager.GetLocalizedStringObject("idSupplyTabTitle");
                    if (titleStr != null)
                    {
                        supplyStatus.SetDescription(titleStr.GetStringText());
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyInkRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyInkNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                InkNode inknode = element as InkNode;
                if(inknode!=null)
                {
                    string strID = inknode.GetID();
                    // The resource key is the lowercased node ID plus 'Ink'; for example, ID
                    // 'Cyan' looks up 'cyanInk'. If that lookup fails, the node keeps its existing
                    // name.
                    string strResourceID = strID.ToLowerInvariant()+ "Ink";
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject(strResourceID);
                    if( locStr != null)
                    {
                        inknode.SetName(locStr.GetStringText());
                    }
                    string sStatus = "";
                    // NODATA_INT marks an unknown level. The description then becomes the name
                    // plus the 'unknown' string, and stays empty if that string is missing.
                    if(inknode.GetInkStatus() == RedBudAPIConstants.NODATA_INT)
                    {
                        LocalizedString unknownStr = m_RBResManager.GetLocalizedStringObject("unknown");
                        if (unknownStr != null)
                        {
                            sStatus = inknode.GetName() + " " +unknownStr.GetStringText();
                        }
                    }
                    else
                    {
                        bool bRTL = false;
                        if (m_dataStore != null)
                        {
                            WindowSettingsNode dlgNode = (WindowSettingsNode)m_dataStore.GetElement(DataElementName.DialogSettingsTagName);
                            bRTL = dlgNode.IsRTL();
                        }
                        // In right-to-left layouts the percent sign goes first. For example, name
                        // 'Black' with level 40 gives '%Black 40' in RTL and 'Black 40%'
                        // otherwise.
                        if(bRTL)
                        {
                            sStatus = "%" + inknode.GetName() + " " + inknode.GetInkStatus();
                        }
                        else
                        {
                            sStatus = inknode.GetName() + " " + inknode.GetInkStatus() + "%";
                        }
                    }

                    inknode.SetDescription(sStatus);
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyButtonRootNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyButtonNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                ButtonNode button = element as ButtonNode;
                if (button != null)
                {
                    // The resource key is 'id' plus the button ID; for example, ID 'Order' looks
                    // up 'idOrder'.
                    string sID = "id" + button.GetID();
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject(sID);
                    if (locStr != null)
                    {
                        button.SetName(locStr.GetStringText());
                        if (locStr.IsHotKeyEnabled())
                        {
                            button.EnableHotkey(locStr.GetHotKey());
                        }
                    }
                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyAlertNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessSupplyWarnNode(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessJobRootNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                JobStatus jobStatus = element as JobStatus;
                if (jobStatus != null)
                {
                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject("idJobTab");
                    if (locStr != null)
                    {
                        jobStatus.SetName(locStr.GetStringText());
                        if (locStr.IsHotKeyEnabled())
                        {
                            jobStatus.EnableHotkey(locStr.GetHotKey());
                        }
                    }
                    LocalizedString titleStr = m_RBResManager.GetLocalizedStringObject("idJobTabTitle");
                    if (titleStr != null)
                    {
                        jobStatus.SetDescription(titleStr.GetStringText());
                    }
                    // The job table description comes from its own resource, 'summaryJobTable',
                    // separate from the tab title.
                    LocalizedString jobTableStr = m_RBResManager.GetLocalizedStringObject("summaryJobTable");
                    if (jobTableStr != null)
                    {
                        jobStatus.SetJobTableDescription(jobTableStr.GetStringText());
                    }

                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion

        #region IRBVisitor Members

        public int ProcessJobNode(IRBDataElement element)
        {
            int ret = RedBudAPIConstants.NO_STATUS;
            if (m_RBResManager != null)
            {
                JobNode jobnode = element as JobNode;
                if (jobnode != null)
                {
                    // The raw status is lowercased to form the resource key, so 'Printing' looks
                    // up 'printing'. With no match, the localized status keeps its earlier value,
                    // which the JobNode constructor sets to the raw status.
                    string strJobStatus = jobnode.GetJobStatus();
                    strJobStatus = strJobStatus.ToLowerInvariant(); 

                    LocalizedString locStr = m_RBResManager.GetLocalizedStringObject(strJobStatus);
                    if (locStr != null)
                    {
                        jobnode.SetLocalizedJobStatus(locStr.GetStringText());
                    }

                    LocalizedString documentStr = m_RBResManager.GetLocalizedStringObject("document");
                    if (documentStr != null)
                    {
                        jobnode.SetIconDesc(documentStr.GetStringText());
                    }

                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;

        }


        public int ProcessDrawing(IRBDataElement element)
        {
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion

        #region protected function

        /// <summary>
        /// Takes the dynamic hotkey at the current index from the resource manager. A '\0' result
        /// means none remain, and both ref arguments are left unchanged. Otherwise it wraps the
        /// text with '(_X)' at the start or the end, as the manager's hotkey position says, returns
        /// the key in cHotKey and advances the index. For example, with hotkey 'A' at the end,
        /// 'Order ink' becomes 'Order ink (_A)' and the index moves from 0 to 1.
        /// </summary>
        private Boolean GetHotkeyEnableText(ref string sText, ref Char cHotKey)
        {
            Boolean bItemsLeft = false;

            if (m_RBResManager != null)
            {
                Char cTempHotKey = m_RBResManager.GetDynamicHotkey(m_iAlertWrnHotkeyIndex);
                if (cTempHotKey != '\0')
                {
                    String sTempText = "";
                    if (m_RBResManager.GetDynamicHotkeyPosition() == HotKeyPos.kHotKeyAtBegining)
                    {
                        sTempText += "(_" + cTempHotKey + ") ";
                        sTempText += sText;
                        
                    }
                    else
                    {
                        sTempText += sText;
                        sTempText += " (_" + cTempHotKey + ")";
                    }
                    bItemsLeft = true;

                    sText = sTempText;
                    cHotKey = cTempHotKey;

                    m_iAlertWrnHotkeyIndex++;
                }
            }

            return bItemsLeft;

        }

        #endregion
    }
}
