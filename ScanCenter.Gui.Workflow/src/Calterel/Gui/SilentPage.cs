/*
 * Runs a scan shortcut preset as a workflow with no page content of its own, and closes the app
 * once no work holds the UI. The constructor reads the selected device and shortcut preset from
 * the controller, registers the device with the scan module, and asks whether the preset has a
 * preview. When the control loads it starts the workflow. Results come back as framework events
 * through OnFrameworkCallback, which shows busy dialogs, opens the explorer, prompts for a rescan
 * or reports errors. When the workflow is done in review mode, the page restarts on ReviewPage
 * with the preset's properties. container_ is dereferenced by callbacks and ReleaseUi, so
 * Initialize has to run before them.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using Calterel.Gui.Common;

namespace Calterel.Gui
{
    public partial class SilentPage : UserControl, IScreenActivity
    {
        /// <summary>
        /// ScreenName returns this value, and OnBackToScreen passes it on as the help context.
        /// </summary>
        public const string screenName_ = "MainPage";

        IController guiController_;
        IActivityContainer container_;
        /// <summary>
        /// Set once in the constructor from the preset's hasPreview attribute. It picks the
        /// workflow id in getWorkflowData and decides whether a Done event leads to ReviewPage.
        /// </summary>
        bool shorcutReviewMode_ = false;
        /// <summary>
        /// Read in UserControl_Loaded just before getWorkflowData serializes it. It is also copied
        /// into the review page properties.
        /// </summary>
        bool isPresetIsFactoryDefault_ = false;
        string shortcutPresetId_ = "";
        string deviceName_ = "";
        string deviceIp_ = "";
        string presetName_ = "";
        /// <summary>
        /// presetName_, presetPrevIcon_, presetProperties_ and presetType_ are filled by
        /// ExtractPresetInformation and read only by GetNextScreenPropertyData.
        /// </summary>
        string presetPrevIcon_ = "";
        string presetProperties_ = "";
        string presetType_ = "";

        /// <summary>
        /// Counts open UI holds. For example, Loaded takes 1, a rescan prompt raises it to 2 and
        /// then back to 1, and a non-review Done drops it to 0, which calls CloseApp.
        /// </summary>
        int uicount_ = 0;
        Object uicountlock_ = new Object();

        public SilentPage(IController controller)
        {
            using (new Log())
            {
                InitializeComponent();
                uicount_ = 0;
                guiController_ = controller;
                //
                // Initialize localize adapter
                //
                Controller.LocalizeAdapter.Instance.Initialize(
                    guiController_,
                    "getGuiString",
                    "getAppLangCode",
                    "isRtlLayout",
                    "isMetricSystem"
                    );
                // Hands the controller to the shared property manager; Initialize later hands that
                // manager the container.
                Common.Property.SytatiaPropertyManager.Instance.SetGuiController(guiController_);

                //
                // Get selected device information
                //
                deviceName_ = guiController_.Invoke("getDeviceFreindlyName") as String;
                // The "as String" casts give null whenever the controller returns something other
                // than a string.
                deviceIp_ = guiController_.Invoke("getDeviceIPAddress") as String;

                //
                // Get Preset shortcut Id
                //
                shortcutPresetId_ = guiController_.Invoke("getShortCutPreset") as String;
                String selectedDeviceXml = "<Device>";
                // The device name is passed through IconIdPath.EncodeForXml before it goes into
                // the name element.
                selectedDeviceXml += String.Format("<name>{0}</name><ip>{1}</ip>", IconIdPath.EncodeForXml(deviceName_), deviceIp_);
                selectedDeviceXml += "</Device>";
                guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetSelectedDevice", selectedDeviceXml);
                
                String presetInfo = "";
                // Builds a root-less fragment of three sibling elements: PresetType USER, the
                // encoded PresetId, and AttributeName hasPreview.
                presetInfo += String.Format("<{0}>{1}</{0}>", "PresetType", "USER");
                presetInfo += String.Format("<{0}>{1}</{0}>", "PresetId", IconIdPath.EncodeForXml(shortcutPresetId_));
                presetInfo += String.Format("<{0}>{1}</{0}>", "AttributeName", "hasPreview");
                // Only a case-insensitive "true" turns on review mode. A null result or any other
                // value leaves it false.
                String attValue = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.GetPresetAttributeValue", presetInfo) as String;
                
                // Get Scan Preset Info
                // if it is a review preset, do NOT start the review job immediately
                // instead, collect the preset data needed to start png job, png get information, then start review job.
                shorcutReviewMode_ = ("true".Equals(attValue, StringComparison.InvariantCultureIgnoreCase) ? true : false);
            }
        }

        /// <summary>
        /// Takes the first UI hold, forwards Loaded to the container window, and then starts the
        /// workflow. If the controller reports an error code above zero right away, the hold is
        /// dropped again, which closes the app unless another hold exists.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AddUi();
            //Notify the container that the page is loaded.
            //This is required.
            Window win = container_ as Window;
            if (win != null)
            {
                win.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent));
            }

            // This has to come before getWorkflowData, which writes the flag into the isfactory
            // element.
            isPresetIsFactoryDefault_ = guiController_.GetFlag("isfactorypreset");
            //every thing is ready, let us start the workflow
            guiController_.Invoke("invokeFwApi", "MODULE_SCAN.ExecuteWorkFlow", getWorkflowData()  );
            // Convert.ToInt32 of null gives 0, so a missing error code counts as success.
            int nErrorCode = Convert.ToInt32(guiController_.Invoke("getLastErrorCode"));
            if(nErrorCode > 0){
                ReleaseUi();
            }
            

        }

        #region IScreenActivity Members

        public void OnFrameworkCallback(String cmdId, String data)
        {
	        // Splits the command id on the separator, dropping empty entries. The second part is
	        // the category and the third is the event, so a command with fewer parts yields empty
	        // strings that match no branch.
	        String[] cmdParts = cmdId.Split(CmdContants.cmdSeparator, StringSplitOptions.RemoveEmptyEntries);
	        String eventCategoryId = (cmdParts.Length > 1 ? cmdParts[1] : "");
	        String eventId = (cmdParts.Length > 2 ? cmdParts[2] : "");

	        // get the event the device generated
	        //
	        if (String.Compare(eventCategoryId, "ScanStatus") == 0)
	        {
		        // the scan task need post process
		        if (String.Compare(eventId, "PostProcess") == 0)
		        {
                    // just sending request so show the busy dialog
			        container_.ShowBusyDialog(true, "LBL_FILE_SAVING_WAIT");							
		        }
		        else if (String.Compare(eventId, "Finished") == 0)
		        {
                    // Opens the explorer on the data string and leaves the UI hold count as it is.
                    CommonUtility.OpenExplorer(data);
		        }
		        else if (String.Compare(eventId, "PromptForRescan") == 0)
		        {
			        // ask if user want to rescan
                    container_.PopupClosed += new FWEventHandler(container_PopupClosed);
                    // The subscription is made before the popup and removed in
                    // container_PopupClosed, so each prompt is handled once. The AddUi/ReleaseUi
                    // pair around the dialog leaves the count unchanged.
                    AddUi();
			        container_.ShowPopupDialog("SCAN_ANOTHER_DIALOG", true, data, "LBL_SCAN_ANOTHER_WINDOW");
                    ReleaseUi();
		        }
	        }
	        else if (String.Compare(eventCategoryId, "WorkFlowStatus") == 0)
	        {
		        // the work flow is done, 
		        if (String.Compare(eventId, "Done") == 0)
		        {
                    //show the configuration
                    NextActionInWorkFlow(data);
		        }
                else if (String.Compare(eventId, "PresetError") == 0)
                { 
                   // The message box is bracketed by a hold so the count never reaches zero while
                   // it is up; the pair leaves the net count unchanged.
                   AddUi();
                   guiController_.Invoke("showMsgBox",
                                        "ERRORTITLE_SHORTCUT",
                                        "MSGSTRING_SHORTCUT_ERROR",
                                        48);
                   ReleaseUi();
		        }
		        else if (String.Compare(eventId, "Failed") == 0)
		        {
                    // A failed workflow drops the hold taken at load, which closes the app if no
                    // other hold is open.
                    ReleaseUi();
		        }
	        }
	        else if (String.Compare(eventCategoryId, "ConnectionStatus") == 0)
	        {
		        // send the connection is fine, it is a good start 
		        if (String.Compare(eventId, "Connected") == 0)
		        {
                    //do nothing
		        }
		        else if (String.Compare(eventId, "Failed") == 0)
		        {
			        // don't touch the current preset
			        container_.ShowBusyDialog(false, "");
                    // The busy dialog is hidden first, then the message box is bracketed by a hold
                    // like the other error reports.
                    AddUi();
                    guiController_.Invoke("showMsgBox",
                        "ERRORTITLE_DEVICE_DISCONNECTED",
                        "ERRORSTRING_DEVICE_DISCONNECTED", 48);
                    ReleaseUi();
		        }
	        }
	        else if (String.Compare(eventCategoryId, "EmailScan") == 0)
	        {
		        // Only the Begin event of this category is handled; any other event id is ignored.
		        if (String.Compare(eventId, "Begin") == 0)
		        {
			        //clickless email scan begins show the wait dialog
			        container_.ShowBusyDialog(true, "LBL_FILE_GENERIC_WAIT");							
		        }
	        }
        }

        /// <summary>
        /// Builds the workflow request. For example, review mode, device "Desk", no IP, preset "p1"
        /// and a non-factory preset give
        /// &lt;workflow&gt;&lt;id&gt;WorkFlowPropertySet&lt;/id&gt;&lt;devicename&gt;Desk&lt;/devicename&gt;&lt;presetid&gt;p1&lt;/presetid&gt;&lt;isfactory&gt;False&lt;/isfactory&gt;&lt;/workflow&gt;.
        /// </summary>
        String getWorkflowData()
        {
            String data = "<workflow>";
            data += String.Format("<{0}>{1}</{0}>", "id", (shorcutReviewMode_) ? "WorkFlowPropertySet" : "WorkFlowScanWithProp");
            data += String.Format("<{0}>{1}</{0}>", "devicename", IconIdPath.EncodeForXml(deviceName_));
            // The ipaddress element is left out when the IP string is empty.
            if (deviceIp_.Length > 0)
            {
                data += String.Format("<{0}>{1}</{0}>", "ipaddress", deviceIp_);
            }
            data += String.Format("<{0}>{1}</{0}>", "presetid", IconIdPath.EncodeForXml(shortcutPresetId_));
            // A bool is formatted as "True" or "False".
            data += String.Format("<{0}>{1}</{0}>", "isfactory", isPresetIsFactoryDefault_);

            data += "</workflow>";

            return data;
        }

        /// <summary>
        /// Returns true only when the Done data holds a non-empty PresetData node and a non-empty
        /// icons node. A parse exception is swallowed, which leaves both strings empty and gives
        /// false.
        /// </summary>
        bool InitilaizePresetData(String data)
        {
            bool bret = false;
	        String presetData = "";
	        String presetIconData = "";

	        // Try to Load the preset configuration xml string
	        try
	        {
		        XDocument docConfig;
                docConfig = XDocument.Load(new StringReader(data));				
 		        if (docConfig != null)
		        {
			        //get the root element
                    XElement elem = docConfig.Root;
                    XPathNavigator navigator = elem.CreateNavigator();

			        //extract the preset properties query and icons data
                    XPathNavigator presetDataNode = navigator.SelectSingleNode("//WorkFlowResult/PresetData");
			        if(presetDataNode != null)
                        presetData = presetDataNode.OuterXml;
        			
                    XPathNavigator iconsNode = navigator.SelectSingleNode("//WorkFlowResult/icons");
			        if(iconsNode != null)
                        presetIconData = iconsNode.OuterXml;
		        }
	        }
	        catch (Exception)
	        {
	        }
        	
	        //extract the path and preset condif
            if (presetData.Length > 0 && presetIconData.Length > 0)
            {
                // The icon table is filled before ExtractPresetInformation runs, because that
                // method looks up the review icon through IconIdPath.getIconPath.
                IconIdPath.CreatIconPathHashTable(presetIconData);
                ExtractPresetInformation(presetData);
                bret = true; 
            }
            return bret;
        }

        /// <summary>
        /// Treats the root's first child node as the preset element, so if that node is not an
        /// element nothing is extracted. Exceptions are swallowed, which keeps whatever fields were
        /// already set.
        /// </summary>
        private void ExtractPresetInformation(String presetData)
        {
            try
            {
                
                XDocument xdocPresetQuery;
                xdocPresetQuery = XDocument.Load(new StringReader(presetData));
                if (xdocPresetQuery != null)
                {
                    //this XML is also an XML fragment
                    XElement elementsScanConfigData = xdocPresetQuery.Root;
                    XElement presetDataElement = elementsScanConfigData.FirstNode as XElement;
                    if (presetDataElement != null)
                    {
                        
                        XAttribute presetIcon = presetDataElement.Attribute(XName.Get("icon"));
                        XAttribute presetName = presetDataElement.Attribute(XName.Get("name"));
                        XAttribute presetTypeAttr = presetDataElement.Attribute(XName.Get("presetType"));
                        // All three attributes must be present. Otherwise name, icon and type keep
                        // their earlier values.
                        if (presetIcon != null && presetName != null && presetTypeAttr != null)
                        {
                            try
                            {
                                presetName_ = presetName.Value;
                                presetPrevIcon_ = IconIdPath.getIconPath(presetIcon.Value, "Review");
                                presetType_ = presetTypeAttr.Value;
                            }
                            catch (Exception) { }
                        }
                       XPathNavigator scanPropertyNavigator = presetDataElement.CreateNavigator();
                       // "//" is evaluated from the document root, not from presetDataElement, so
                       // the first Property under any ScanConfigData is found. MoveToNext then
                       // walks its following siblings and appends each element, including elements
                       // that are not Property. For example, <Property a/><Property b/><Other/>
                       // appends all three.
                       XPathNavigator propertyNavigator = scanPropertyNavigator.SelectSingleNode("//ScanConfigData/Property");
                       // Reset before the loop so repeated calls don't add to earlier results.
                       presetProperties_ = "";
                       while (propertyNavigator != null)
                       {
                           if (propertyNavigator.NodeType == XPathNodeType.Element)
                           {
                               presetProperties_ += propertyNavigator.OuterXml;
                           }
                           if (!propertyNavigator.MoveToNext())
                               break;
                       }
                    }
                }
            }
            catch (Exception ) { }
            
        }// ExtractPresetInformation

        /// <summary>
        /// Handles WorkFlowStatus Done. In review mode with usable preset data, it passes
        /// "~&lt;mode&gt;1&lt;/mode&gt;" plus the save settings, then "~" plus the Properties XML,
        /// to ReviewPage and keeps the UI hold. Every other case releases the hold.
        /// </summary>
        void NextActionInWorkFlow(String data)
        {
            if (shorcutReviewMode_)
            {
                if (InitilaizePresetData(data))
                {
                        container_.ShowBusyDialog(false, "");
                        String curSaveSettings = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as String;
                        String reviewScanData = "";
                        // Concatenating a null curSaveSettings adds nothing.
                        reviewScanData += "~<mode>1</mode>" + curSaveSettings;
                        reviewScanData += "~"+GetNextScreenPropertyData();
                        // No ReleaseUi call here, so the hold count stays positive and the app is
                        // not closed.
                        container_.ReStartMain("ReviewPage", reviewScanData, false);
                }
                else
                {
                    ReleaseUi();
                }
            }
            else
            {
                ReleaseUi();
            }
        }

        #endregion

        #region IControllerClient Members

        /// <summary>
        /// Stores the container used by every callback and by ReleaseUi, and shares it with the
        /// property manager.
        /// </summary>
        public void Initialize(IActivityContainer container)
        {
            container_ = container;
            Common.Property.SytatiaPropertyManager.Instance.SetActivityContainer(container_);
        }

        public String ScreenName
        {
            get { return screenName_; }
        }

        public Control ControlObject
        {
            get { return this; }
        }

        public void OnScreenShown(String data)
        {
            // do nothing for that now
        }

        public void OnResetScreen(String data)
        {
            ClearContents();
        }

        public void OnBackToScreen(String data)
        {
            container_.SetCurrentHelpContext(ScreenName);
            // Shows the generic wait dialog whenever the screen is returned to.
            container_.ShowBusyDialog(true, "LBL_FILE_GENERIC_WAIT");
        }

        void ClearContents()
        {
        }

        public bool OnScreenHide()
        {
            // do nothing for that now
            return true;
        }

        public void OnScreenDestroy()
        {
            // do nothing for that now.
        }

        /// <summary>
        /// Starts a scan with the given settings. Only when the error code reads 0 (null counts as
        /// 0) does it disable the close button and show busy text; otherwise it does nothing more.
        /// </summary>
        void DoScan(String data)
        {
            // start the scan
            guiController_.Invoke("invokeFwApi", "MODULE_SCAN.StartScan", data);

            // check the error code
            int err = Convert.ToInt32(guiController_.Invoke("getLastErrorCode"));
            if (err == 0)
            {
                // disable the close button until we finished our work
                guiController_.Invoke("disableCloseButton", 1);

                // update the user we are still busy working!
                container_.ShowBusyText(true, "LBL_FILE_GENERIC_WAIT");
            }
        }

        void container_PopupClosed(object sender, FWEventArgs e)
        {
            // Unsubscribing with a new delegate instance works because delegate equality compares
            // the target and the method. It runs first, so the handler fires once per
            // subscription.
            container_.PopupClosed -= new FWEventHandler(container_PopupClosed);

            if (String.Compare(e.EventId, "SCAN_ANOTHER_DIALOG") == 0)
            {
                string curSaveSettings = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as String;
                if (curSaveSettings == null)
                    curSaveSettings = "";

                String rescanData;
                // check which button the user pressed
                if (e.EventData.Length > 0)
                {
                    // ScanComplete finishes the job with the save settings. ScanAnother sends
                    // rescanNeeded 0 and ScanAgain sends rescanNeeded 1, for example
                    // "<mode>1</mode><rescanNeeded>1</rescanNeeded>" followed by the settings. Any
                    // other value is ignored.
                    if (String.Compare(e.EventData, "ScanComplete") == 0)
                    {
                        guiController_.Invoke("invokeFwApi", "MODULE_SCAN.FinishScanJob", curSaveSettings);
                    }
                    else if (String.Compare(e.EventData, "ScanAnother") == 0)
                    {
                        rescanData = "<mode>1</mode><rescanNeeded>0</rescanNeeded>" + curSaveSettings;
                        DoScan(rescanData);
                    }
                    else if (String.Compare(e.EventData, "ScanAgain") == 0)
                    {
                        rescanData = "<mode>1</mode><rescanNeeded>1</rescanNeeded>" + curSaveSettings;
                        DoScan(rescanData);
                    }
                }
            }
        }

  

        /// <summary>
        /// Builds the Properties XML for ReviewPage. presetProperties_ is inserted as raw XML,
        /// while the other string values are encoded; presetchanged is always False and action is
        /// always OPEN_EXPLORER.
        /// </summary>
        private String GetNextScreenPropertyData()
        {
            string activeScreenData = "<Properties>";
            activeScreenData += presetProperties_;

            activeScreenData += String.Format("<presetimage>{0}</presetimage>", IconIdPath.EncodeForXml(this.presetPrevIcon_));
            activeScreenData += String.Format("<presetname>{0}</presetname>", IconIdPath.EncodeForXml(this.presetName_));
            activeScreenData += String.Format("<presetchanged>{0}</presetchanged>", false);
            activeScreenData += String.Format("<action>{0}</action>", "OPEN_EXPLORER");
            activeScreenData += String.Format("<isfactory>{0}</isfactory>", isPresetIsFactoryDefault_);
            activeScreenData += String.Format("<presetid>{0}</presetid>", IconIdPath.EncodeForXml(shortcutPresetId_));
            activeScreenData += String.Format("<presetType>{0}</presetType>", IconIdPath.EncodeForXml(presetType_));
            activeScreenData += "</Properties>";
            return activeScreenData;
        }
        #endregion

        #region IControllerClient Members


        public bool IsVisible
        {
            get
            {
                // Only Collapsed counts as hidden, so Hidden still reports true. Setting false
                // collapses the control.
                if (this.Visibility == Visibility.Collapsed)
                    return false;
                else
                    return true;
            }
            set
            {
                this.Visibility = (value == true ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        #endregion

        #region IControllerClient Members


        /// <summary>
        /// Returns null for every message and ignores the arguments.
        /// </summary>
        public object InvokeBL(String msg, params Object[] args)
        {

            return null;
        }

        #endregion

        /// <summary>
        /// Increments the hold count under the lock and always returns true.
        /// </summary>
        bool AddUi()
        {
            lock (uicountlock_)
            {
                uicount_++;
            }
            return true;
        }

        /// <summary>
        /// Every release that leaves the count at zero or below calls CloseApp, and it does so
        /// inside the lock.
        /// </summary>
        bool ReleaseUi()
        {
            lock (uicountlock_)
            {
                uicount_--;
                if (uicount_ < 1)
                {
                    container_.CloseApp();
                }
            }
            return true;
        }

    }
}
