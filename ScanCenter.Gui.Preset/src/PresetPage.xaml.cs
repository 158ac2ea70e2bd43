/*
 * A preset-selection screen: it connects to a scanning device, shows the device's factory presets
 * in one row and up to ten custom presets in a two-row grid, and hands the chosen preset to the
 * next screen. The constructor and Initialize wire in the controller and the activity container.
 * OnBackToScreen creates the data manager, UserControl_Loaded starts a connection and builds the
 * layout, and OnFrameworkCallback reacts to the connection result. Device choices arrive from the
 * container's device combo or its discovery popup and are compared against DeviceInfo_, the state
 * shared by all these paths. Preset buttons are tied to adapter entries through each item's
 * presetIndex_, which the layout code assigns and the selection code reads back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Controls.Primitives;
using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controls;
using Calterel.Gui.Controller;


namespace Calterel.Gui {
	/// <summary>
	/// Preset page 
	/// </summary>
	public partial class PresetPage : UserControl, IScreenActivity, IControlAdapter {
		/// <summary>
		/// Returned as ScreenName, used as the help context and passed to the data manager's
		/// Initialize.
		/// </summary>
		public const string screenName_	=	"PresetPage";
		/// <summary>
		/// Holds a &lt;Device&gt;&lt;name/&gt;&lt;ip/&gt;&lt;/Device&gt; fragment, raw combo text,
		/// the localized device-search label, or empty; a new selection reconnects only when it
		/// differs from this value.
		/// </summary>
		private string DeviceInfo_		=	""; 			

		/// <summary>
		/// Width of each custom-preset row; two rows of this width give the ten custom slots that
		/// CreateCustomPresetStack builds and UpdatePresetLayout fills.
		/// </summary>
		private const int MAX_PRESET_PER_LINE	=	5;
		/// <summary>
		/// When the sixth factory button is added, UpdatePresetLayout marks the row populated and
		/// turns on its horizontal scroll bar.
		/// </summary>
		private const int MAX_FACTORY_PRESET	=	6;

		//declarationsurs
		private IActivityContainer container_;
		private IController guiController_;
		private SytatiaScanDataManager dataManager_;
		private PresetAdapter presetAdapter_;
		
		/// <summary>
		/// Stops UpdatePresetLayout from adding more factory buttons; only ClearPresetLayout resets
		/// it.
		/// </summary>
		private bool isFactoryPresetPopulated_;
		/// <summary>
		/// True while customStack holds the two rows of hidden slot buttons; reset when the rows
		/// are replaced by the no-shortcut text, so the next custom preset rebuilds them.
		/// </summary>
		private bool isCustomStackCreated;
		/// <summary>
		/// Set by InvokeBL("UpdatePresetUI") and consumed by OnBackToScreen, which rebuilds the
		/// layout and clears it.
		/// </summary>
		private bool isPresetUpdated_;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="controller">controller_</param>
		public PresetPage(IController controller)
		{
			InitializeComponent();
			
			guiController_ = controller;

			// Hands the localizer the controller together with the names of the controller
			// commands it calls for strings, language, layout direction and unit system.
			LocalizeAdapter.Instance.Initialize(	guiController_, "getGuiString", "getAppLangCode", "isRtlLayout", "isMetricSystem");
			SytatiaPropertyManager.Instance.SetGuiController(guiController_); //Object model change
		}

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="container">container_</param>
		public void Initialize(IActivityContainer container)
		{
			// Initialize has to run before any screen callback, because those dereference
			// container_ without a null check.
			container_ = container;
			SytatiaPropertyManager.Instance.SetActivityContainer(container_);
			// Combo clicks and device picks from the container reach OnDeviceSelectionChanged
			// through this subscription.
			container_.ContainerControlChanged += new FWEventHandler( OnDeviceSelectionChanged);
		}

		/// <summary>
		/// ScreenName
		/// </summary>
		public string ScreenName
		{
			get { return screenName_; }
		}

		/// <summary>
		/// ControlObject
		/// </summary>
		public Control ControlObject
		{
			get { return this; }			
		}
        
		/// <summary>
		/// OnScreenShown
		/// </summary>
		/// <param name="data">data</param>
		public void OnScreenShown(string data)
		{			
			
		}

		/// <summary>
		/// OnBackToScreen
		/// </summary>
		/// <param name="data">data</param>
		public void OnBackToScreen(string data)
		{	
			container_.ShowContainerControl("DEVICE_LIST_COMBO", true);
			container_.SetCurrentHelpContext(ScreenName);
            
			// The data manager is created only on the first return to the screen.
			// UserControl_Loaded and the button handlers call it without a null check, so it has
			// to exist before they run.
			if(dataManager_ == null) { 
				string devName = guiController_.Invoke("getDeviceFreindlyName") as string;
				string devIP   = guiController_.Invoke("getDeviceIPAddress")   as string;
				// An empty IP is stored as "USB". For example, name "Scanner" with no IP gives
				// <Device><name>Scanner</name><ip>USB</ip></Device>.
				if(devIP.Length == 0) {
					devIP = "USB";
				}
				// devIP is never empty at this point, so only the name decides; with an empty name
				// DeviceInfo_ stays "" and the connected callback skips the last/selected device
				// calls.
				if(devName.Length > 0 && devIP.Length > 0) {
					DeviceInfo_ = "<Device>";
					DeviceInfo_ += string.Format("<name>{0}</name><ip>{1}</ip>",IconIdPath.EncodeForXml(devName),IconIdPath.EncodeForXml(devIP));
					DeviceInfo_ += "</Device>";
				}
                
				dataManager_ = new SytatiaScanDataManager();
				dataManager_.Initialize( guiController_ , devName, screenName_, this);
			}
			// The rebuild requested through InvokeBL is done here, once the screen is shown again.
			if(isPresetUpdated_)
			{
				UpdatePresetLayout();
				SetCurrentSelection(); //reselect the same preset
				isPresetUpdated_ = false;
			}
			
			//enable close button
			this.button_next.IsEnabled = true;
			this.button_next.DisableAcceleration = false;
			this.button_delete.DisableAcceleration = false;
			
			// Passes 0, the value this page uses whenever it is idle; the ConnectDevice overloads
			// pass 1 while a connection is starting.
			guiController_.Invoke("disableCloseButton",0);
		}

		/// <summary>
		/// OnResetScreen
		/// </summary>
		/// <param name="data">data</param>
		public void OnResetScreen(string data)
		{
		}

		/// <summary>
		/// OnScreenHide
		/// </summary>
		/// <returns>bool</returns>
		public bool OnScreenHide()
		{
			this.button_next.IsEnabled = false;
			this.button_next.DisableAcceleration = true;		
			this.button_delete.DisableAcceleration = true;
			
			return true;
		}

		/// <summary>
		/// OnScreenDestory
		/// </summary>
		public void OnScreenDestroy()
		{
		}
		
		/// <summary>
		/// cmdId is split on the command separator: the second token is the command and the third
		/// its argument. For example, "X", "ConnectionStatus", "Connected" gives cmd
		/// "ConnectionStatus" and arg0 "Connected"; missing tokens become "" and match nothing.
		/// </summary>
		public void OnFrameworkCallback(string cmdId, string data) {
			string[] cmds = cmdId.Split(CmdContants.cmdSeparator,StringSplitOptions.RemoveEmptyEntries);
			string cmd  = cmds.Length > 1 ? cmds[1] : "";
			string arg0 = cmds.Length > 2 ? cmds[2] : "";
			
			// Flag string passed to FormatDeviceList: "1" after a connection or when no device is
			// remembered, "0" after result 2 of the failure box, "" otherwise.
			string enableAll = "";
			if (cmd.Equals ("ConnectionStatus")) {
				if (arg0.Equals ("Connected")) {
					if(dataManager_ != null) { 
						dataManager_.setDeviceConnectionStatus(true);
						container_.ShowBusyDialog(false, "");
						EnableContainersControls(true);
						EnableScreenControls(true);
						// The remembered device is stored only when DeviceInfo_ is non-empty; a
						// "true" reply from SetSelectedDevice means the device changed, so the
						// presets are reloaded.
						if(DeviceInfo_.Length > 0) {
							guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetLastSelectedDevice", DeviceInfo_);
							string ret = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetSelectedDevice", DeviceInfo_) as string;
							if(ret != null && ret.Equals("true",StringComparison.InvariantCultureIgnoreCase)) {
								//device has been changed. So refresh presets
								ReloadPresetLayout();
							}
						}
						enableAll = "1";
						
						container_.UpdateTitleText(true);
						
						// data must be XML whose root text is "true" or "false"; XDocument.Parse
						// throws on non-XML and Convert.ToBoolean throws on any other text.
						XDocument doc = XDocument.Parse(data);
						if(doc!=null && doc.Root != null){
						  bool isProcessedSupported = Convert.ToBoolean( doc.Root.Value);
						  if(!isProcessedSupported && container_ != null){
							container_.ShowToast(dummyLabel, "HELP_DRIVER_UPDATE_NEEDED"); // Shows Driver incompatibility message
						  }
						}
					}
					
					button_next.DisableAcceleration = false;
					button_delete.DisableAcceleration = false;
					guiController_.Invoke("disableCloseButton",0);
					
				} else if (arg0.Equals ("Failed")) {
					// On failure the page is dimmed and a message box offers choices; both the
					// busy dialog and the title are reset before the answer is handled.
					if(dataManager_ != null) { 
						dataManager_.setDeviceConnectionStatus(false);
						
						container_.ShowBusyDialog(false, "");
						container_.IsOpaqued = true;
						 
						object result = guiController_.Invoke("showMsgBox", "ERRORTITLE_DEVICE_DISCONNECTED" , "ERRORSTRING_DEVICE_DISCONNECTED" , 53);
						container_.UpdateTitleText(false);
						Int32 ret = Convert.ToInt32(result);
						// Result 4 starts a new connection to the same device and keeps the busy
						// dialog up.
						if(ret == 4) { //Retry
							container_.ShowBusyDialog(true, "LBL_FILE_CONNECTING_WAIT");
							ConnectDevice();
						} else if(ret == 2){
							EnableContainersControls(true);
							EnableScreenControls(true);
							container_.IsOpaqued = false;
							this.button_next.IsEnabled = false;
							guiController_.Invoke("disableCloseButton",0);
							enableAll = "0";
							//Ensure no last selected exists
							DeviceInfo_ = string.Empty;
						}
					}
				}
				// For every connection status the combo is refreshed; an empty remembered list
				// puts the search label into DeviceInfo_ and forces enableAll to "1".
				string deviceList = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.GetLastSelectedDeviceList" , "") as string;
				if(deviceList.Length < 1) {
					DeviceInfo_ = SytatiaPropertyManager.Instance.GetLocalString("LBL_LAUNCH_DEV_SEARCH_SCRN");
					enableAll = "1";
				}
				string deviceListXml = guiController_.Invoke("FormatDeviceList", deviceList,enableAll) as string;
				container_.UpdateContainerControl("DEVICE_LIST_COMBO", deviceListXml);
			}
		}
		
		/// <summary>
		/// A combo click whose text equals the localized search label opens the discovery popup;
		/// other events that carry data are read as a device identity of the form "name:ip".
		/// </summary>
		private void OnDeviceSelectionChanged(object sender, FWEventArgs e){
			if((e.EventId.Equals("DEVICE_LIST_COMBO_CLICK",StringComparison.InvariantCultureIgnoreCase))) {
				string dev_to_disc = SytatiaPropertyManager.Instance.GetLocalString("LBL_LAUNCH_DEV_SEARCH_SCRN");
				if(e.EventData.Equals(dev_to_disc)) {
					//discover device
					container_.PopupClosed += new FWEventHandler(container_OnPopupClosed);
					DeviceInfo_ = e.EventData;
					container_.ShowPopupDialog("DEVICE_SELECTION_DIALOG",true,"","LBL_DEV_SEARCH_SCRN_NAME");
					return;
				}
			} else if(e.EventData.Length > 0) {
				string deviceIdentity = e.EventData;
				string[] arr = deviceIdentity.Split(':');
				string newDeviceInfo = ""; 
				if(arr.Length == 2 && arr[0].Length > 0 && arr[1].Length > 0) {
					newDeviceInfo += "<Device>";
					newDeviceInfo += string.Format("<name>{0}</name><ip>{1}</ip>",IconIdPath.EncodeForXml(arr[0].Trim()),IconIdPath.EncodeForXml(arr[1].Trim()));
					newDeviceInfo += "</Device>";
				} else {
					newDeviceInfo += e.EventData;
				}
				
				// Reconnects only when the parsed identity differs from the current one; a
				// repeated pick of the same device does nothing.
				if(!newDeviceInfo.Equals(DeviceInfo_)) {
					string dev_to_disc = SytatiaPropertyManager.Instance.GetLocalString("LBL_LAUNCH_DEV_SEARCH_SCRN");
					if(newDeviceInfo.Equals(dev_to_disc)) {
						//device selected
						container_.PopupClosed += new FWEventHandler(container_OnPopupClosed);
						container_.ShowPopupDialog("DEVICE_SELECTION_DIALOG",true,"","LBL_DEV_SEARCH_SCRN_NAME");
						return;
					}
					// The busy dialog stays up until the ConnectionStatus callback hides it.
					container_.ShowBusyDialog(true, "LBL_FILE_CONNECTING_WAIT");
					DeviceInfo_ = newDeviceInfo;
					ConnectDevice(newDeviceInfo);
				}
			}
		}

		/// <summary>
		/// Only Collapsed counts as not visible, so Hidden still reads as true.
		/// </summary>
		public Boolean IsVisible {
			get { return Visibility != Visibility.Collapsed; }
			set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}
		
		/// <summary>
		/// Invoke
		/// </summary>
		/// <param name="msg">msg</param>
		/// <param name="args">args</param>
		/// <returns>object</returns>
		public object InvokeBL( string msg,  params object[] args)
		{
			// The only message handled is "UpdatePresetUI", compared case-insensitively; it just
			// sets the flag, and the method always returns null.
			if(msg.Equals("UpdatePresetUI", StringComparison.InvariantCultureIgnoreCase))
			{
				isPresetUpdated_ = true;
			}
			return null;
		}
		
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// When not connected, a connection is started and the layout is built whatever the
			// result, so the preset buttons exist before any connection status arrives.
			if(!dataManager_.isDeviceConnected()) {
				container_.ShowBusyDialog(true, "LBL_FILE_CONNECTING_WAIT");
				bool ret = ConnectDevice() ;
				
				CreatePresetLayout();
				// On false the busy dialog is dropped and discovery opens. Setting DeviceInfo_ to
				// the search label makes any device picked afterwards count as a change and
				// connect.
				if(!ret) {
					container_.ShowBusyDialog(false, "");
					EnableContainersControls(true); //no connection started: the device combo opens the search again
					container_.PopupClosed += new FWEventHandler(container_OnPopupClosed);
					DeviceInfo_ = SytatiaPropertyManager.Instance.GetLocalString("LBL_LAUNCH_DEV_SEARCH_SCRN");
					container_.ShowPopupDialog("DEVICE_SELECTION_DIALOG",true,"","LBL_DEV_SEARCH_SCRN_NAME");
				}
			}
		}
		
		/// <summary>
		/// The handler unsubscribes itself on every close. This works because delegates for the
		/// same target and method compare equal, so each caller of ShowPopupDialog has to subscribe
		/// again.
		/// </summary>
		private void container_OnPopupClosed(object sender, FWEventArgs e) {	
			guiController_.Invoke("disableCloseButton",0);
			container_.PopupClosed -= new FWEventHandler(container_OnPopupClosed);
			if(e.EventId.Equals("DEVICE_SELECTION_DIALOG")) {
				WorkerPool.CancelQueues();
				// After a cancelled discovery, the combo is enabled only if a device is connected;
				// if no device is remembered, the page is marked disconnected with Next off but
				// the combo stays enabled.
				if(e.EventData.Equals("DiscoveryCancel")) {
					string deviceList = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.GetLastSelectedDeviceList" , "") as string;
					string enableAll = "0";
					if(dataManager_.isDeviceConnected()) {
						enableAll = "1";
					}
					if(deviceList.Length == 0) {
						dataManager_.setDeviceConnectionStatus(false);
						this.button_next.IsEnabled = false;
						enableAll = "1";
					}
					string deviceListXml = guiController_.Invoke("FormatDeviceList", deviceList,enableAll) as string;
					container_.UpdateContainerControl("DEVICE_LIST_COMBO", deviceListXml);
				} else if(e.EventData.Equals("DiscoverySelect")) {
					// ExtraData carries the chosen identity; a different device connects, while
					// the same device only refreshes the combo with everything enabled.
					if( !e.ExtraData.Equals(DeviceInfo_) ) {
						DeviceInfo_ = e.ExtraData;
						container_.ShowBusyDialog(true, "LBL_FILE_CONNECTING_WAIT");
						ConnectDevice(e.ExtraData);
					} else {
						string deviceList = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.GetLastSelectedDeviceList" , "") as string;
						string deviceListXml = guiController_.Invoke("FormatDeviceList", deviceList,"1") as string;
						container_.UpdateContainerControl("DEVICE_LIST_COMBO", deviceListXml);
					}
				}
			}
		}
		
		/// <summary>
		/// Reconnects to the data manager's current device. It locks the buttons, their
		/// accelerators, the combo, help and close before starting; the Connected callback or
		/// result 2 of the failure box turns them back on.
		/// </summary>
		private bool ConnectDevice() {
			this.button_next.DisableAcceleration = true;
			this.button_delete.DisableAcceleration = true;
			EnableScreenControls(false);
			EnableContainersControls(false);
			
			guiController_.Invoke("disableCloseButton",1);
			return dataManager_.connectDevice();
		}
		
		/// <summary>
		/// Connects to a chosen identity; unlike the overload above, it leaves button accelerators
		/// unchanged.
		/// </summary>
		private bool ConnectDevice( string DeviceIdentity) {
			EnableScreenControls(false);
			EnableContainersControls(false);			
			
			guiController_.Invoke("disableCloseButton",1);
			return dataManager_.connectDevice( DeviceIdentity);
		}
		
		private void EnableScreenControls(bool enable) {
			//dislabing scanscreen controls explicitly
			this.button_next.IsEnabled = enable;
			this.button_delete.IsEnabled = enable;
		}
		
		private void EnableContainersControls(bool enable) {
			//container controls
			 container_.EnableContainerControl("DEVICE_LIST_COMBO" , enable);
			 container_.EnableContainerControl("HELP_BUTTON" , enable);
		}
		
		/// <summary>
		/// CreatePresetLayout
		/// </summary>
		private void CreatePresetLayout()
		{
			if(presetAdapter_ == null)
			{
				string       presetData = dataManager_.GetPresetsData("", false);
				string presetIconsData  = dataManager_.GetPresetIcons();

				presetAdapter_ = PresetAdapter.Instance;
				presetAdapter_.Initialize( guiController_ , presetData , presetIconsData);
			}

			UpdatePresetLayout();
			SetCurrentSelection();//select back preset from where we left
		}
		
		/// <summary>
		/// Used after a device change. An existing adapter gets only new preset data, with icons
		/// kept; factory buttons are removed and custom buttons hidden so that UpdatePresetLayout
		/// refills them from scratch.
		/// </summary>
		private void ReloadPresetLayout()
		{
			if(presetAdapter_ == null)
			{
				presetAdapter_ = PresetAdapter.Instance;
				
				string       presetData = dataManager_.GetPresetsData("", false);
				string presetIconsData  = dataManager_.GetPresetIcons();

				presetAdapter_.Initialize(guiController_, presetData , presetIconsData);
			}
			else
			{
				string  presetData = dataManager_.GetPresetsData("", false);
				presetAdapter_.UpdatePresetInformation(presetData);

				ClearPresetLayout(true, true);
			}
			UpdatePresetLayout();
			SetCurrentSelection();
		}
		/// <summary>
		/// Highlights the adapter's current preset and enables Delete only for a custom preset; an
		/// unknown id leaves everything unchanged.
		/// </summary>
		private void SetCurrentSelection()
		{
			string curPresetId = presetAdapter_.GetCurrentSelectedPreset();

			PresetItem item = presetAdapter_.GetPresetItem(curPresetId);
			if(item == null) {
				return;
			}
			
			if(item.isFactory_) {
				button_delete.IsEnabled = false;
			}else {
				button_delete.IsEnabled = true;
			}
			
			SelectProperPreset(item, true);
		}
		
		/// <summary>
		/// Factory buttons are removed, while custom buttons are only collapsed, so the ten slots
		/// stay in place for reuse.
		/// </summary>
		private void ClearPresetLayout(bool factory, bool user)
		{
			if(factory)
			{		
				factoryStack.Children.Clear();
				isFactoryPresetPopulated_ = false;
			}
			if(user && isCustomStackCreated)
			{
				for (int index = 0; index < customStack.Children.Count; index++)
				{
					StackPanel userstk = customStack.Children[index] as StackPanel;
					if(userstk != null)
					{
						for(int i = 0; i < userstk.Children.Count; i++)
						{
							SytatiaImageButton cButton = userstk.Children[i] as SytatiaImageButton;
							if(cButton != null)
								cButton.Visibility = Visibility.Collapsed;
						}
					}
				}
			}
		}
		/// <summary>
		/// Walks the adapter's map in its enumeration order. Unindexed factory items get a new
		/// button and the next row position; custom items fill slots in order; the slot index is
		/// written back to the adapter.
		/// </summary>
		private void UpdatePresetLayout()
		{
			if(presetAdapter_ == null)
				return;

			Dictionary<string,PresetItem> map = presetAdapter_.GetPresetIdItemMap();

			Dictionary<string, PresetItem>.Enumerator enums = map.GetEnumerator();

			int customCount = 0;
			int index = 0;
			int defaultLeftMargin = 8;
			while(enums.MoveNext())
			{
				PresetItem pitem = enums.Current.Value;

				int leftMargin = 14;
				if(pitem.isFactory_ == true)
				{
					// A new factory button is created only for an unindexed item while the row has
					// room and is not yet populated; every other factory item is assumed to own
					// the button at presetIndex_, which is just deselected.
					if(pitem.presetIndex_ < 0 && (factoryStack.Children.Count <= MAX_FACTORY_PRESET) && (isFactoryPresetPopulated_ == false))
					{
						SytatiaPresetButton pbutton = new SytatiaPresetButton();
						pbutton.ButtonImage     = pitem.presetImage_;
						pbutton.ButtonText      = pitem.presetName_;
						pbutton.ButtonId        = enums.Current.Key;
						pbutton.IsSelected      = false;
						pbutton.SetControlAdapter(this);

						// The first factory button gets a left margin of 8, each later one 8 + 14
						// = 22.
						leftMargin = index < 1 ? 0 : 14;
						pbutton.Margin = new Thickness(defaultLeftMargin + leftMargin, 0 , 0, 0);
						factoryStack.Children.Add(pbutton);

						// Stores the button's row position so SelectProperPreset can find it
						// later.
						presetAdapter_.SetPresetIndex(enums.Current.Key, index++);

						if(index == MAX_FACTORY_PRESET)
						{
							isFactoryPresetPopulated_ = true;
							
							this.factoryStackScrlVr.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
						}
					}
					else
					{
						SytatiaPresetButton pbutton = factoryStack.Children[pitem.presetIndex_] as SytatiaPresetButton;
						
						pbutton.IsSelected = false;
					}
				}
				else
				{
					if(pitem.isFactory_ == false)
					{
						// Only the first ten custom items get a slot; later ones are not shown.
						if(customCount < 10)
						{
							if(!isCustomStackCreated)
							{
								CreateCustomPresetStack();
							}
							// Slot 7 goes to row 1, column 2. For 0–4 the column equals the count
							// and for 5–9 the modulo gives 0–4, so both branches equal customCount
							// % 5.
							int uindex = customCount / MAX_PRESET_PER_LINE;
							int pindex = 0;
							if(customCount > 4)
							{
								pindex = customCount % MAX_PRESET_PER_LINE;
							}
							else
							{
								pindex = customCount;
							}
							SytatiaPresetButton pbutton = (customStack.Children[uindex] as StackPanel).Children[pindex] as SytatiaPresetButton;
							pbutton.ButtonImage = pitem.shortcutIcon; //we should use new(small) icon for custom presets
							pbutton.ButtonText = pitem.presetName_;
							pbutton.ButtonId   = enums.Current.Key;
							pbutton.IsSelected	= false;
							pbutton.UpdateLayout();
							pbutton.Visibility = Visibility.Visible;
							presetAdapter_.SetPresetIndex(enums.Current.Key, customCount++);                      
						}
					}
				}
			}

			//Adjust previous saved state
			for (; customCount > 0 && customCount != 10; customCount++)
			{
				// Hides the slots after the last filled one; with three custom presets, slots 3 to
				// 9 are collapsed. With none the loop is skipped, because the rows are replaced
				// below.
				int pindex = 0;
				int uindex = customCount / MAX_PRESET_PER_LINE;
				if(customCount > 4)
				{
					pindex = customCount % MAX_PRESET_PER_LINE;
				}
				else
				{
					pindex = customCount;
				}

				SytatiaPresetButton pbutton = (customStack.Children[uindex] as StackPanel).Children[pindex] as SytatiaPresetButton;
				pbutton.Visibility = Visibility.Collapsed;
			}

			// With no custom presets the rows give way to two help texts, the stack flag is reset
			// so the next custom preset rebuilds the slots, and Delete is hidden.
			if( presetAdapter_.GetCustomPresetCount() == 0)
			{
				customStack.Children.Clear();
                isCustomStackCreated = false;
				
				HtmlTextBox noShortcut = new HtmlTextBox();
				noShortcut.HtmlText = "HELP_NO_SHORTCUT";
				
				HtmlTextBox customGuide = new HtmlTextBox();
				customGuide.HtmlText = "HELP_SHORTCUT_INSTRUCTION";
				
				noShortcut.LineSpacing = customGuide.LineSpacing = 0;
				noShortcut.Width = customGuide.Width = 444;
				noShortcut.Margin   =  new Thickness( 0 , 10 , 0 , 0);
				customGuide.Margin  =  new Thickness( 0 , 15 , 0 , 0); 
				
				customStack.Children.Add(noShortcut);
				customStack.Children.Add(customGuide);
                
                button_delete.Visibility = Visibility.Collapsed;
			}
			else
			{
				button_delete.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// CreateCustomPresetStack
		/// </summary>
		private void CreateCustomPresetStack()
		{
			// Builds two horizontal rows of five collapsed buttons, opening a new row at counts 0
			// and 5; the first button of a row gets margin 8 and each other one 22.
			int customCount = 0;
			int defaultLeftMargin = 8;
			customStack.Children.Clear();
			for (; customCount != MAX_PRESET_PER_LINE * 2; customCount++)
			{
				int leftMargin = 14;
				SytatiaPresetButton pbutton = new SytatiaPresetButton();
				pbutton.SetControlAdapter(this);
				if((customCount % MAX_PRESET_PER_LINE) == 0)//0,5
				{
					StackPanel stk = new StackPanel();                    
					stk.Width = 444;
					stk.Height = 110;
					stk.HorizontalAlignment = HorizontalAlignment.Center;
					stk.Orientation = Orientation.Horizontal;
					stk.Background = new SolidColorBrush(Colors.Transparent);
					pbutton.Margin = new Thickness(defaultLeftMargin,0,0,0);
					customStack.Children.Add(stk);

					leftMargin = 0;
				}

				pbutton.Margin = new Thickness(defaultLeftMargin+leftMargin , 0 , 0, 0);
				int index = customCount / MAX_PRESET_PER_LINE;
				pbutton.Visibility = Visibility.Collapsed;
				(customStack.Children[index] as StackPanel).Children.Add(pbutton);
			}

			// The loop always ends at ten, so the flag is always set here.
			if(customCount == (MAX_PRESET_PER_LINE * 2))
			{
				isCustomStackCreated = true;
			}
		}

		/// <summary>
		/// A negative index does nothing. A factory index is the child position in the row, and a
		/// custom index maps to a row and column as in the layout (6 gives row 1, column 1).
		/// Selecting also sends the preset type to the framework.
		/// </summary>
		private void SelectProperPreset(PresetItem item, bool select)
		{
			int index = item.presetIndex_;
			if(index < 0)
				return;

			if(item.isFactory_)
			{
				(factoryStack.Children[index] as SytatiaPresetButton).IsSelected = select;
			}
			else
			{
				int matrixRowIndex = index / MAX_PRESET_PER_LINE;
				int matrixColIndex = index % MAX_PRESET_PER_LINE;

				StackPanel stk = customStack.Children[matrixRowIndex] as StackPanel;

				SytatiaPresetButton pbutton = stk.Children[matrixColIndex] as SytatiaPresetButton;

				pbutton.IsSelected = select;
			}

			if(select)
			{
				guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetSelectedPresetType" , item.presetType_);
			}
		}

		/// <summary>
		/// OnBeforeClick
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		/// <returns>bool</returns>
		public bool OnBeforeClick(object sender, EventArgs args)
		{
			return false;
		}

		/// <summary>
		/// OnItemClick
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		/// <returns>bool</returns>
		public bool OnItemClick(object sender, EventArgs args)
		{
			// A click on the preset that is already selected changes nothing. Otherwise the old
			// one is deselected in the adapter and on screen, and the new one is selected and its
			// type sent; Delete stays enabled unless the item is factory. The click always counts
			// as consumed.
			bool isConsumed = true;

			SytatiaPresetButton nbutton = sender as SytatiaPresetButton;
			if(nbutton != null)
			{
				string curPresetId = presetAdapter_.GetCurrentSelectedPreset();
				if(!curPresetId.Equals(nbutton.ButtonId))
				{
					presetAdapter_.SelectPreset(curPresetId, false);

					PresetItem curPresetItem = presetAdapter_.GetPresetItem(curPresetId);
					SelectProperPreset(curPresetItem, false);

					presetAdapter_.SelectPreset(nbutton.ButtonId, true);

					PresetItem item = presetAdapter_.GetPresetItem(nbutton.ButtonId);

					if(item != null) {
						guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetSelectedPresetType" , item.presetType_);
					}

					if(item != null && item.isFactory_)
						button_delete.IsEnabled = false;
					else
						button_delete.IsEnabled = true;
				}
			}

			return isConsumed;
		}
		
		/// <summary>
		/// GetScreenData
		/// </summary>
		/// <returns>string</returns>
		private string GetScreenData()
		{
			// Builds the XML handed to MainPage: the device element appears only once a data
			// manager exists, and the preset element only when the current preset resolves to an
			// item.
			string ret = "<ScreenData>" + Environment.NewLine;
			//Device Info
			
			if(dataManager_ != null) {
				ret += "<DeviceData>" + Environment.NewLine;
				
				ret += string.Format("<Device name=\"{0}\" ip=\"{1}\" type=\"{2}\" connected=\"{3}\"/>",
					dataManager_.GetDeviceName(),"", 
					dataManager_.DeviceType, dataManager_.isDeviceConnected());
				ret += Environment.NewLine;
				ret += "</DeviceData>" + Environment.NewLine;
			}
			if(presetAdapter_ != null) {
				string curSelectedPreset =	presetAdapter_.GetCurrentSelectedPreset();
				PresetItem item = presetAdapter_.GetPresetItem(curSelectedPreset);
				if(item != null) {
					ret += "<PresetData>" + Environment.NewLine;
					ret += string.Format("<CurrentPreset id=\"{0}\" isFactory=\"{1}\" mainIcon=\"{2}\" reviewIcon=\"{3}\" shortcutPrevIcon=\"{4}\" hasPreview=\"{5}\" presetType=\"{6}\"/>",
						curSelectedPreset,item.isFactory_, item.mainPageImage_, item.reviewPageImage_, item.shortcutPrevIcon, item.hasPreview_, item.presetType_);
					ret += Environment.NewLine;
					ret += string.Format("<CustomPreset count=\"{0}\"/>",presetAdapter_.GetCustomPresetCount());
					ret += Environment.NewLine;
					ret += "</PresetData>" + Environment.NewLine;
				}
			}
			ret += "</ScreenData>";
			return ret;
		}
		
		private void button_next_Click(object sender, RoutedEventArgs e)
		{
			// Navigation stops if the data manager's late validation fails.
			if(!dataManager_.CheckForLateValidations())
			{
				return;
			}
			
			if(container_ != null)
			{
				string screenData = GetScreenData();
				//Show multi page instruction dailog at every time if currentmode selected is multipage as NS-619
				string curPresetId = presetAdapter_.GetCurrentSelectedPreset();
				PresetItem item = presetAdapter_.GetPresetItem(curPresetId);
				// A preset of type "MPHOTO" shows the instruction box on every press and moves on
				// only for result 1.
				if(item != null && item.presetType_.Equals("MPHOTO")){
					object result = guiController_.Invoke("showMsgBox","MSGTITLE_MULTIPLE_PHOTO", "MSGSTRING_MULTIPLE_PHOTO_INSTRUCTION" , 33, "^[COLOR_MODE]^/multiphoto_instruction.png");
					Int32 dialogResult = Convert.ToInt32(result);
					if(dialogResult == 1){ //OK
						container_.MoveNextScreen("MainPage", screenData);
					}
				}else{
					container_.MoveNextScreen("MainPage", screenData);
				}
			}
		}

		private void button_delete_Click(object sender, RoutedEventArgs e)
		{			
			// Every result other than 7 deletes; the layout is refilled and the adapter's default
			// preset selected, because the deleted one can no longer stay selected.
			object result = guiController_.Invoke("showMsgBox" , "MSGTITLE_DELETE_SHORTCUT" , "MSGSTRING_DELETE_SHORTCUT" , 36);
			Int32 deleteResult = Convert.ToInt32(result);
			if (deleteResult == 7) { //No
				return;
			}
			string curPreset = presetAdapter_.GetCurrentSelectedPreset();
			presetAdapter_.RemovePreset(curPreset); //move items one position back
			UpdatePresetLayout();
			SelectDefaultPreset();
		}
		
		/// <summary>
		/// Selects the adapter's default preset in both the adapter and the UI; Delete is enabled
		/// only when that preset is custom.
		/// </summary>
		private void SelectDefaultPreset() {
			string defPreset = presetAdapter_.GetDefaultSelectedPreset();
			presetAdapter_.SelectPreset(defPreset, true);
			
			PresetItem item = presetAdapter_.GetPresetItem(defPreset);
			SelectProperPreset(item, true);
			if(item.isFactory_)
				button_delete.IsEnabled = false;
			else
				button_delete.IsEnabled = true;
			
		}
		
		/// <summary>
		/// Sends a &lt;PresetData&gt; element with isfactory and presetid; if the id is unknown,
		/// the element goes out empty, and nothing is sent without a controller.
		/// </summary>
		private void DeletePresetFromFW(string curPreset)
		{
			string presetData = "<PresetData>";
			PresetItem item = presetAdapter_.GetPresetItem(curPreset);
			if(item != null)
			{
				presetData += string.Format("<isfactory>{0}</isfactory><presetid>{1}</presetid>",item.isFactory_, curPreset);
			}
			presetData += "</PresetData>";
			if (guiController_ != null)
			{
				guiController_.Invoke("invokeFwApi", "MODULE_SCAN.DeletePreset" , presetData);
			}
		}
	}
}
