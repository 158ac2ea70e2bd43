/*
 * Runs a WPF settings dialog for one print object. When shown, it fills its controls from the
 * settings node of m_datastore: localized texts, check-box and radio-button states, and the
 * notification language list. On OK or Apply it reads the controls back into a nested XML string
 * and passes it through SetAction to TakeAction. The constructor registers the window under the
 * print object name, and OnClosing unregisters the same name. Each step that loads or reads values
 * skips its work when m_datastore is null, so nothing is filled or sent without a data store.
 */
namespace RedBudWPF.RedBudUI {
 using System;
 using System.Windows;
 using System.Windows.Controls;
 using System.Windows.Controls.Primitives;
 using RedBudWPF.UIWriter;
 using RedBudWPF.RBVisitors;
 using System.Collections.Generic;
 using RedBudWPF.Utility;
 using RedBudWPF.RBDataStore;
 using System.Windows.Media.Imaging;
 using Microsoft.Win32;
 using System.Windows.Automation;

    /// <summary>
    /// Interaction logic for RedBudSettingsWindow.xaml
    /// </summary>
    public partial class RedBudSettingsWindow : RedbudWindow
    {
        /// <summary>
        /// Receives the decimal form of each hex resource key that CreateComBoxItemValue finds as
        /// an image, in the order the keys are found.
        /// </summary>
        List<string> m_suppLangIdList = new List<string>();

        public RedBudSettingsWindow(RBWindowHandler rbWndHandler, string sPrintObjName)
        {
            // The handler and name are stored before RegisterWindow runs, and the name must stay
            // unchanged because OnClosing unregisters under it.
            m_rbWindowHandler = rbWndHandler;
            m_sPrintObjectName = sPrintObjName;
            RegisterWindow(m_sPrintObjectName);
            this.InitializeComponent();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Unregisters under the constructor's name, then hides the window and sets m_closed.
            UnRegisterWindow(m_sPrintObjectName);
            this.Hide();
            m_closed = true;
        }

        public override void ShowRBDialog(bool bWndStateMaximized, bool bIsTesting = false)
        {
            // With bIsTesting set, the method returns before any UI work, so controls stay
            // unfilled and the window is not shown.
            if (bIsTesting == true)
            {
                return;
            }

            // Set Dialog Title
            if (m_rbWindowHandler != null)
            {
                m_sDialogTitle = m_rbWindowHandler.GetLocalizedString("idStatusCenterSettings");
                // An empty localized template makes the bare name the title; otherwise every "%s"
                // is replaced, so a template "%s Settings" with name "P1" gives "P1 Settings".
                // With no handler, the previous title is kept.
                if (m_sDialogTitle.Length > 0)
                {
                    m_sDialogTitle = m_sDialogTitle.Replace("%s", m_sPrintObjectName);
                }
                else
                {
                    m_sDialogTitle = m_sPrintObjectName;
                }
            }
            
            SetUIElementProperty();
            this.WindowState = System.Windows.WindowState.Normal;
            this.Title = m_sDialogTitle;
            // Setting Topmost and then clearing it brings the window to the front once without
            // keeping it above other windows.
            this.Topmost = true;
            this.Activate();
            this.Show();
            this.Topmost = false;
        }

        // EventHandlers
        public override void ButtonEventHandler(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Button button = sender as Button;
                // The Tag is converted to an int and matched against SettingsButtonTag values; a
                // tag that matches no case does nothing.
                int iBtnType = Convert.ToInt32(button.Tag);
                string settingsStr;

                switch (iBtnType)
                {
                    case (int)SettingsButtonTag.SettingAbout:
                        settingsStr = RBGenericUtilConst.AboutDlgParam;
                        SetAction(settingsStr);
                        break;

                    // OK sends the same string as Apply and then closes, which runs OnClosing.
                    case (int)SettingsButtonTag.SettingsOK:
                        // This is the OK Button
                        settingsStr = GetUIElementProperty();
                        SetAction(settingsStr);
                        this.Close();
                        break;

                    case (int)SettingsButtonTag.SettingsApply:
                        settingsStr = GetUIElementProperty();
                        SetAction(settingsStr);
                        break;

                    case (int)SettingsButtonTag.SettingsCancel:
                        this.Close();
                        break;
                }
            }
        }

        private void SetAction(string settingStr)
        {
            // The action string is built from the setting string, the data store's node type and
            // this window, and is then handed to TakeAction.
            string actionStr = RBGenericUtil.GetActionString(settingStr, (int)m_datastore.GetNodeType(), this);
            TakeAction(actionStr);
        }

        // PRIVATE
        private string SetSettingValue(bool check, string setting)
        {
            string valueStr;
            // An unchecked control always yields "0"; a checked one passes the setting through, so
            // (false, "30") gives "0" and (true, "-1") gives "-1".
            if (check == false)
            {
                valueStr = System.Convert.ToString(0);
            }
            else
            {
                valueStr = setting;
            }
            return valueStr;
        }

        /// <summary>
        /// Builds Action &gt; INFO &gt; (AllSettings + SettingsDlgParam). AllSettings holds
        /// Settings, then DeviceSettings, then an empty AppGlobalSettings, in that order. Returns
        /// an empty string when there is no data store.
        /// </summary>
        private string GetUIElementProperty()
        {
            string retVal = "";

            if (m_datastore != null)
            {
                RBPrinterSettingsNode settingsDS = (RBPrinterSettingsNode)m_datastore.GetElement(DataElementName.RBSettingsTagName);
                settingsDS.GetAutoCloseSettings();

                string valueStr;
                bool isChecked;
                // The auto-close value drives several tags. It is "10" when auto close is on and
                // the ten-second item is selected, "30" when auto close is on with any other
                // selection, and "-1" for manual close.
                string settingValue = "0";
                if (autoCloseRadio.IsChecked == true)
                {
                    if (aftertensecs.IsSelected)
                    {
                        settingValue = "10";
                    }
                    else
                    {
                        settingValue = "30";
                    }
                }
                else
                {
                    settingValue = "-1";
                }

                //Alert
                valueStr = SetSettingValue(true, settingValue);
                // Alert always carries the auto-close value. Warning, Supply and CompleteJob carry
                // it only when their box is checked, and "0" otherwise. For example, auto close
                // with ten seconds, Warning checked and Supply unchecked gives Alert 10, Warning
                // 10 and Supply 0.
                retVal = RBGenericUtil.WrapStringXML(valueStr, "Alert", "", "");

                settingsDS.GetWarningSettings();

                //Warning
                isChecked = warningCheckBox.IsChecked.Value;
                valueStr = SetSettingValue(isChecked, settingValue);
                retVal += RBGenericUtil.WrapStringXML(valueStr, "Warning", "", "");

                settingsDS.GetSupplySettings();
                //Supply
                isChecked = supplyCheckBox.IsChecked.Value;
                valueStr = SetSettingValue(isChecked, settingValue);
                retVal += RBGenericUtil.WrapStringXML(valueStr, "Supply", "", "");

                //StartJob
                valueStr = SetSettingValue(false, settingValue);
                // StartJob is always written as "0", whatever the controls show.
                retVal += RBGenericUtil.WrapStringXML(valueStr, "StartJob", "", "");

                settingsDS.GetCompleteJobSettings();
                //JobComplete
                isChecked = jobCompleteCheckBox.IsChecked.Value;
                valueStr = SetSettingValue(isChecked, settingValue);
                retVal += RBGenericUtil.WrapStringXML(valueStr, "CompleteJob", "", "");

                //dialog window open state min/max
                valueStr = dlgMaxRadio.IsChecked.Value ? "1" : "0";
                // ShowMaximized is "1" when the maximized radio is checked, else "0".
                retVal += RBGenericUtil.WrapStringXML(valueStr, "ShowMaximized", "", "");

                //AutoClose
                retVal += RBGenericUtil.WrapStringXML(settingValue, "AutoClose", "", "");

                //Settings Tag
                retVal = RBGenericUtil.WrapStringXML(retVal, "Settings", "", "");

                //App Global Settings Tag
                string appSettingsStr = RBGenericUtil.WrapStringXML("", "AppGlobalSettings", "", "");

                int currLangIdx = notfLanguageCombo.SelectedIndex;

                string langId = "";
                string langName = "";

                // With a device language list, the combo's selected index picks both the id and
                // the name from that list. With no list, the preferred language is sent, which
                // matches the single item SetComboBoxItemProperty adds in that case.
                if (settingsDS.getNoOfDevLang() > 0)
                {
                    langId = settingsDS.GetDevLangIdAt(currLangIdx);
                    langName = settingsDS.GetDevLangNameAt(currLangIdx);
                }
                else
                {
                    langId = settingsDS.GetPrefLangId();
                    langName = settingsDS.GetPrefLangName();
                }

                // The language name is wrapped as PrefLanguage with an "id" attribute pair, then
                // inside LanguageSetting and then DeviceSettings.
                langName = RBGenericUtil.WrapStringXML(langName, "PrefLanguage", "id", langId);
                langName = RBGenericUtil.WrapStringXML(langName, "LanguageSetting", "", "");

                //Device Settings Tag
                langName = RBGenericUtil.WrapStringXML(langName, "DeviceSettings", "", "");
                retVal += langName;

                // Both App Global Settings and Settings to be placed in All Settings Tag
                retVal += appSettingsStr;

                //All Settings Tag
                retVal = RBGenericUtil.WrapStringXML(retVal, "AllSettings", "", "");

                // The settings dialog parameter is appended after the AllSettings element, so both
                // end up inside INFO.
                retVal += RBGenericUtilConst.SettingsDlgParam;
                retVal = RBGenericUtil.WrapStringXML(retVal, "INFO", "", "");
                retVal = RBGenericUtil.WrapStringXML(retVal, "Action", "", "");
            }

            return retVal;
        }


        private void SetUIElementProperty()
        {
            // Texts are set first, then check states, then the language combo, which is rebuilt on
            // every show.
            SetTextProperty();
            SetCheckedProperty();
            SetComboBoxItemProperty();
        }

        private void SetRadioButtonValue(RadioButton elem, bool setting)
        {
            elem.IsChecked = setting;
        }

        private void SetCheckBoxValue(CheckBox elem, int setting)
        {
            // Any nonzero value checks the box, so 2 or -1 count as on, just as 1 does.
            int value = ((setting == 0) ? 0 : 1);
            elem.IsChecked = (value == 1);
        }

        private void SetCheckedProperty()
        {
            if (m_datastore != null)
            {
                RBPrinterSettingsNode settingsDS = (RBPrinterSettingsNode)m_datastore.GetElement(DataElementName.RBSettingsTagName);
                if (settingsDS != null)
                {
                    int iSetting;
                    iSetting = settingsDS.GetWarningSettings();
                    SetCheckBoxValue(warningCheckBox, iSetting);

                    iSetting = settingsDS.GetSupplySettings();
                    SetCheckBoxValue(supplyCheckBox, iSetting);

                    iSetting = settingsDS.GetCompleteJobSettings();
                    SetCheckBoxValue(jobCompleteCheckBox, iSetting);

                    iSetting = settingsDS.GetShowMaximizedSettings();
                    // A ShowMaximized value of 0 selects the minimized radio, and any other value
                    // selects the maximized one.
                    SetRadioButtonValue(dlgMinRadio, (iSetting==0)?true:false);
                    SetRadioButtonValue(dlgMaxRadio, iSetting != 0);

                    iSetting = settingsDS.GetAutoCloseSettings();
                    // A value of -1 selects manual close and any positive value selects auto
                    // close. Other values, such as 0 or -5, check neither radio.
                    SetRadioButtonValue(manCloseRadio, (iSetting == -1) ? true : false);
                    SetRadioButtonValue(autoCloseRadio, iSetting > 0);
                    if (iSetting > 0)
                    {
                        // Only 10 and 30 select an item; any other positive value deselects both.
                        // A later OK then reports "30", because the ten-second item is not
                        // selected.
                        afterthirtysecs.IsSelected = (iSetting == 30 ? true : false);
                        aftertensecs.IsSelected = (iSetting == 10 ? true : false);
                    }
                }
            }
        }

        private void SetTextProperty()
        {            
            //Set Notification Settings Group
            SetGroupBoxText(NtfnSettingsGroupBox, "alertSettings", "notfnSettingTT");
            SetButtonControlText(warningCheckBox, "probPreventsPrint", "preventsPrintCBTT", 20);
            SetButtonControlText(supplyCheckBox, "suppliesLow", "supplyLowCBTT", 20);
            SetButtonControlText(jobCompleteCheckBox, "jobComplete", "jobCompCBTT", 20);

            //Set Dialog Display Settings Group
            SetGroupBoxText(DlgSettingsGroupBox, "dialogDisplaySetting", "defaultWindowSettingTT");
            SetButtonControlText(dlgMinRadio, "minimized", "minimizeRBTT", 20);
            SetButtonControlText(dlgMaxRadio, "maximized", "maximizeRBTT", 20);

            //Set Display Settings Group
            SetGroupBoxText(DisplaySettingsGroupBox, "dialogDisplaySetting", "dlgDisplaySettingTT");
            SetButtonControlText(autoCloseRadio, "auto", "autoCloseTT", 20);
            SetButtonControlText(manCloseRadio, "manual", "manCloseTT", 20);
            // The combo item texts are only set when a window handler exists.
            if (m_rbWindowHandler != null)
            {
                SetComboItemText(aftertensecs, "aftertensecs");
                SetComboItemText(afterthirtysecs, "afterthirtysecs");
            }

            //Set Application Wide Settings Group
            SetGroupBoxText(OtherSettingsGroupBox, "otherOptonsSetting", "");
            
            SetTextBlockText(notfDisplayLang, "notfDisplayLang", "notfDisplayLangTT");

            //Set Buttons
            SetButtonControlText(abtButton, "idAboutBtn", "abtBttnTT", 0);
            SetButtonControlText(okButton, "ok", "okBttnTT", 0);
            SetButtonControlText(applyButton, "apply", "applyBttnTT", 0);
            SetButtonControlText(cancelButton, "cancel", "cancelBttnTT", 0);
        }

        /// <summary>
        /// Wraps the value in a new ComboBoxItem and appends it at the end of the combo; the ref
        /// argument is not changed.
        /// </summary>
        private void SetComboBoxItemvalue<T>(ComboBox elem, ref T val)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = val;

            elem.Items.Add(item);
        }

        private bool CreateComBoxItemValue(string hexValue)
        {
            // Returns false and adds nothing when the resource is missing or is not a BitmapImage.
            BitmapImage imgSrc = TryFindResource(hexValue) as BitmapImage;
            if (imgSrc != null)
            {
                Image thisImage = new Image();
                // The image is forced to left-to-right so it is not mirrored when the window uses
                // right-to-left layout.
                thisImage.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                thisImage.Source = imgSrc;

                SetComboBoxItemvalue<Image>(notfLanguageCombo, ref thisImage);

                // The resource key is read as hex and stored in decimal, so a key "1A" is recorded
                // as "26".
                int resultCode = Int32.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
                string resultStr = resultCode.ToString();

                m_suppLangIdList.Add(resultStr);
                return true;
            }

            return false;
        }

        private void SetComboBoxItemProperty()
        {
            if (m_datastore != null)
            {
                // Rebuilds the language combo with one text item per device language, in list
                // order, and selects the first one whose id equals the preferred id.
                RBPrinterSettingsNode settingsDS = (RBPrinterSettingsNode)m_datastore.GetElement(DataElementName.RBSettingsTagName);
                if (settingsDS != null)
                {
                    string prefLangName = settingsDS.GetPrefLangName();

                    string pfLangId = settingsDS.GetPrefLangId();
                    int numOfLang = settingsDS.getNoOfDevLang();

                    string devLangIdStr = "";
                    string devLangName = "";
                    bool bPrefLangSelected = false;
                    //remove all items from combo
                    if (notfLanguageCombo.HasItems)
                        notfLanguageCombo.Items.Clear();

                    for (int i = 0; i < numOfLang; ++i)
                    {
                        devLangIdStr = settingsDS.GetDevLangIdAt(i);
                        devLangName = settingsDS.GetDevLangNameAt(i);

                        SetComboBoxItemvalue<string>(notfLanguageCombo, ref devLangName);

                        // Only the first matching id is selected; later duplicates of the same id
                        // are still added but are not selected.
                        if (bPrefLangSelected == false)
                        {
                            if (pfLangId == devLangIdStr)
                            {
                                notfLanguageCombo.SelectedIndex = i;
                                bPrefLangSelected = true;//set above lang as combo selection index, we won't add language item of name prefLangName
                            }
                        }
                    }//end iteration of notification language

                    // When nothing matched and the combo is empty, only the preferred name is
                    // added and selected. Since an empty combo means there are no device
                    // languages, numOfLang is then 0, which is that item's index. Otherwise the
                    // first device language is selected.
                    if (bPrefLangSelected == false)  //language selection index not yet set , need to add this  language item
                    {
                        if (notfLanguageCombo.HasItems == false)
                        {
                            SetComboBoxItemvalue<string>(notfLanguageCombo, ref prefLangName);
                            notfLanguageCombo.SelectedIndex = numOfLang;//preference name of language retrieved from xml corresponds to last index in combo
                            bPrefLangSelected = true;
                        }else
                            notfLanguageCombo.SelectedIndex = 0;
                    }
                }//Set notif language        
            }
        }

        private void SetTextBlockText(AccessText textBlockItem, string sTextId, string sToolTipId)
        {
            string sTextItem = m_rbWindowHandler.GetLocalizedString(sTextId);
            string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
            // An empty tooltip string leaves any tooltip already set in place; the same rule holds
            // in SetGroupBoxText and SetButtonControlText.
            if (sToolTip.Length > 0)
            {
                textBlockItem.ToolTip = sToolTip;
            }
            textBlockItem.Text = sTextItem;

        }

        private void SetComboItemText(ComboBoxItem cmbBoxItem, string sTextId)
        {
            string sTextItem = m_rbWindowHandler.GetLocalizedString(sTextId);
            cmbBoxItem.Content = sTextItem;
        }

        private void SetGroupBoxText(GroupBox grpControl, string sTextId, string sToolTipId)
        {
            if (m_rbWindowHandler != null)
            {
                string sTextItem = m_rbWindowHandler.GetLocalizedString(sTextId);
                string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
                grpControl.Header = sTextItem;
                if (sToolTip.Length > 0)
                {
                    grpControl.ToolTip = sToolTip;
                }
            }
        }

        private void SetButtonControlText(ButtonBase buttonControl, string sTextId, string sToolTipId, int iTextOffset = 0)
        {
            if (m_rbWindowHandler != null)
            {
                // Besides content and tooltip, this also sets the automation name, help text and
                // accelerator key; nothing is set when there is no handler.
                string sTextItem = m_rbWindowHandler.GetLocalizedString(sTextId);
                string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
                buttonControl.Content = sTextItem;
                if (sToolTip.Length > 0)
                {
                    buttonControl.ToolTip = sToolTip;
                }
                SetAutomationProperties(buttonControl, sTextItem, sToolTip);
            }
        }

        private void SetAutomationProperties(UIElement control, string sText, string sHelpText)
        {
            //Remove Mnemonics from the text to form name for control
            AccessText plainText = new AccessText();
            // AccessText parses the underscore mnemonic, so "_Apply" has the access key 'A'. Only
            // that key is taken from it; the automation name is set from sText as given.
            plainText.Text = sText;
            string sAccessKey = plainText.AccessKey + "";

            AutomationProperties.SetName(control, sText);
            AutomationProperties.SetHelpText(control, sHelpText);
            AutomationProperties.SetAcceleratorKey(control, sAccessKey);
        }

    }
}
