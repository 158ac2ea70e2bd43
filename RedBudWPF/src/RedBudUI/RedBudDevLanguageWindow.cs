/*
 * Dialog that lists the languages a device supports and reports the chosen one. ShowRBDialog fills
 * the texts and the list from the data store. The OK button sets a flag and closes the window.
 * OnClosing then builds an XML settings string from the selection, turns it into an action with
 * RBGenericUtil.GetActionString and passes it to the window handler. Finally it unregisters the
 * window and hides it. The OK flag decides whether the selected language or "-1" values are sent.
 */
using System;
using System.ComponentModel;
using RedBudWPF.RBVisitors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RedBudWPF.RBDataStore;
using RedBudWPF.Utility;
using System.Windows.Threading;
namespace RedBudWPF.RedBudUI
{
    public partial class RedBudDevLanguageWindow : RedbudWindow
    {
        /// <summary>
        /// Becomes true only through the OK button, and is read by GetUIElementProperty while the
        /// window closes.
        /// </summary>
        private bool m_okPressed = false;
        public RedBudDevLanguageWindow(RBWindowHandler rbWndHandler, string sPrintObjName)
        {
            // The handler must be stored before RegisterWindow, which does nothing when it is
            // null. The print object name is the registration key.
            m_rbWindowHandler = rbWndHandler;
            m_sPrintObjectName = sPrintObjName;
            m_okPressed = false;
            RegisterWindow(m_sPrintObjectName);
            InitializeComponent();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // The settings action is built and sent before the window is unregistered, so each
            // close, whether by OK or otherwise, reports a result.
            string sSelRet = this.GetUIElementProperty();
            this.SetAction(sSelRet);
            UnRegisterWindow(m_sPrintObjectName);
            this.Hide();
            // After hiding, IsClosed reports true, which lookups such as FindStatusWindowCmd use
            // to discard this window.
            m_closed = true;
        }
        public override void ShowRBDialog(bool bWndStateMaximized, bool bIsTesting = false)
        {
            // Test mode returns before any text, list or window state is touched.
            if (bIsTesting)
                return;
            if (m_rbWindowHandler != null)
            {
                m_sDialogTitle = m_rbWindowHandler.GetLocalizedString("dlgsuppLangSetting");
                // An empty localized title falls back to the print object name. This value is only
                // stored for GetDialogTitle, since the caption below is set to an empty string.
                if (m_sDialogTitle.Length <= 0)
                {
                    m_sDialogTitle = m_sPrintObjectName;
                }
            }
            SetUIElementProperty();
            this.WindowState = System.Windows.WindowState.Normal;
            this.Title = "";
            // Setting Topmost around Activate and Show brings the window to the front once without
            // keeping it above other windows.
            this.Topmost = true;
            this.Activate();
            this.Show();
            this.Topmost = false;
        }
        public override void ButtonEventHandler(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Button button = sender as Button;
                // The button's Tag is converted to an int and compared with SettingsButtonTag
                // values. Only the OK tag is handled.
                int vTag = Convert.ToInt32(button.Tag);
                switch (vTag)
                {
                    case (int)SettingsButtonTag.SettingsOK:
                        // Set before Close because Close runs OnClosing, which reads this flag to
                        // decide what to send.
                        m_okPressed = true;
                        this.Close();
                        break;
                    default:
                        return;
                }
            }
        }
        private string GetUIElementProperty()
        {
            string sRet = "";
            if (m_datastore != null)
            {
                RBDevSuppLangNode devSuppLangnode = (RBDevSuppLangNode)m_datastore.GetElement(DataElementName.DeviceSuppLangTagName);
                sRet = RBGenericUtil.WrapStringXML("", "Settings", "", "");
                string appSettings = RBGenericUtil.WrapStringXML("", "AppGlobalSettings", "", "");

                // These "-1" defaults are sent when the dialog closes without OK or when the store
                // has no language node.
                int index = -1;
                string id = "-1";
                string lang = "-1";
                if (m_okPressed && devSuppLangnode != null)
                {
                    // The list position matches the node's language order because
                    // SetListBoxItemProperty added the names in that order.
                    index = suppLanguageList.SelectedIndex;
                    // Update id and lang based on index
                    id = devSuppLangnode.GetDevLangIdAt(index);
                    lang = devSuppLangnode.GetDevLangNameAt(index);
                }
                // Nesting by successive WrapStringXML calls: PrefLanguage carrying an id
                // attribute, inside LanguageSetting, inside DeviceSettings. That block is placed
                // after the Settings part and before the AppGlobalSettings part, all inside
                // AllSettings. The dialog parameter is then appended, and the result goes inside
                // INFO and then Action.
                lang = RBGenericUtil.WrapStringXML(lang, "PrefLanguage", "id", id);
                lang = RBGenericUtil.WrapStringXML(lang, "LanguageSetting", "", "");
                lang = RBGenericUtil.WrapStringXML(lang, "DeviceSettings", "", "");
                sRet = sRet + lang;
                sRet = sRet + appSettings;
                sRet = RBGenericUtil.WrapStringXML(sRet, "AllSettings", "", "");
                sRet += RBGenericUtilConst.LangSettingsDlgParam;
                sRet = RBGenericUtil.WrapStringXML(sRet, "INFO", "", "");
                sRet = RBGenericUtil.WrapStringXML(sRet, "Action", "", "");
                
            }
            return sRet;
        }
        private void SetAction(string settingStr)
        {
            // The data store's node type is passed as an int, together with this window, to form
            // the action string.
            string sActionStr = RBGenericUtil.GetActionString(settingStr, (int)m_datastore.GetNodeType(), this);
            this.TakeAction(sActionStr);
        }
        /// <summary>
        /// Looks up a BitmapImage resource by the given key and adds it to the list as an image
        /// item. Returns false when no such resource exists or it is not a BitmapImage.
        /// </summary>
        private bool CreatetListBoxItemvalue(string hexValue)
        {
            BitmapImage bmapLanguageImg = this.TryFindResource(hexValue) as BitmapImage;
            if (bmapLanguageImg != null)
            {
                Image itemImage = new Image();
                itemImage.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                itemImage.Source = bmapLanguageImg;
                SetListBoxItemvalue<Image>(suppLanguageList, ref itemImage);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each value is wrapped in its own new ListBoxItem. The ref parameter is only read.
        /// </summary>
        void SetListBoxItemvalue<T>(ListBox elem, ref T val)
        {
            ListBoxItem Item = new ListBoxItem();
            Item.Content = val;
            elem.Items.Add(Item);
        }

        private void SetListBoxItemProperty()
        {
            if (m_datastore != null)
            {
                RBDevSuppLangNode devSuppLangnode = (RBDevSuppLangNode)m_datastore.GetElement(DataElementName.DeviceSuppLangTagName);
                if (devSuppLangnode != null)
                {
                    int iItems = devSuppLangnode.getNoOfDevLang();
                    for (int i = 0; i < iItems; i++)
                    {
                        string sVal = devSuppLangnode.GetDevLangNameAt(i);
                        SetListBoxItemvalue<string>(suppLanguageList, ref sVal);
                    }
                    // The first language is preselected and focused, so pressing OK without
                    // choosing sends entry 0. This only happens when a language node exists.
                    suppLanguageList.SelectedIndex = 0; 
                    suppLanguageList.Focus();
                }
            }
        }
        private void SetUIElementProperty()
        {
            SetTextProperty();
            SetListBoxItemProperty();
        }
        private void SetTextBlockText(AccessText textBlockItem, string sTextId, string sToolTipId)
        {
            string sText = m_rbWindowHandler.GetLocalizedString(sTextId);
            string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
            // The tooltip is assigned only when its localized text is non-empty, so a missing
            // tooltip string leaves the control without one. The same rule applies in the group
            // box and button helpers.
            if (sToolTip.Length > 0)
            {
                textBlockItem.ToolTip = sToolTip;
            }
            textBlockItem.Text = sText;
        }
        private void SetTextProperty()
        {
            suppLanguage.Text = m_rbWindowHandler.GetLocalizedString("suppLangSettingTT");
            // Gives the OK button its localized label and tooltip.
            SetButtonControlText(okButton, "ok", "okBttnTT");
        }
        private void SetGroupBoxText(GroupBox grpControl, string sTextId, string sToolTipId)
        {
            if (m_rbWindowHandler != null)
            {
                string sText = m_rbWindowHandler.GetLocalizedString(sTextId);
                string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
                grpControl.Header = sText;
                if (sToolTip.Length > 0)
                {
                    grpControl.ToolTip = sToolTip;
                }
            }
        }
        private void SetButtonControlText(System.Windows.Controls.Primitives.ButtonBase buttonControl, string sTextId, string sToolTipId, int iTextOffset = 0)
        {
            if (m_rbWindowHandler != null)
            {
                string sText = m_rbWindowHandler.GetLocalizedString(sTextId);
                string sToolTip = m_rbWindowHandler.GetLocalizedString(sToolTipId);
                buttonControl.Content = sText;
                if (sToolTip.Length > 0)
                {
                    buttonControl.ToolTip = sToolTip;
                }
            }
        }
    }
}
