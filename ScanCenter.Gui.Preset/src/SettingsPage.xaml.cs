/*
 * Drives a scan-settings screen for one preset: it loads the preset's settings from a host
 * container and a framework reached through string commands on an IController, starts scans or
 * hands off to a review screen, and saves the current settings as a preset. The container first
 * calls Initialize and then OnBackToScreen, which parses the preset XML it is given and requests
 * the device configuration. The framework answers asynchronously through OnFrameworkCallback,
 * which fills the controls and then applies the stored preset fields. Popups report back through
 * container_PopupClosed, which removes itself on each call, so each popup whose result is needed
 * subscribes first. The preset fields below are shared by every path that builds XML for the
 * dialogs and the review screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Calterel.Gui.Controller;
using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controls;
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace Calterel.Gui
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage : UserControl, IScreenActivity
    {
        /// <summary>
        /// Serves as ScreenName, as the element name that wraps property data in the save-preset
        /// payload, and as the screen name given to the data manager.
        /// </summary>
        public const String screenName_ = "MainPage";
        private const int presetPanelHeight_ = 269;
        private IController guiController_;
        private SytatiaScanDataManager dataManager_;
        private IActivityContainer container_;
        /// <summary>
        /// Read by button_scan_Click, which opens the save-location popup first when this is true
        /// and preview is off; FromFWXml sets it from showFileSave, and an EMAIL preset forces it
        /// to false.
        /// </summary>
        private Boolean isFileSaveLaunchPostScan_ = true;
        /// <summary>
        /// Only read by GetNextScreenPropertyData, which sends it as &lt;presetchanged&gt; to the
        /// review screen.
        /// </summary>
        private bool isPresetSettingsChanged;
        private String presetName_ = "";
        private String presetType_="";
        private String presetId_ = "";
        /// <summary>
        /// These icon fields are filled from the mainIcon, reviewIcon and shortcutPrevIcon
        /// attributes of CurrentPreset; a missing attribute keeps the previous value.
        /// </summary>
        private String presetIcon_ = "";
        private String presetPrevIcon_ = "";
        private String presetSaveIcon_ = "";
        /// <summary>
        /// True unless the isFactory attribute reads "False" (any case); when 10 or more custom
        /// presets exist, saving from a factory preset is refused.
        /// </summary>
        private Boolean isPresetIsFactoryDefault_ = true;
        /// <summary>
        /// Set by OnBackToScreen when it is given preset XML, and checked when the GetConfiguration
        /// Success callback arrives, so preset details are applied only after the controls are
        /// populated.
        /// </summary>
        private bool isPresetDataUpdateRequired_ = false;
        private Boolean bPaperSizeUserSelection=false;
       
        /// <summary>
        /// Initializes a new instance of the SettingsPage class.
        /// </summary>
        public SettingsPage(IController controller)
        {
            using (new Log())
            {
                // The named controls used by every handler below exist only after this call.
                InitializeComponent();

                guiController_ = controller;
                // The controller is given, with four command names, to the shared localization
                // adapter and to the property manager singleton, so both can reach the framework
                // before any screen callback runs.
                LocalizeAdapter.Instance.Initialize(guiController_, "getGuiString", "getAppLangCode", "isRtlLayout", "isMetricSystem");
                SytatiaPropertyManager.Instance.SetGuiController(guiController_);
            }
        }

        /// <summary>
        /// New and Save both open the same save-preset dialog; LaunchPresetSettingsDlg decides
        /// between adding and overwriting from the custom preset count and the current preset.
        /// </summary>
        private void btnNew_BtnClickHandler(object sender, EventArgs e)
        {
            LaunchPresetSettingsDlg(true);
        }

        private void btnSave_BtnClickHandler(object sender, EventArgs e)
        {
            LaunchPresetSettingsDlg(false);
        }

        /// <summary>
        /// Builds the save-preset dialog input as
        /// "&lt;PresetConfig&gt;&lt;MainPage&gt;props&lt;/MainPage&gt;&lt;/PresetConfig&gt;:&lt;CurrentPresetInfo&gt;…&lt;/CurrentPresetInfo&gt;"
        /// and opens SAVE_PRESET_DIALOG; its result comes back through container_PopupClosed to
        /// AddPresetToList.
        /// </summary>
        private void LaunchPresetSettingsDlg(bool isNewPreset)
        {
            Boolean bOverrideCurrentPreset = false;

            // At 10 or more custom presets a factory preset cannot be saved, so a message is shown
            // and nothing opens; a custom preset is overwritten instead. For example, with 10
            // custom presets and a custom current preset, <addnew> becomes False.
            if (PresetAdapter.Instance.GetCustomPresetCount() >= 10)
            {
                if (isPresetIsFactoryDefault_)
                {
                    guiController_.Invoke("showMsgBox", "MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_LIST_FULL", 48);
                    return;
                }
                else
                {
                    bOverrideCurrentPreset = true;
                }
            }

            //Get current Setting page data
            String screenData = "<PresetConfig>";
            // Before OnBackToScreen has created the data manager, the config is just an empty
            // "<PresetConfig></PresetConfig>".
            if (null != dataManager_)
            {
                //Get screen properties data
                String properties = "<" + ScreenName + ">";
                properties += dataManager_.GetScanPropertyData();
                properties = properties + "</" + ScreenName + ">";

                screenData += properties;
            }
            screenData += "</PresetConfig>";

            //prepare extra data
            String extraData = "<CurrentPresetInfo>";
            PresetItem currPresetItem = PresetAdapter.Instance.GetPresetItem(presetId_);
            // The dialog opens only when the adapter knows presetId_; with no matching item,
            // nothing is shown.
            if (null != currPresetItem)
            {
                // String values pass through EncodeForXml; booleans are written by ToString as
                // "True" or "False", and a null IsChecked writes an empty <preview>.
                extraData += "<presetimage>" + IconIdPath.EncodeForXml(currPresetItem.shortcutPrevIcon) + "</presetimage>";
                extraData += "<icon>" + IconIdPath.EncodeForXml(currPresetItem.presetIconId_) + "</icon>";
                extraData += "<presettype>" + IconIdPath.EncodeForXml(currPresetItem.presetType_) + "</presettype>";
                extraData += "<presetname>" + IconIdPath.EncodeForXml(currPresetItem.presetName_) + "</presetname>";
                extraData += "<presetid>" + IconIdPath.EncodeForXml(presetId_) + "</presetid>";
                extraData += "<isfactory>" + currPresetItem.isFactory_ + "</isfactory>";
                extraData += "<addnew>" + (!bOverrideCurrentPreset) + "</addnew>";
                extraData += "<hasDesktopShortcut>" + currPresetItem.hasDesktopShortcut_ + "</hasDesktopShortcut>";
                extraData += "<preview>" + checkBox_preview.IsChecked + "</preview>";
                extraData += "</CurrentPresetInfo>";


                // AddPresetToList splits the dialog result at the last ':' to separate the preset
                // XML from the trailing extra data.
                screenData = screenData + ":" + extraData;
                // The handler removes itself when called, so it is added again before each popup.
                container_.PopupClosed += container_PopupClosed;
                container_.ShowPopupDialog("SAVE_PRESET_DIALOG", true, screenData, "LBL_PRESET_WINDOW");
            }        
        }

        private void btnDelete_BtnClickHandler(object sender, EventArgs e)
        {
            MessageBox.Show("Functionality not implemented");
        }

        private void btnExport_BtnClickHandler(object sender, EventArgs e)
        {
            MessageBox.Show("Functionality not implemented");
        }

        private void btnImport_BtnClickHandler(object sender, EventArgs e)
        {
            MessageBox.Show("Functionality not implemented");
        }

        private void btnHelp_BtnClickHandler(object sender, EventArgs e)
        {
            MessageBox.Show("Functionality not implemented");
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard acceleration stays off on the four buttons until the GetConfiguration
            // callback turns it back on.
            button_back.DisableAcceleration = true;
            button_scan.DisableAcceleration = true;
            button_driverStng.DisableAcceleration = true;
            button_saveShortcut.DisableAcceleration = true;

            // The Loaded event is raised again on the host only when the container is itself a WPF
            // Window.
            System.Windows.Window hostWindow = container_ as System.Windows.Window;
            if (hostWindow != null)
            {
                hostWindow.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Control.LoadedEvent));
            }
        }

        public void OnFrameworkCallback(String cmdId, String data)
        {
            // The command id is split on the framework separator; part 1 is the event name and
            // part 2 the status. With parts {X, ScanStatus, Finished}, the scan-finished branch
            // runs; with fewer parts, both strings are empty and no branch matches.
            String[] cmdParts = cmdId.Split(CmdContants.cmdSeparator, StringSplitOptions.RemoveEmptyEntries);
            String eventName = (cmdParts.Length > 1) ? cmdParts[1] : "";
            String eventStatus = (cmdParts.Length > 2) ? cmdParts[2] : "";

            if (eventName.Equals("ScanStatus"))
            {
                if (eventStatus.Equals("PostProcess"))
                {
                    container_.ShowBusyDialog(true, "LBL_FILE_SAVING_WAIT");
                }
                else if (eventStatus.Equals("Finished") || eventStatus.Equals("Cancelled") || eventStatus.Equals("Failed") || eventStatus.Equals("ErrorFinished"))
                {
                    // The end statuses undo what DoScan did when the scan started: controls come
                    // back, the close button is re-enabled with 0, and the taskbar progress is
                    // hidden.
                    container_.ShowBusyDialog(false, "");
                    EnableNavigationControls(true);
                    EnableContainersControls(true);
                    dataManager_.EnableAllControls(true);
                    container_.ShowBusyText(false, "");
                    guiController_.Invoke("disableCloseButton", 0);
                    container_.ShowTaskBarProgress(false, -1);
                    // IndexOf matches both "Finished" and "ErrorFinished", so the window is
                    // brought forward for those two but not for Cancelled or Failed.
                    if (eventStatus.IndexOf("Finished") >= 0)
                    {
                        container_.ActivateWindow();
                    }
                }
                else if (eventStatus.Equals("PromptForRescan"))
                {
                    // The rescan prompt receives the framework data as is; the user's answer
                    // returns as SCAN_ANOTHER_DIALOG in container_PopupClosed.
                    container_.PopupClosed += container_PopupClosed;
                    container_.ShowPopupDialog("SCAN_ANOTHER_DIALOG", true, data, "LBL_SCAN_ANOTHER_WINDOW");
                }
                else if (eventStatus.Equals("Offline") && (null != dataManager_))
                {
                    container_.ShowBusyDialog(false, "");
                    container_.IsOpaqued = true;
                    // The message box result is compared as an integer: 4 resumes along the same
                    // preview or scan paths as button_scan_Click, using the review save settings;
                    // 2 aborts the scan; any other value leaves the container opaqued.
                    object result = guiController_.Invoke("showMsgBox", "ERRORTITLE_DEVICE_DISCONNECTED", "ERRORSTRING_DEVICE_DISCONNECTED", 53);
                    int userChoice = Convert.ToInt32(result);
                    if (userChoice == 4)
                    {
                        container_.ShowBusyDialog(true, "LBL_FILE_GENERIC_WAIT");
                        String reviewFilePath = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as String;
                        if (null == reviewFilePath) { reviewFilePath = ""; }

                        if (checkBox_preview.IsChecked == true)
                        {
                            String scanSettingsData = dataManager_.GetScanPropertyData();
                            if (null != container_)
                            {
                                String scanProperties = scanSettingsData;
                                // Review-screen payload layout:
                                // "scanProps~<mode>1</mode>saveSettings~<Properties>…</Properties>".
                                scanProperties = scanProperties + "~<mode>1</mode>" + reviewFilePath;
                                scanProperties = scanProperties + "~" + GetNextScreenPropertyData();
                                container_.MoveNextScreen("ReviewPage", scanProperties);
                            }
                        }
                        else
                        {
                            SetProperty();
                            String scanProperties = "<mode>1</mode>" + reviewFilePath;
                            DoScan(scanProperties);
                        }
                    }
                    else if (userChoice == 2)
                    {
                        container_.IsOpaqued = false;
                        guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.AbortScan", "");
                    }
                }
            }
            else if (eventName.Equals("ConnectionStatus"))
            {
                if (eventStatus.Equals("Connected"))
                {
                    // A reconnect marks the device as connected and requests the configuration
                    // again, which ends in the GetConfiguration branch.
                    if (null != dataManager_)
                    {
                        dataManager_.setDeviceConnectionStatus(true);
                        container_.ShowBusyDialog(false, "");
                        GetConfig();
                    }
                }
                else if (eventStatus.Equals("Failed") && (null != dataManager_))
                {
                    dataManager_.setDeviceConnectionStatus(false);
                    container_.ShowBusyDialog(false, "");
                    container_.IsOpaqued = true;
                    object result = guiController_.Invoke("showMsgBox", "ERRORTITLE_DEVICE_DISCONNECTED", "ERRORSTRING_DEVICE_DISCONNECTED", 53);
                    int userChoice = Convert.ToInt32(result);
                    // On result 4 a busy dialog is shown and the connection is retried; the dialog
                    // stays up until a later ConnectionStatus callback hides it.
                    if (userChoice == 4)
                    {
                        container_.ShowBusyDialog(true, "");
                        ConnectDevice();
                    }
                }
            }
            else if (eventName.Equals("GetConfiguration"))
            {
                if (eventStatus.Equals("Success"))
                {
                    // The framework data is parsed into the data manager first, and its normalized
                    // scan data then fills the controls; scanning is allowed only when populating
                    // succeeds.
                    dataManager_.parseAndInitScanData(data);
                    String scanData = dataManager_.GetScanData();
                    if (dataManager_.PopulatePropertyControls(scanData, true))
                    {
                        button_scan.IsEnabled = true;
                    }
                    else
                    {
                        button_scan.IsEnabled = false;
                    }
                    // Preset details go in after the controls exist, because
                    // ValidateAndUpdatePresetInformation loads the preset's values into them
                    // through the data manager.
                    if (isPresetDataUpdateRequired_)
                    {
                        ValidateAndUpdatePresetInformation();
                    }
                    container_.ShowBusyDialog(false, "");
                }
                else if (eventStatus.Equals("Failed"))
                {
                    container_.ShowBusyDialog(false, "");
                }
                // On success or failure alike, the back button and accelerators disabled by
                // OnScreenHide and UserControl_Loaded are restored.
                button_back.IsEnabled = true;
                button_back.DisableAcceleration = false;
                button_scan.DisableAcceleration = false;
                button_driverStng.DisableAcceleration = false;
                button_saveShortcut.DisableAcceleration = false;
            }
            else if (eventName.Equals("EmailScan") && eventStatus.Equals("Begin"))
            {
                container_.ShowBusyDialog(true, "LBL_SEND_EMAIL_WAIT");
            }
        }

        private void button_scan_Click(object sender, RoutedEventArgs e)
        {
            using (new Log())
            {
                // When the data manager's late validations fail, nothing happens.
                if (!dataManager_.CheckForLateValidations())
                {
                    return;
                }

                // The save-location popup is skipped for preview, where the review screen handles
                // saving, and for EMAIL presets.
                if (isFileSaveLaunchPostScan_)
                {
                    if (checkBox_preview.IsChecked == false && presetType_ != "EMAIL")
                    {
                        container_.ShowPopupDialog("SAVE_LOCATION_SELECT", true, "", "LBL_FILESAVE_WINDOW");
                    }
                }

                String saveSettings = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as String;
                if (null == saveSettings) { saveSettings = ""; }

                // Non-empty save settings also refresh the Save-to text and the post-scan flag
                // through FromFWXml.
                if (saveSettings.Length != 0)
                {
                    UpdateSaveSettings();
                }

                if (checkBox_preview.IsChecked == true)
                {
                    String scanSettingsData = dataManager_.GetScanPropertyData();
                    if (null != container_)
                    {
                        String scanProperties = scanSettingsData;
                        // Mode 1 marks a normal scan; onDriverSettingsClick sends mode 2 along the
                        // same paths.
                        scanProperties = scanProperties + "~<mode>1</mode>" + saveSettings;
                        scanProperties = scanProperties + "~" + GetNextScreenPropertyData();
                        container_.MoveNextScreen("ReviewPage", scanProperties);
                    }
                }
                else if (saveSettings.Length != 0)
                {
                    // A direct scan needs save settings; when they are empty and preview is off,
                    // no scan starts. The current properties are pushed to the framework before
                    // StartScan.
                    SetProperty();
                    String scanProperties = "<mode>1</mode>" + saveSettings;
                    DoScan(scanProperties);
                }
            }
        }

        /// <summary>
        /// Must run before OnBackToScreen and the other handlers, since nearly every path uses
        /// container_; the property manager singleton gets the same container.
        /// </summary>
        public void Initialize(IActivityContainer container)
        {
            container_ = container;
            SytatiaPropertyManager.Instance.SetActivityContainer(container_);
        }

        public String ScreenName
        {
            get
            {
                return screenName_;
            }
        }

        public Control ControlObject
        {
            get
            {
                return this;
            }
        }

        public void OnScreenShown(String data)
        {
        }

        public void OnResetScreen(String data)
        {
            // Blanks the icon, name and save path and disables the property controls; the data
            // manager itself is kept.
            ClearContents();
        }

        /// <summary>
        /// The main entry each time the screen is shown: the data manager is created once and
        /// assumed connected, and the controls stay disabled until the configuration callback
        /// populates them.
        /// </summary>
        public void OnBackToScreen(String data)
        {
            container_.ShowContainerControl("DEVICE_LIST_COMBO", false);
            container_.SetCurrentHelpContext(ScreenName);
            bPaperSizeUserSelection = false;

            using (new Log())
            {
                if (null == dataManager_)
                {
                    String friendlyName = guiController_.Invoke("getDeviceFreindlyName") as String;
                    dataManager_ = new SytatiaScanDataManager();
                    dataManager_.Initialize(guiController_, friendlyName, screenName_, this);
                    dataManager_.setDeviceConnectionStatus(true);
                }
                dataManager_.EnableAllControls(false);

                // Non-empty data is preset XML: it is parsed now and applied after the
                // configuration arrives; empty data means no preset update is applied.
                if (data.Length > 0)
                {
                    UpdatePresetInformation(data);
                    isPresetDataUpdateRequired_ = true;
                }
                else
                {
                    isPresetDataUpdateRequired_ = false;
                }
                if (dataManager_.isDeviceConnected())
                {
                    GetConfig();
                }

                // Runs even while the configuration is pending, so the Save-to field shows the
                // framework's current save settings right away.
                UpdateSaveSettings();
            }
        }

        /// <summary>
        /// Expects XML such as &lt;ScreenData&gt;&lt;PresetData&gt;&lt;CurrentPreset id="…"
        /// isFactory="False" hasPreview="true"/&gt;&lt;/PresetData&gt;&lt;/ScreenData&gt;; the
        /// leading // lets ScreenData sit at any depth.
        /// </summary>
        private void UpdatePresetInformation(String presetInfo)
        {
            try
            {
                XDocument settingsDoc = XDocument.Load(XmlReader.Create(new StringReader(presetInfo), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                if (null != settingsDoc)
                {
                    XElement resultEle=settingsDoc.XPathSelectElement(@"//ScreenData/PresetData/CurrentPreset");
                    if (null!=resultEle)
                    {
                        XAttribute currentAttr=resultEle.Attribute(XName.Get("id"));
                        if(null!=currentAttr)
                        {
                            presetId_=currentAttr.Value;
                        }
                        currentAttr=resultEle.Attribute(XName.Get("isFactory"));
                        if(null!=currentAttr)
                        {
                            // Only a case-insensitive "False" marks a custom preset; for example,
                            // "false" gives false and "0" gives true.
                            isPresetIsFactoryDefault_ = !currentAttr.Value.Equals("False", StringComparison.InvariantCultureIgnoreCase);
                        }
                        currentAttr=resultEle.Attribute(XName.Get("mainIcon"));
                        if(null!=currentAttr)
                        {
                            presetIcon_=currentAttr.Value;
                        }
                        currentAttr=resultEle.Attribute(XName.Get("reviewIcon"));
                        if(null!=currentAttr)
                        {
                            presetPrevIcon_=currentAttr.Value;
                        }
                        currentAttr=resultEle.Attribute(XName.Get("shortcutPrevIcon"));
                        if(null!=currentAttr)
                        {
                            presetSaveIcon_=currentAttr.Value;
                        }
                        currentAttr = resultEle.Attribute(XName.Get("hasPreview"));
                        if (null != currentAttr)
                        {
                            // "true" in any case checks preview; any other value unchecks it.
                            checkBox_preview.IsChecked = (currentAttr.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase));
                        }
                    }
                }
            }
            catch (Exception litException)
            {
                // When parsing fails, every field keeps its earlier value.
                litException.ToString();
            }
        }

        /// <summary>
        /// Ensures a preset id exists, then loads the preset's data into the controls and shows its
        /// name, and shows or hides the save location by preset type.
        /// </summary>
        private void ValidateAndUpdatePresetInformation()
        {
            //Validate preset information
            if (presetId_.Length < 1)
            {
                // With no id, the page falls back to the factory "_PDF" preset and its icon.
                presetId_ = "_PDF";
                presetIcon_ = "^[COLOR_MODE]^/icons/pdf_16x16.png";
                isPresetIsFactoryDefault_ = true;
            }
            image_PresetIcon.SourceImage = presetIcon_;
            // "Unknown" stays as the shown name unless the data manager returns non-empty preset
            // data.
            presetName_ = "Unknown";
            if (null != dataManager_)
            {
                String presetsData = "";
                presetsData = dataManager_.GetPresetsData(presetId_, isPresetIsFactoryDefault_);
                if (null != presetsData)
                {
                    if (presetsData.Length > 0)
                    {
                        presetName_ = dataManager_.PopulatePresetData(presetsData);
                        // The type comes from the adapter's currently selected preset, which
                        // PopulatePresetData may have set, not from presetId_ directly.
                        string presetId = PresetAdapter.Instance.GetCurrentSelectedPreset();
                        PresetItem item = PresetAdapter.Instance.GetPresetItem(presetId);
                        if(null != item)
                        {
                            presetType_=item.presetType_;
                        }
                    }
                }
            }
            // For EMAIL the save location is hidden and the pre-scan save popup is turned off; the
            // other branch does not turn that flag back on.
            if (presetType_ != "EMAIL")
            {
                editText_Saveto.Visibility = Visibility.Visible;
                editText_Saveto.IsEnabled = true;
                textBlock_saveto.Visibility = Visibility.Visible;
            }
            else
            {
                editText_Saveto.IsEnabled = false;
                editText_Saveto.Visibility = Visibility.Hidden;
                isFileSaveLaunchPostScan_ = false;
                textBlock_saveto.Visibility = Visibility.Hidden;
            }
            txt_PresetName.Text = presetName_;
        }

        /// <summary>
        /// Turned off by DoScan when a scan starts and back on by the ScanStatus end branch.
        /// </summary>
        private void EnableNavigationControls(bool enable)
        {
            button_saveShortcut.IsEnabled = enable;
            editText_Saveto.IsEnabled = enable;
            button_driverStng.IsEnabled = enable;
            button_back.IsEnabled = enable;
            checkBox_preview.IsEnabled = enable;
            button_scan.IsEnabled = enable;
        }

        private void EnableContainersControls(bool enable)
        {
            container_.EnableContainerControl("DEVICE_LIST_COMBO", enable);
            container_.EnableContainerControl("HELP_BUTTON", enable);
        }

        //Parse data which is extracted from FW
        private void FromFWXml(String settingsData)
        {
            // Save settings arrive as sibling elements with no single root, so they are wrapped.
            // For example, "<showFileSave>True</showFileSave><directory>Scans</directory>" sets
            // the flag to true and the Save-to text to "Scans".
            String xmlInput = "<root>" + settingsData + "</root>";

            try
            {
                XDocument settingsDoc = XDocument.Load(XmlReader.Create(new StringReader(xmlInput), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                if (null != settingsDoc)
                {
                    XElement rootEle = settingsDoc.Root;
                    if (null != rootEle)
                    {
                        // Only direct children are read, and the walk stops at the first child
                        // that is not an element.
                        XElement node = rootEle.FirstNode as XElement;
                        while (null != node)
                        {
                            String name = node.Name.ToString();
                            String value = node.Value;

                            if (name.Equals("showFileSave"))
                            {
                                // Only an exact "True" enables the popup; "true" disables it.
                                if (value.Equals("True"))
                                {
                                    isFileSaveLaunchPostScan_ = true;
                                }
                                else
                                {
                                    isFileSaveLaunchPostScan_ = false;
                                }
                            }
                            else if (name.Equals("directory"))
                            {
                                editText_Saveto.Text = value;
                            }
                            node = node.NextNode as XElement;
                        }
                    }
                }
            }
            catch (Exception creationException)
            {

            }
        }

        private void ConnectDevice()
        {
            dataManager_.connectDevice();
        }

        private void GetConfig()
        {
            // The busy dialog is closed in the GetConfiguration Success or Failed branch of
            // OnFrameworkCallback.
            container_.ShowBusyDialog(true, "LBL_GET_CONFIG_WAIT");
            dataManager_.Reinitialize();
        }

        private void ClearContents()
        {
            image_PresetIcon.Source = null;
            txt_PresetName.Text = "";
            editText_Saveto.Text = "";
            if (null != dataManager_)
            {
                dataManager_.EnableAllControls(false);
            }
        }

        /// <summary>
        /// Always allows hiding; the back button and accelerators stay off until the next
        /// GetConfiguration callback.
        /// </summary>
        public bool OnScreenHide()
        {
            button_back.IsEnabled = false;
            button_back.DisableAcceleration = true;
            button_scan.DisableAcceleration = true;
            button_driverStng.DisableAcceleration = true;
            button_saveShortcut.DisableAcceleration = true;
            return true;
        }

        public void OnScreenDestroy()
        {
            if (null != dataManager_)
            {
                dataManager_.Uninitilize();
            }
        }

        /// <summary>
        /// Sends a paper size chosen in the combo box to the framework property cache as
        /// "&lt;propname&gt;papersize&lt;/propname&gt;&lt;propvalue&gt;ID&lt;/propvalue&gt;"; a
        /// selection that is not PropertyData, or that has an empty Id, sends nothing.
        /// </summary>
        private void OnPaperSizeSelectionChange(System.Object sender, SelectionChangedEventArgs e)
        {
            //User selects paper size this is user selection
            String paperSize = "";
            PropertyData data = comboBox_papersize.SelectedItem as PropertyData;
            if (null != data)
            {
                paperSize = data.Id;
            }
            if (!paperSize.Equals(""))
            {
                string propData = "<propname>papersize</propname><propvalue>";
                propData += paperSize;
                propData += "</propvalue>";
                guiController_.Invoke("invokeFwApi", "MODULE_SCAN.UpdatePropertyCache", propData);
            }            
        }
        /// <summary>
        /// The current scan properties are sent to the framework before each direct scan; with no
        /// data manager, nothing is sent.
        /// </summary>
        private void SetProperty()
        {
            if (null != dataManager_)
            {
                String scanData = dataManager_.GetScanPropertyData();
                guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetScanConfigInfo", scanData);
            }
        }

        /// <summary>
        /// The UI is locked only when getLastErrorCode returns 0 after StartScan; any other code
        /// leaves the controls enabled and no unlock callback is expected.
        /// </summary>
        private void DoScan(String data)
        {
            guiController_.Invoke("invokeFwApi", "MODULE_SCAN.StartScan", data);
            object err = guiController_.Invoke("getLastErrorCode");
            int errCode = Convert.ToInt32(err);
            if (errCode == 0)
            {
                EnableNavigationControls(false);
                EnableContainersControls(false);
                dataManager_.EnableAllControls(false);

                guiController_.Invoke("disableCloseButton", 1);
                container_.ShowBusyText(true, "LBL_FILE_GENERIC_WAIT");
                container_.ShowTaskBarProgress(true, -1);
            }
        }

        private void container_PopupClosed(object sender, FWEventArgs e)
        {

            // Removed first, so one added subscription handles exactly one popup result.
            container_.PopupClosed -= container_PopupClosed;
            if (e.EventId.Equals("SAVE_PRESET_DIALOG"))
            {
                // An empty SAVE_PRESET_DIALOG result saves nothing.
                if (e.EventData.Length > 0)
                {
                    AddPresetToList(e.EventData);
                }
            }
            else if (e.EventId.Equals("SAVE_LOCATION_SELECT"))
            {
                //User might have changed the setting. apply the settings.
                UpdateSaveSettings();
            }
            else if (e.EventId.Equals("SCAN_ANOTHER_DIALOG"))
            {
                //Get reivew file paths
                string reviewFilePath = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as string;
                if (null == reviewFilePath)
                {
                    reviewFilePath = "";
                }
                if (e.EventData.Length > 0)
                {
                    // ScanComplete finishes the job with the review save settings, ScanAnother
                    // rescans with rescanNeeded 0, ScanAgain rescans with rescanNeeded 1, and any
                    // other result does nothing.
                    if (e.EventData.Equals("ScanComplete"))
                    {
                        guiController_.Invoke("invokeFwApi", "MODULE_SCAN.FinishScanJob", reviewFilePath);
                    }
                    else if (e.EventData.Equals("ScanAnother"))
                    {
                        String scanProperties = "<mode>1</mode><rescanNeeded>0</rescanNeeded>" + reviewFilePath;
                        DoScan(scanProperties);
                    }
                    else if (e.EventData.Equals("ScanAgain"))
                    {
                        String scanProperties = "<mode>1</mode><rescanNeeded>1</rescanNeeded>" + reviewFilePath;
                        DoScan(scanProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same preview or direct-scan split as button_scan_Click, but with mode 2 and
        /// no save-location popup, and it scans directly even when the save settings are empty.
        /// </summary>
        private void onDriverSettingsClick(object sender, RoutedEventArgs e)
        {
            using (new Log())
            {
                if (!dataManager_.CheckForLateValidations())
                {
                    return;
                }

                String reviewFilePath = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as String;
                if (null == reviewFilePath) { reviewFilePath = ""; }

                if (checkBox_preview.IsChecked == true)
                {
                    String scanSettingsData = dataManager_.GetScanPropertyData();
                    if ((null != container_))
                    {
                        String scanProperties = scanSettingsData;
                        scanProperties = scanProperties + "~<mode>2</mode>" + reviewFilePath;
                        scanProperties = scanProperties + "~" + GetNextScreenPropertyData();
                        container_.MoveNextScreen("ReviewPage", scanProperties);
                    }
                }
                else
                {
                    // The driver settings button comes back through EnableNavigationControls(true)
                    // when the scan reports an end status.
                    button_driverStng.IsEnabled = false;
                    SetProperty();
                    String scanProperties = "<mode>2</mode>" + reviewFilePath;
                    DoScan(scanProperties);
                }
            }
        }

        //Update Additional data For next screen
        private String GetNextScreenPropertyData()
        {
            // Builds the block passed to ReviewPage: the color mode property fragment, then the
            // preset fields. For example, a custom preset "A" yields
            // "…<presetname>A</presetname><presetchanged>False</presetchanged><isfactory>False</isfactory>…".
            String retValue = "<Properties>";
            retValue += comboBox_colorMode.CurrentPropertyValue;
            retValue += "<presetimage>" + IconIdPath.EncodeForXml(presetPrevIcon_) + "</presetimage>";
            retValue += "<presetname>" + IconIdPath.EncodeForXml(presetName_) + "</presetname>";
            retValue += "<presetchanged>" + isPresetSettingsChanged + "</presetchanged>";
            retValue += "<isfactory>" + isPresetIsFactoryDefault_ + "</isfactory>";
            retValue += "<presetid>" + IconIdPath.EncodeForXml(presetId_) + "</presetid>";
            retValue += "<presetType>" + IconIdPath.EncodeForXml(presetType_) + "</presetType>";
            retValue += "</Properties>";
         
            return retValue;
        }
        /// <summary>
        /// No controller, or null settings, clears the Save-to text; an empty string leaves the
        /// field and the flag unchanged; anything else goes through FromFWXml.
        /// </summary>
        private void UpdateSaveSettings()
        {
            if (null == guiController_)
            {
                editText_Saveto.Text="";
                return;
            }
            string settingsData = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as string;
            if (null == settingsData)
            {
                editText_Saveto.Text="";
                return;
            }
            if (settingsData.Length < 1)
                return;
            FromFWXml(settingsData);
        }

        private void onFileSaveSettingsClick(object sender, RoutedEventArgs e)
        {
            // The added handler applies any changed save location through UpdateSaveSettings when
            // the popup closes.
            container_.PopupClosed += container_PopupClosed;
            container_.ShowPopupDialog("SAVE_LOCATION_SELECT", true, "", "LBL_FILESAVE_WINDOW");
        }

        /// <summary>
        /// Hidden still counts as visible; only Collapsed returns false, and setting false
        /// collapses the control.
        /// </summary>
        public System.Boolean IsVisible
        {
            get
            {
                if (this.Visibility != System.Windows.Visibility.Collapsed)
                {
                    return true;
                }

                return false;
            }
            set
            {
                this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Answers only "IsPresetExists" (any case) with exactly one argument, asked through the
        /// preset adapter; a non-string argument is passed as null, and every other request returns
        /// null.
        /// </summary>
        public object InvokeBL(string msg, params object[] args)
        {
            if (msg.Equals("IsPresetExists", StringComparison.InvariantCultureIgnoreCase))
            {
                if (args.Length == 1)
                {
                    return PresetAdapter.Instance.isPresetExists(args[0] as string);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the dialog result, reads the rename details from its extra data, replaces or adds
        /// the preset locally, selects it, and then sends the whole string to the framework.
        /// </summary>
        public void AddPresetToList(string presetXml)
        {
            //Save resets to the device
            // The extra data follows the last ':', values in the preset xml may hold one.
            int separator = presetXml.LastIndexOf(':');
            String extraData = "";
            // Without any ':', the extra data is empty; loading it throws and is caught, so bIsNew
            // stays false and the rename path runs with empty ids.
            if(separator > -1)
            {
                extraData = presetXml.Substring(separator + 1);
            }
            String presetData = separator > -1 ? presetXml.Substring(0, separator) : presetXml;

            Boolean bIsNew = false;
            String oldPresetId = "";
            String newPresetId = "";
            try
            {
                XDocument extraDataDoc = XDocument.Load(XmlReader.Create(new StringReader(extraData), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                if ((null != extraDataDoc) && (null!=extraDataDoc.Root))
                {
                    XElement node = extraDataDoc.Root.FirstNode as XElement;
                    while (null != node)
                    {
                        // Names match exactly, including the capital N in NewPresetId; a value
                        // that Convert.ToBoolean rejects throws, which ends the loop and keeps the
                        // values read so far.
                        if (node.Name.Equals(XName.Get("isNewPreset")))
                        {
                            bIsNew=Convert.ToBoolean(node.Value);
                        }
                        else if (node.Name.Equals(XName.Get("oldPresetId")))
                        {
                            oldPresetId=node.Value;
                        }
                        else if (node.Name.Equals(XName.Get("NewPresetId")))
                        {
                            newPresetId=node.Value;
                        }
                        node = node.NextNode as XElement;
                    }
                }
            }
            catch (Exception creationException)
            {
            }
            
            String presetId="";
            // For a rename, the old entry is removed before AddPreset, so the renamed preset
            // replaces it instead of sitting beside it.
            if (!bIsNew)
            {
                PresetAdapter.Instance.RemovePresetForRename(oldPresetId, newPresetId);
            }
            presetId = PresetAdapter.Instance.AddPreset(presetData);
            // A null or empty id skips the selection and UI update, but the framework still
            // receives the preset below.
            if ((null != presetId) && (presetId.Length > 0))
            {
                PresetAdapter.Instance.SelectPreset(presetId, true);
                PresetItem item = PresetAdapter.Instance.GetPresetItem(presetId);
                if(null != item)
                {
                    presetName_=item.presetName_;
                    presetId_=presetId;
                    isPresetIsFactoryDefault_ = item.isFactory_;
                    txt_PresetName.Text = presetName_; 
                }
                container_.invokeContainer("PresetPage","UpdatePresetUI");
            }

            //Update FW with FW preset
            if (null != guiController_)
            {
                // The full string, including the ':' extra data, goes to SavePreset;
                // RefreshDesktop follows.
                guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SavePreset", presetXml);
                guiController_.Invoke("RefreshDesktop");
            }
        }

        private void comboBox_papersize_Click(object sender, RoutedEventArgs e)
        {
            bPaperSizeUserSelection = true;
        }
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            if (null != container_)
            {
                // Goes back with empty data through the container.
                container_.MovePrevious("");
            }
        }

        private void save_Textbox_Click(object sender, EventArgs args)
        {
            // Same popup as the file-save settings button; the added handler applies the chosen
            // location when it closes.
            container_.PopupClosed += container_PopupClosed;
            container_.ShowPopupDialog("SAVE_LOCATION_SELECT", true, "", "LBL_FILESAVE_WINDOW");
        }
    }
}
