/*
 * Hosts a WPF main window that shows a sequence of screen controls created from registered type
 * names. It moves between them either instantly or through storyboards, and routes controller
 * callbacks to the current screen or to an open popup. Screens stay in activityStack_ and
 * HostContainerStack.Children in push order, and currentStackPointer_ marks the current one, so
 * screens past the pointer stay alive and a later forward move can reuse them. Screens and the
 * controller also show popups, message boxes, toasts, the busy overlay and taskbar progress from
 * here. A user close runs controller uninitialization on a background worker and cancels the
 * window close until the worker is done; CloseApp then closes the window for real.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using System.Security.Principal;
using System.Resources;
using Calterel.Gui.Common;
using Calterel.Gui.Controls;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controller;
using Calterel.Gui.Popups;
using Calterel.Gui.Common.Data;
using System.Windows.Interop;
using Calterel.App;
using System.Windows.Shell;
using System.Windows.Automation;
namespace Calterel.Gui
{
    public partial class HostContainer : Window, IActivityContainer, IPopupContainer
    {
        /// <summary>
        /// Raised only while the current screen is PresetPage and the device combo has a non-empty
        /// selected item. The click path sets EventId to "DEVICE_LIST_COMBO_CLICK", while the
        /// selection path leaves EventId unset, so listeners can tell the two apart.
        /// </summary>
        public event FWEventHandler ContainerControlChanged;
        private const int SHIFT_SIZE = 581;
        /// <summary>
        /// Command id given to the About item that HostContainer_Loaded adds to the system menu;
        /// OnWin32Event compares incoming menu commands against it.
        /// </summary>
        private const int ABOUT_SYSTEM_MENU_ID = 1000;
        // Current activity stack
        private int currentStackPointer_ = -1;
        private Storyboard MoveNextScreenAni;
        private Storyboard MovePrevScreenAni;
        /// <summary>
        /// Data from the last forward or backward move. It is kept here because the
        /// transition-completed handlers may only run when the storyboard ends, and they pass it to
        /// the screen then.
        /// </summary>
        private string screenData_ = "";
        /// <summary>
        /// Maps a screen id to an assembly-qualified type name such as
        /// "Calterel.Gui.PresetPage,ScanCenter.Gui.Preset". StartMain and MoveNextScreen resolve it
        /// with Type.GetType, so an unregistered id makes them return false.
        /// </summary>
        private Dictionary<string, string> controlTypeMap_;
        private IController guiController_;
        /// <summary>
        /// Newest screen on top, so ElementAt(0) is the last one pushed. The screen at pointer p
        /// (counted from the bottom, 0 = first pushed) is at index Count - (p + 1). With 3 screens
        /// and pointer 1, index 1 is the second screen pushed, and the third stays on the stack
        /// ahead of it.
        /// </summary>
        private Stack<IScreenActivity> activityStack_;
        private Image highlightedBullet_;
        /// <summary>
        /// The popup window currently shown modally, or null. ShowPopupDialog saves and restores it
        /// around a nested popup, and ShowCommonPopup(false) closes it and clears the field.
        /// </summary>
        private Window commonPopupWindow_;
        private Thickness busyBulletNormalSize_ = new Thickness(3);
        private Thickness busyBulletLargeSize_ = new Thickness(1);
        private bool isSilentMode_ = false;
        /// <summary>
        /// When true, Window_Closing treats a close as a user request and runs the cancel and
        /// uninitialize path. CloseApp, ReStartMain and a non-Cancel back move from the first
        /// screen set it false, so their close goes straight through.
        /// </summary>
        private bool isUserCloseClick_ = true;
        private bool isWindowClosing_ = false; //Indicates if the application is closing
        private bool processWndCloseEvent_ = false;  //Overrides the worker and indicates that the window close event should happen.
        private BackgroundWorker uninitWorker_ = null;
        private Toast currentToast;
        string currentHelpContext_ = string.Empty;
        /// <summary>
        /// Set after the first Loaded event, so the system menu items are inserted only once even
        /// if Loaded fires again.
        /// </summary>
        private bool firstTimeLoaded_ = false;
        /// <summary>
        /// Screen point worked out in ShowHelpErrorToast and read by toastWindow_Loaded, which can
        /// place the toast only once its Height is known.
        /// </summary>
        private Point pointToShowHelpToast;
        /// <summary>
        /// Popups that get framework callbacks and that ShowPopupDialog refuses to open a second
        /// time, keyed by dialog name. Only the device selection and About dialogs are added;
        /// OnClosePopup removes an entry by its event id.
        /// </summary>
        private Dictionary<string, IPopupDialog> popupMap_ = new Dictionary<string, IPopupDialog>();
        public event FWEventHandler PopupClosed;


        public HostContainer()
        {
            // The controller singleton must be fetched first: the localization adapter is set up
            // with the names of the controller methods it calls for strings, language code, layout
            // direction and unit system.
            guiController_ = GuiController.Instance;
            LocalizeAdapter.Instance.Initialize(guiController_, "getGuiString", "getAppLangCode", "isRtlLayout", "isMetricSystem");
            InitializeComponent();
            string title = "Scan Center";
            //Initialize the data from profile
            if (guiController_ != null)
            {

                // If the controller returns a device name, the title becomes the OEM application
                // name (or "Scan Center" if that is missing), plus " : " and the device name when
                // it is non-empty. For example, OEM name "App" and device "S1" give "App : S1". If
                // no device name string comes back, the default title stays.
                Object obj = guiController_.Invoke("getDeviceFreindlyName");
                string appName = obj as String;
                if (null != appName)
                {
                    obj = guiController_.Invoke("getOemString", "ApplicationName");
                    title = obj as String;
                    if (title == null)
                        title = "Scan Center";

                    if (0 < appName.Length)
                    {
                        title = title + " : " + appName;
                    }
                }
                // The controller result is converted with Convert.ToInt32, and only the value 1
                // switches the whole window to right-to-left.
                if (1 == Convert.ToInt32(guiController_.Invoke("isRtlLayout")))
                {
                    this.FlowDirection = FlowDirection.RightToLeft;
                }

            }
            else
                return;
            // Reached only with a controller; without one the constructor returns earlier, and the
            // stack, type map, handlers and worker stay unset.
            Title = title;
            activityStack_ = new Stack<IScreenActivity>();
            controlTypeMap_ = new Dictionary<string, string>();

            // Fills the device combo before any screen exists, so the first screen already sees
            // the device list.
            FillDeviceList();
            // If animation is not disabled, search animation and configure call backs
            if (false == guiController_.GetFlag("disableanimation"))
            {
                // The storyboards are looked up only when animation is enabled. MoveNextScreen and
                // MovePrevious read the same flag again and call Begin on these fields, so the
                // flag must give the same answer later. Both storyboards animate
                // HostContainerStack, and their Completed handlers finish the screen transition.
                MoveNextScreenAni = LayoutRoot.Resources["MoveNextScreenAni"] as Storyboard;
                MovePrevScreenAni = LayoutRoot.Resources["MovePrevScreenAni"] as Storyboard;
                Storyboard.SetTarget(MoveNextScreenAni, HostContainerStack);
                Storyboard.SetTarget(MovePrevScreenAni, HostContainerStack);
                MoveNextScreenAni.Completed += new EventHandler(onMoveNextScreenAni_Completed);
                MovePrevScreenAni.Completed += new EventHandler(onMovePrevScreenAni_Completed);
            }


            this.Loaded += new RoutedEventHandler(HostContainer_Loaded);
            // Both device combo events pass through to ContainerControlChanged only while
            // PresetPage is current.
            sytatiaComboBoxDeviceList.SelectionChanged += new SelectionChangedEventHandler(DeviceList_SelectionChanged);
            sytatiaComboBoxDeviceList.Click += new RoutedEventHandler(sytatiaComboBoxDeviceList_Click);

            // create a background worker object for async close
            uninitWorker_ = new BackgroundWorker();
            // DoWork runs GuiController uninitialization off the UI thread; RunWorkerCompleted
            // then closes the window through CloseApp.
            uninitWorker_.DoWork += new DoWorkEventHandler(uninitWorker__DoWork);
            uninitWorker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uninitWorker__RunWorkerCompleted);
            // The help button, like the F1 command handler below, opens the topic stored by
            // SetCurrentHelpContext.
            help_button.BtnClickHandler += new EventHandler(help_button_BtnClickHandler);
        }

        private void help_button_BtnClickHandler(object sender, EventArgs e)
        {
            this.ShowHelp();// e.g. Quick Help
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ShowHelp();// e.g. F1 Key press
        }
        /// <summary>
        /// Opens the help topic for the context last given to SetCurrentHelpContext; that context
        /// is an empty string until a screen sets one.
        /// </summary>
        protected void ShowHelp()
        {
            SytatiaHelpManager.Instance.ShowHelpTopic(this.currentHelpContext_);
        }

        /// <summary>
        /// Forwards the new device selection as EventData, with no EventId, to
        /// ContainerControlChanged. It does nothing when the current screen is not PresetPage, when
        /// nothing is selected, or when the selected item's text is empty.
        /// </summary>
        protected virtual void DeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IScreenActivity currentActivity = GetCurrentActivity();
            if (null != currentActivity && currentActivity.ScreenName.Equals("PresetPage"))
            { 
                FWEventArgs args = new FWEventArgs();
                if (sytatiaComboBoxDeviceList.SelectedItem != null && sytatiaComboBoxDeviceList.SelectedItem.ToString().Length > 0)
                {
                    args.EventData = sytatiaComboBoxDeviceList.SelectedItem.ToString();
                    if (null != ContainerControlChanged)
                    {
                        ContainerControlChanged(sender, args);
                    }
                }
            }
        }


        /// <summary>
        /// Same checks as DeviceList_SelectionChanged, but the event carries EventId
        /// "DEVICE_LIST_COMBO_CLICK", so listeners can tell a click from a change of selection.
        /// </summary>
        protected void sytatiaComboBoxDeviceList_Click(object sender, RoutedEventArgs e)
        {
            IScreenActivity currentActivity = GetCurrentActivity();
            if (null != currentActivity && currentActivity.ScreenName.Equals("PresetPage"))
            { 
                FWEventArgs args = new FWEventArgs();
                if (sytatiaComboBoxDeviceList.SelectedItem != null && sytatiaComboBoxDeviceList.SelectedItem.ToString().Length > 0)
                {

                    args.EventData = sytatiaComboBoxDeviceList.SelectedItem.ToString();
                    args.EventId = "DEVICE_LIST_COMBO_CLICK";
                    if (null != ContainerControlChanged)
                    {
                        ContainerControlChanged(sender, args);
                    }
                }
            }
        }
        /// <summary>
        /// Runs only on the first load and never in silent mode, where the window has no border or
        /// system menu in use. It hooks Win32 messages so the added About item reaches
        /// OnWin32Event.
        /// </summary>
        private void HostContainer_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isSilentMode_ && !this.firstTimeLoaded_)
            {
                // Add "About .. " to the system menu.
                Win32Helper.AddWin32Handler(this, OnWin32Event);
                Win32Helper.InsertSystemMenu(this, true, 5, 0, "", "", "");

                string menuAboutWithAccelerator = LocalizeAdapter.Instance.getLocalString("LBL_ABOUT");
                string menuAbout = menuAboutWithAccelerator;
                // Builds two labels: one keeps the leading '&' accelerator marker and one drops
                // it. If the localized label is "&About" and the product name is "App", the two
                // strings become "&About App" and "About App".
                if (menuAbout.StartsWith("&"))
                {
                    menuAbout = menuAbout.Remove(0, 1);
                }

                menuAboutWithAccelerator += " ";
                menuAbout += " ";
                string productName = guiController_.Invoke("getOemString", "ApplicationName") as String;
                if (productName != null)
                {
                    menuAboutWithAccelerator += productName;
                    menuAbout += productName;
                }
                // The About item carries ABOUT_SYSTEM_MENU_ID, so OnWin32Event can route its
                // command to ShowAboutDialog.
                Win32Helper.InsertSystemMenu(this, false, 6, ABOUT_SYSTEM_MENU_ID, "/icmd=ShowAbout", menuAboutWithAccelerator, menuAbout);
            }
            this.firstTimeLoaded_ = true;
            
        }

        /// <summary>
        /// Switches between a small borderless transparent window with only the busy indicator and
        /// the full bordered layout with its background image. Any exception is swallowed, and the
        /// settings after the failing line are then not applied.
        /// </summary>
        private void SetSilentMode(bool isSilent)
        {
            try{
            // WPF accepts AllowsTransparency true only with WindowStyle None, so silent mode sets
            // the style first and normal mode clears transparency before restoring the border.
            // AllowsTransparency also cannot change once the window has been shown, which is why
            // ReStartMain sets silent mode before Show.
            if (isSilent)
            {
                WindowStyle = System.Windows.WindowStyle.None;
                AllowsTransparency = true;
                this.Background = new SolidColorBrush(Colors.Transparent);
                ControlsContainer.Visibility = Visibility.Hidden;
                LayoutRoot.Width = 160;
                LayoutRoot.Height = 120;
                StackPanelContainer.Height = 120;
                StackPanelContainer.Width = 140;
                StackPanelContainer.Margin = new Thickness(0);
                waitTxtLabel.Margin = new Thickness(0,90,0,0);
                // In silent mode the dimming overlay uses alpha 64 instead of the normal 128, over
                // a transparent window.
                opaqueWindow.Background = new SolidColorBrush(Color.FromArgb(64, 0, 0, 0));
            }
            else
            {
                AllowsTransparency = false;
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                ControlsContainer.Visibility = Visibility.Visible;
                LayoutRoot.Width = 580;
                LayoutRoot.Height = 600;
                StackPanelContainer.Height = 444;
                StackPanelContainer.Width = 444;
                StackPanelContainer.Margin = new Thickness(68,132,0,0);
                waitTxtLabel.Margin = new Thickness(0,98,0,0);
                opaqueWindow.Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));

                // The background image is set only in normal mode, through the property manager's
                // localized image lookup; if the brush is null the current background stays.
                ImageBrush theBrush =
                    new ImageBrush(SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/^[FLOW_DIR]^/sc_backgtround.png"));

                if (theBrush != null)
                {
                    this.Background = theBrush;
                }
            }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the controller for the device list and passes the returned string to the combo
        /// unparsed. An empty string leaves the combo as it is.
        /// </summary>
        private void FillDeviceList()
        {
            string ret = (string)guiController_.Invoke("getDeviceList", "0");
            if (ret.Length > 0)
            {
                this.sytatiaComboBoxDeviceList.PopulateControlData(ret);
            }
        }

        /// <summary>
        /// Returns the screen at currentStackPointer_, using the index rule described at
        /// activityStack_, or null when the stack is empty. Screens ahead of the pointer are never
        /// returned.
        /// </summary>
        public IScreenActivity GetCurrentActivity()
        {
            int i = (activityStack_.Count - (currentStackPointer_ + 1));
            if (activityStack_.Count > 0)
                return activityStack_.ElementAt(i);
            return null;
        }


        /// <summary>
        /// Write-only: adds the value to the window's left margin, so with Left 0, setting 100
        /// gives Left 100. MovePrevAmt subtracts in the same way.
        /// </summary>
        public int MoveNextAmt
        {
            set
            {
                Thickness margin = this.Margin;
                margin.Left += value;
                this.Margin = margin;
            }
        }

        public int MovePrevAmt
        {
            set
            {
                Thickness margin = this.Margin;
                margin.Left -= value;
                this.Margin = margin;
            }
        }

        /// <summary>
        /// Setting applies the silent or normal layout at once through SetSilentMode; reading is
        /// limited to the assembly.
        /// </summary>
        public bool IsSilentMode
        {
            internal get { return isSilentMode_; }
            set 
            {
                isSilentMode_ = value;
                SetSilentMode(value);
            }
        }

        /// <summary>
        /// The first registration wins: an existing name is left unchanged and false is returned.
        /// The lookup relies on KeyNotFoundException to detect a missing key.
        /// </summary>
        public bool RegisterType(string name, string type)
        {
            string valueInMap;
            try
            {
                valueInMap = controlTypeMap_[name];
                //Type key exist
                return false;
            }
            catch(KeyNotFoundException)
            {
            }

            //Key not exist
            controlTypeMap_[name] = type;
            return true;
        }

        /// <summary>
        /// Returns true only when the name was registered and is now removed; an unknown name
        /// returns false.
        /// </summary>
        public bool UnRegisterType(string name)
        {
            string valueInMap;
            try
            {
                valueInMap = controlTypeMap_[name];
                controlTypeMap_.Remove(name);
                return true;
            }
            catch(KeyNotFoundException)
            {
                return false;
            }
        }


        /// <summary>
        /// Queues the callback on the window's dispatcher with BeginInvoke and returns at once, so
        /// the controller can call it from any thread while screens and popups are only touched on
        /// the UI thread.
        /// </summary>
        public void OnUICallback(string id, string data)
        {
            this.Dispatcher.BeginInvoke(new ControllerCallback(
                    (string sid, string sdata) => { OnCallbackInvoke(sid, sdata); }), id, data);
        }
        public void OnCallbackInvoke(string id, string data)
        {
            // The first dot-separated part of the id names the target: "PresetPage.x" goes to
            // screen "PresetPage". Callbacks are dropped once the window has started closing.
            string[] ids = id.Split(new Char[] { '.' });
            bool bOnActivity = false;
            if (ids.Length > 0 && !isWindowClosing_)
            {
                string screenName = ids[0];
                // hand over event to controls in current activity
                IScreenActivity currentActivity = GetCurrentActivity();
                // Only the current screen is checked, with a case-insensitive name match. Screens
                // behind or ahead of the pointer never receive callbacks.
                if (null != currentActivity && currentActivity.ScreenName.Equals(screenName, StringComparison.InvariantCultureIgnoreCase))
                {
                    currentActivity.OnFrameworkCallback(id, data);
                    bOnActivity = true;
                }
                // it's an UI control event , and there is no control name match UI event Id
                // delivery the to popup dialog
                if (false == bOnActivity)
                {
                    IPopupDialog popDialog = null;
                    // When the current screen does not match, the callback goes to a popup in
                    // popupMap_. That lookup uses the dictionary's default comparer, so the case
                    // must match exactly.
                    if (popupMap_.TryGetValue(screenName, out popDialog))
                    {
                        popDialog.OnFrameworkCallback(id, data);
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds the title the same way the constructor does, but adds the device name only when
        /// bShowName is true. If the controller returns no device name, the title stays "Scan
        /// Center" even when an OEM name exists.
        /// </summary>
        public void UpdateTitleText(bool bShowName)
        {
            string title = "Scan Center";
            //Initialize the data from profile
            if (guiController_ != null)
            {

                Object obj = guiController_.Invoke("getDeviceFreindlyName");
                string appName = obj as String;
                if (null != appName)
                {
                    obj = guiController_.Invoke("getOemString", "ApplicationName");
                    title = obj as String;
                    if (title == null)
                        title = "Scan Center";

                    if (bShowName && 0 < appName.Length)
                    {
                        title = title + " : " + appName;
                    }
                }
            }
            Title = title;
        }
        /// <summary>
        /// Destroys all existing screens and makes screenId the only one, at pointer 0. Unlike a
        /// forward move there is no animation: OnScreenShown and OnBackToScreen are called directly
        /// and the controller is told the current screen. Returns false if the id is unregistered,
        /// the type cannot be loaded, or the instance is not an IScreenActivity user control.
        /// </summary>
        public bool StartMain(string screenId, string data)
        {
            ClearStackActivities();
            //First find the type of the screen
            IScreenActivity activity = null;
            UserControl control = null;
            string fullTypeName = "";
            try
            {
                fullTypeName = controlTypeMap_[screenId];
            }
            catch(KeyNotFoundException)
            {
                return false;
            }
            Type screenType = Type.GetType(fullTypeName);

            if (screenType != null)
            {
                // Each screen type must have a constructor that takes the controller; the control
                // is named after the screen id.
                control = Activator.CreateInstance(screenType, guiController_) as UserControl;
                activity = control as IScreenActivity;
            }
            if (activity != null)
            {
                control.Name = screenId;
                HostContainerStack.Children.Add(control);
                activityStack_.Push(activity);
                activity.Initialize(this);
                // Clears any margin a previous animation left on the window so the single screen
                // starts at the origin.
                this.Margin = new Thickness(0);
                currentStackPointer_ = 0;
                activity.OnScreenShown(data);
                activity.OnBackToScreen(data); // MainScreen come to front
                guiController_.Invoke("setCurrentScreen", activity.ScreenName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides and disables the current screen, then moves to screenId. If the screen directly
        /// ahead on the stack already has that name, it is reused. Otherwise every screen ahead is
        /// destroyed and a new one is created and pushed. Returns false if the current screen
        /// vetoes the hide or the id cannot be turned into a screen.
        /// </summary>
        public bool MoveNextScreen(string screenId, string data)
        {
            if (currentStackPointer_ >= 0)
            {
                // Hide the current top activity
                int i_Activity = (activityStack_.Count - (currentStackPointer_ + 1));
                IScreenActivity currentActivity = activityStack_.ElementAt(i_Activity);
                if (null != currentActivity)
                {
                    // only hide the screen
                    if (false == currentActivity.OnScreenHide())
                        return false;
                    // OnScreenHide can veto the move. When it agrees, the old screen is only
                    // disabled and stays in the stack and in the children, so a back move can
                    // re-enable it.
                    currentActivity.ControlObject.IsEnabled = false;
                }
            }

            IScreenActivity activity = null;
            // if there is next moving in current activity stack
            if (activityStack_.Count > currentStackPointer_ + 1)
            {
                // Index of the screen just ahead of the pointer. With 3 screens and pointer 0, the
                // index is 3 - 2 = 1, which is the second screen pushed.
                int i = (activityStack_.Count - (currentStackPointer_ + 2));
                activity = activityStack_.ElementAt(i);
                // If not the same task we want , delect it
                if (null != activity && (false == activity.ScreenName.Equals(screenId)))
                {
                    // Pops and destroys screens from the top until Count equals pointer + 1. Each
                    // time it removes the last child, which works because Children mirrors the
                    // push order.
                    int iCount = activityStack_.Count;
                    while (iCount > (currentStackPointer_ + 1))
                    {
                        (activityStack_.Peek()).OnScreenDestroy();
                        HostContainerStack.Children.RemoveAt(iCount - 1);         // remove the activity to touch the border
                        activityStack_.Pop();
                        iCount = activityStack_.Count;
                    }
                    // Still need to create one
                    activity = null;
                }
            }
            UserControl control = null;
            // There is no such activity
            if (null == activity)
            {
                // first find the type of the task
                string fullTypeName = "";
                try
                {
                    fullTypeName = controlTypeMap_[screenId];
                }
                catch(KeyNotFoundException)
                {
                    return false;
                }
                Type activityType = Type.GetType(fullTypeName);
                // the class type exist
                if (activityType != null)
                {
                    control = Activator.CreateInstance(activityType, guiController_) as UserControl;
                    activity = control as IScreenActivity;
                }
                if (null != activity)
                {
                    control.Name = screenId;
                    HostContainerStack.Children.Add(control);
                    activityStack_.Push(activity);
                    activity.Initialize(this);
                }
            }
            // the activity exist
            if (null != activity)
            {
                // The pointer moves only once a target screen exists. OnResetScreen runs now, and
                // OnScreenShown and OnBackToScreen follow in OnNextTransitionCompleted, either at
                // once or when the storyboard ends.
                ++currentStackPointer_;
                activity.ControlObject.IsEnabled = true;
                screenData_ = data;
                HostContainerStack.OnShiftInitilize();

                activity.OnResetScreen(data);

                if (guiController_.GetFlag("disableanimation"))
                {
                    OnNextTransitionCompleted();
                }
                else
                {
                    MoveNextScreenAni.Begin();
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Refuses with false when screenId names the current screen (case-insensitive), so a
        /// screen cannot go back to itself. Otherwise it defers to MovePrevious.
        /// </summary>
        public bool MovePreviousScreen(string screenId, string eventId, string data)
        {
            int i = (activityStack_.Count - (currentStackPointer_ + 1));
            IScreenActivity currentActivity = activityStack_.ElementAt(i);
            if (null == currentActivity
                || currentActivity.ScreenName.Equals(screenId, StringComparison.InvariantCultureIgnoreCase))
                return false;

            // At the first screen a back move closes the window. Only an eventId of "Cancel" keeps
            // the close on the user path with the cancel and uninitialize steps; any other event
            // closes directly.
            if (currentStackPointer_ < 1)
            {
                if (eventId.Equals("Cancel"))
                    this.isUserCloseClick_ = true;
                else
                    this.isUserCloseClick_ = false;
            }
            return MovePrevious(data);
        }

        /// <summary>
        /// At pointer 0 (or below) this closes the window and returns true. Otherwise it hides the
        /// current screen, which may veto with false, and re-enables the one below. The hidden
        /// screen stays on the stack ahead of the pointer, where a later MoveNextScreen to the same
        /// id can reuse it.
        /// </summary>
        public bool MovePrevious(string data)
        {
            if (currentStackPointer_ < 1)
            {
                this.Close();

                return true;
            }
            // Hide the current top activity
            int i = (activityStack_.Count - (currentStackPointer_ + 1));
            IScreenActivity currentActivity = activityStack_.ElementAt(i);
            if (null != currentActivity)
            {
                // only hide the screen
                if (false == currentActivity.OnScreenHide())
                    return false;
                currentActivity.ControlObject.IsEnabled = false;
            }

            // After the decrement the index is recomputed. With 3 screens, going from pointer 2 to
            // 1 moves from index 0 to index 1.
            --currentStackPointer_;
            i = (activityStack_.Count - (currentStackPointer_ + 1));
            IScreenActivity activity = activityStack_.ElementAt(i);
            if (null != activity)
            {
                activity.ControlObject.IsEnabled = true;
                screenData_ = data;
                HostContainerStack.OnShiftInitilize();

                if (guiController_.GetFlag("disableanimation"))
                {
                    OnPreviousTransitionCompleted();
                }
                else
                {
                    MovePrevScreenAni.Begin();
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the About popup only when the window is a HostContainer; it always returns true.
        /// </summary>
        public static bool ShowAboutDialog(Window window)
        {
            HostContainer hostWindow = window as HostContainer;
            if (null != hostWindow)
            {
                hostWindow.ShowPopupDialog("ABOUT_DIALOG", true, "", "");
            }
            return true;
        }

        /// <summary>
        /// Called for system menu commands hooked in HostContainer_Loaded. Only
        /// ABOUT_SYSTEM_MENU_ID is handled; every other id returns false so default handling
        /// continues.
        /// </summary>
        private static Boolean OnWin32Event(Window window, int cmdId)
        {
            Boolean handled = false;

            switch (cmdId)
            {
                case ABOUT_SYSTEM_MENU_ID:
                    {
                        ShowAboutDialog(window);
                        handled = true;
                    }
                    break;
            }
            return handled;
        }


        /// <summary>
        /// The dimming overlay: true makes it visible and false collapses it, so it takes no layout
        /// space.
        /// </summary>
        public bool IsOpaqued 
        {
            get { return this.opaqueWindow.Visibility == Visibility.Visible; }
            set { this.opaqueWindow.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Sets the label text, starts or stops the spinner, and shows or hides the overlay and
        /// label together. ShowBusyText below does the same without touching the spinner.
        /// </summary>
        public void ShowBusyDialog(bool show, string textcontent)
        {
            waitTxtLabel.SytatiaLabel = textcontent;
            waitSpinner.Spin = show;
            if (show)
            {
                IsOpaqued = true;
                this.waitTxtLabel.Visibility = Visibility.Visible;
            }
            else
            {
                IsOpaqued = false;
                this.waitTxtLabel.Visibility = Visibility.Hidden;
            }
        }

        public void ShowBusyText(bool show, string textcontent)
        {
            waitTxtLabel.SytatiaLabel = textcontent;
            if (show)
            {
                IsOpaqued = true;
                this.waitTxtLabel.Visibility = Visibility.Visible;
            }
            else
            {
                IsOpaqued = false;
                this.waitTxtLabel.Visibility = Visibility.Hidden;
            }
        }
        public void SetCurrentHelpContext(string context)
        {
            this.currentHelpContext_ = context;
        }

        #region IPopupContainer Members


        /// <summary>
        /// A negative percent shows an indeterminate bar. Otherwise the value is scaled to 0..1, so
        /// 45 gives 0.45. Hiding clears the progress state.
        /// </summary>
        public void ShowTaskBarProgress(bool show, int percent)
        {
            if (show == false)
            {
                this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
            }
            else
            {
                if (percent < 0)
                {
                    this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
                }
                else
                {
                    this.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                    this.TaskbarItemInfo.ProgressValue = percent / 100.0;
                }
            }
        }

        public Window WindowObject
        {
            get { return this; }
        }

        public void ActivateWindow()
        {
            this.Activate();
        }
        

        /// <summary>
        /// Restores and brings up the window through Win32Helper before any popup or message box is
        /// shown over it.
        /// </summary>
        public void ShowWindowEx()
        {
            Win32Helper.SC_ShowWindow(this);
        }
        /// <summary>
        /// Builds the named popup inside a PopupContainer and shows it modally through
        /// ShowCommonPopup. The call blocks until the popup closes, and then the previous popup
        /// becomes current again. A name already in popupMap_ returns without showing anything. For
        /// an unrecognized name no new popup is built, and ShowCommonPopup acts on whatever
        /// commonPopupWindow_ already holds.
        /// </summary>
        public void ShowPopupDialog(string dialogName, bool show, string extraData, string titleId)
        {
            this.ShowWindowEx();
            Window replaced = commonPopupWindow_;   // a popup still open under this one (About from a popup's loop)
            IPopupDialog popDialog;
            if (popupMap_.TryGetValue(dialogName, out popDialog))
            {
                // only one popup dialog object can be created
                return;
            }
            else if (dialogName.Equals("SAVE_LOCATION_SELECT", StringComparison.InvariantCultureIgnoreCase))
            {
                // Each branch places its container at the window's client top-left, makes it the
                // current popup, and gives the container and dialog the localized title for
                // titleId.
                PopupContainer popupContainer = new PopupContainer(Win32Helper.GetClientLeftTop(this), "NormalPopup");
                string popTitle = SytatiaPropertyManager.Instance.GetLocalString(titleId);
                popupContainer.Title = popTitle;
                commonPopupWindow_ = popupContainer;
                FolderSelectionWindow dialog = new FolderSelectionWindow(this, this.guiController_, dialogName, extraData);
                dialog.Title = popTitle;
                popupContainer.SetContent(dialogName, dialog);
            }
            else if (dialogName.Equals("SAVE_PRESET_DIALOG", StringComparison.InvariantCultureIgnoreCase))
            {
                PopupContainer popupContainer = new PopupContainer(Win32Helper.GetClientLeftTop(this), "NormalPopup");
                string popTitle = SytatiaPropertyManager.Instance.GetLocalString(titleId);
                popupContainer.Title = popTitle;
                commonPopupWindow_ = popupContainer;
                PresetSaveDialog dialog = new PresetSaveDialog(this, this.guiController_, dialogName, extraData);
                dialog.Title = popTitle;
                popupContainer.SetContent(dialogName, dialog);
            }
            else if (dialogName.Equals("SCAN_ANOTHER_DIALOG", StringComparison.InvariantCultureIgnoreCase))
            {
                PopupContainer popupContainer = new PopupContainer(Win32Helper.GetClientLeftTop(this), "NormalPopup");
                string popTitle = SytatiaPropertyManager.Instance.GetLocalString(titleId);
                popupContainer.Title = popTitle;
                commonPopupWindow_ = popupContainer;
                ScanAnotherPage dialog = new ScanAnotherPage(this, this.guiController_, dialogName, extraData);
                dialog.Title = popTitle;
                popupContainer.SetContent(dialogName, dialog);
            }
            else if (dialogName.Equals("DEVICE_SELECTION_DIALOG", StringComparison.InvariantCultureIgnoreCase))
            {
                // The device selection popup uses its own container style and is the only titled
                // dialog added to popupMap_, so controller callbacks can reach it and it cannot be
                // opened twice.
                PopupContainer popupContainer = new PopupContainer(Win32Helper.GetClientLeftTop(this), "DevSearchPopup");
                string popTitle = SytatiaPropertyManager.Instance.GetLocalString(titleId);
                popupContainer.Title = popTitle;
                commonPopupWindow_ = popupContainer;
                DeviceSelectionDialog dialog = new DeviceSelectionDialog(this, this.guiController_, dialogName, extraData);
                dialog.Title = popTitle;
                popupContainer.SetContent(dialogName, dialog);
                popupMap_.Add(dialogName, dialog);
            }
            else if (dialogName.Equals("ABOUT_DIALOG", StringComparison.InvariantCultureIgnoreCase))
            {
                // The About popup has no title and is added to popupMap_, so a second About
                // request while it is open is ignored.
                PopupContainer popupContainer = new PopupContainer(Win32Helper.GetClientLeftTop(this), "NormalPopup");
                commonPopupWindow_ = popupContainer;
                AboutPage dialog = new AboutPage(this, this.guiController_, dialogName, extraData);
                popupContainer.SetContent(dialogName, dialog);
                popupMap_.Add(dialogName, dialog);
            }
            // With show true this blocks in ShowDialog until the popup closes. With show false the
            // popup just built is closed at once and the field is cleared instead of restored.
            ShowCommonPopup(show);
            if (show)
            {
                // closed: the popup under it is the current one again
                commonPopupWindow_ = replaced;
            }
        }

        /// <summary>
        /// Takes title, message, type and an optional dialog id. Exactly 3 or 4 arguments show a
        /// modal box owned by the main window and return its ReturnCode; any other count shows
        /// nothing and returns 1. The type argument goes through Convert.ToInt32, so it may be a
        /// number or a numeric string.
        /// </summary>
        public int ShowMessageBox(params object[] args)
        {
            int result = 1;
            this.ShowWindowEx();
            //string title, string msg, int type, string ID
            if (args.Length == 3)
            {
                //Three paremeters
                MessageBox mbox = new MessageBox(Win32Helper.GetClientLeftTop(this), guiController_, args[0] as String, args[1] as String, Convert.ToInt32(args[2]), "");
                mbox.Owner = Application.Current.MainWindow;
                mbox.ShowDialog();
                result = mbox.ReturnCode;
            }
            else if (args.Length == 4)
            {
                //Four paremeters, includes the message dialog identification string
                MessageBox mbox = new MessageBox(Win32Helper.GetClientLeftTop(this), guiController_, args[0] as String, args[1] as String, Convert.ToInt32(args[2]), args[3] as String);
                mbox.Owner = Application.Current.MainWindow;
                mbox.ShowDialog();
                result = mbox.ReturnCode;
            }
            return result;
        }

        /// <summary>
        /// The combo and the device name label are shown in turn: when the combo is hidden, the
        /// label shows the combo's current selected value instead. Other control names are ignored.
        /// </summary>
        public void ShowContainerControl(string controlName, bool visible)
        {
            if (controlName.Equals("DEVICE_LIST_COMBO", StringComparison.InvariantCultureIgnoreCase))
            {
                sytatiaComboBoxDeviceList.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                if (sytatiaComboBoxDeviceList.SelectedValue != null)
                {
                    device_name_label.Text = sytatiaComboBoxDeviceList.SelectedValue.ToString();
                }
                device_name_label.Visibility = visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// The device combo gets a new data string; the text block gets literal text. Unknown
        /// control names are ignored.
        /// </summary>
        public void UpdateContainerControl(string controlName, string Value)
        {
            if (controlName.Equals("DEVICE_LIST_COMBO", StringComparison.InvariantCultureIgnoreCase))
            {
                this.sytatiaComboBoxDeviceList.PopulateControlData(Value);
            }
            else if (controlName.Equals("DEVICE_TEXTBLOCK", StringComparison.InvariantCultureIgnoreCase))
            {
                this.device_name_label.Text = Value;
            }
        }

        /// <summary>
        /// Only the device combo and the help button can be enabled or disabled by name; other
        /// names do nothing.
        /// </summary>
        public void EnableContainerControl(string controlName, bool enable)
        {
            if (controlName.Equals("DEVICE_LIST_COMBO", StringComparison.InvariantCultureIgnoreCase))
            {
                this.sytatiaComboBoxDeviceList.IsEnabled = enable;
            }
            else if (controlName.Equals("HELP_BUTTON", StringComparison.InvariantCultureIgnoreCase))
            {
                this.help_button.IsEnabled = enable;
            }
        }
        //  the errored control can be some control in the children of the current activity.
        public void ShowHelpErrorToast(FrameworkElement controlWithError, string txtLabel)
        {
            try
            {
                if (null != controlWithError)
                {
                    // The control's left and top margins are taken as a point in its parent and
                    // converted to screen coordinates through the parent. A control without a
                    // Visual parent gets no toast, and any exception is swallowed.
                    pointToShowHelpToast = new Point(controlWithError.Margin.Left, controlWithError.Margin.Top);
                    Visual visual = controlWithError.Parent as Visual;
                    if (null != visual)
                    {
                        pointToShowHelpToast = visual.PointToScreen(pointToShowHelpToast);
                        HelpAndErrorToast toast = new HelpAndErrorToast(guiController_, txtLabel);
                        toast.Loaded += new RoutedEventHandler(toastWindow_Loaded);
                        toast.Owner = this;
                        toast.Show();
                    }
                }
            }
            catch (Exception)
            {
            }        
        }


        
        /// <summary>
        /// Pops every screen and calls OnScreenDestroy on it, until popping the empty stack throws
        /// and ends the loop. An exception from OnScreenDestroy also ends the loop; Clear then
        /// drops any remaining screens without that call. The children and the pointer are reset to
        /// the empty state, -1.
        /// </summary>
        private void ClearStackActivities()
        {
            try
            {
                while (true)
                {
                    activityStack_.Pop().OnScreenDestroy();
                }
            }
            catch (Exception)
            {
            }
            activityStack_.Clear();
            HostContainerStack.Children.Clear();
            currentStackPointer_ = -1;
        }
        /// <summary>
        /// Puts the toast's bottom-left corner at the stored point, so it sits just above the
        /// control that has the error.
        /// </summary>
        void toastWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HelpAndErrorToast toast = sender as HelpAndErrorToast;
            if (null != toast)
            {
                toast.Left = pointToShowHelpToast.X;
                toast.Top = pointToShowHelpToast.Y - toast.Height;
            }
        }
        /// <summary>
        /// Used while a popup is open: the overlay turns fully transparent and returns to alpha 128
        /// afterwards.
        /// </summary>
        private void MakeOpaqueWindowTransparent(bool transparent)
        {
            Color colorTo;
            if (transparent)
                colorTo = Colors.Transparent;
            else
                colorTo = Color.FromArgb(128, 0, 0, 0);
            // set color change immediately
            this.opaqueWindow.Background = new SolidColorBrush(colorTo);
        }
        /// <summary>
        /// Removes the popup from popupMap_ so it can be opened again and callbacks stop going to
        /// it, then passes event id, data and extra data to PopupClosed listeners.
        /// </summary>
        public void OnClosePopup(string eventId, string data, string extraData)
        {
            this.Activate();
            try
            {
                popupMap_.Remove(eventId);
            }
            catch (Exception)
            {
                //probably PopupWindow ID not exist;
            }
            if (null != this.PopupClosed)
            {
                FWEventArgs args = new FWEventArgs();
                args.EventId = eventId;
                args.EventData = data;
                args.ExtraData = extraData;
                this.PopupClosed(this, args);
            }
        }

        /// <summary>
        /// Closes the current popup, which lets the blocked ShowDialog call in ShowPopupDialog
        /// return.
        /// </summary>
        public void CloseContainer()
        {
            this.ShowCommonPopup(false);
        }

        /// <summary>
        /// Walks the whole stack from the top down, including screens ahead of the pointer. The
        /// first case-insensitive name match gets the message through InvokeBL. Returns null when
        /// no screen matches.
        /// </summary>
        public object invokeContainer(string name, string msg, params object[] args)
        {
            object result = null;
            // hand over event to controls in current activity
            foreach (IScreenActivity activity in activityStack_)
            {
                if (activity.ScreenName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = activity.InvokeBL(msg, args);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The popup currently shown modally, or null when none is open.
        /// </summary>
        public Window PopupWindow
        {
            get { return commonPopupWindow_; }
        }

        #endregion



        /// <summary>
        /// Jumps the storyboard to its end state and stops it, then finishes the back move.
        /// </summary>
        void onMovePrevScreenAni_Completed(object sender, EventArgs e)
        {
            MovePrevScreenAni.SkipToFill();
            MovePrevScreenAni.Stop();
            OnPreviousTransitionCompleted();
        }
        /// <summary>
        /// Only OnBackToScreen is called, not OnScreenShown, because the screen being returned to
        /// was shown earlier. The controller is then told the current screen name.
        /// </summary>
        private void OnPreviousTransitionCompleted()
        {
            int i = (activityStack_.Count - (currentStackPointer_ + 1));
            IScreenActivity currentActivity = activityStack_.ElementAt(i);
            if (null != currentActivity)
            {
                currentActivity.OnBackToScreen(screenData_);
                guiController_.Invoke("setCurrentScreen", currentActivity.ScreenName);
            }
        }


        void onMoveNextScreenAni_Completed(object sender, EventArgs e)
        {
            MoveNextScreenAni.SkipToFill();
            MoveNextScreenAni.Stop();
            OnNextTransitionCompleted();
        }

        /// <summary>
        /// index counts from the bottom like currentStackPointer_. Hiding a visible screen below
        /// the current one moves HostContainerStack right by 444, and showing a hidden one moves it
        /// back left. The left margin never goes below 0. Out-of-range indexes do nothing.
        /// </summary>
        private void ShowActivity(int index, bool show)
        {
            Thickness margin = this.HostContainerStack.Margin;
            int i = (activityStack_.Count - (index + 1));
            if (i >= 0 && i < activityStack_.Count)
            {
                IScreenActivity activity = activityStack_.ElementAt(i);
                if (activity.IsVisible && !show)
                {
                    activity.IsVisible = false;
                    if (currentStackPointer_ > index)
                    {
                        // 444 is the same as StackPanelContainer's width in the normal layout, so
                        // each step shifts by one screen width.
                        margin.Left += 444;
                        if (margin.Left < 0)
                            margin.Left = 0;
                        this.HostContainerStack.Margin = margin;
                    }
                }
                else if (!activity.IsVisible)
                {
                    if (show)
                    {
                        activity.IsVisible = true;
                        if (currentStackPointer_ > index)
                        {
                            margin.Left -= 444;
                            if (margin.Left < 0)
                                margin.Left = 0;
                            this.HostContainerStack.Margin = margin;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a forward move: the new screen gets OnScreenShown and then OnBackToScreen with
        /// the stored data, and the controller is told the current screen name.
        /// </summary>
        private void OnNextTransitionCompleted()
        {
            int i = (activityStack_.Count - (currentStackPointer_ + 1));
            IScreenActivity currentActivity = activityStack_.ElementAt(i);
            if (null != currentActivity)
            {
                currentActivity.OnScreenShown(screenData_);
                currentActivity.OnBackToScreen(screenData_);
                guiController_.Invoke("setCurrentScreen", currentActivity.ScreenName);
            }
        }

        /// <summary>
        /// Showing is modal and owned by this window; hiding closes and forgets the popup. Both do
        /// nothing when no popup is set.
        /// </summary>
        private void ShowCommonPopup(bool show)
        {
            if (show)
            {
                if (null != commonPopupWindow_)
                {
                    // The overlay is cleared while the dialog is up and dimmed again once
                    // ShowDialog returns.
                    MakeOpaqueWindowTransparent(true);
                    commonPopupWindow_.Owner = this;
                    commonPopupWindow_.ShowDialog();
                    MakeOpaqueWindowTransparent(false);
                }
            }
            else
            {
                if (null != commonPopupWindow_)
                {
                    commonPopupWindow_.Close();
                    commonPopupWindow_ = null;
                }
            }
        }
        void onCommonPopupWindowOpen(object sender, EventArgs e)
        {
        }

        void onCommonPopupWindowClose(object sender, EventArgs e)
        {
        }

        private void windowMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the window background moves keyboard focus to the layout root.
            LayoutRoot.Focus();
        }
        #region Docking Window Event Handlers
        /// <summary>
        /// On a user close, this cancels the first close, shows the busy text and starts the
        /// uninitialize worker. Later closes are also cancelled while the worker runs, because
        /// isWindowClosing_ is already set. When the worker finishes, CloseApp closes again with
        /// isUserCloseClick_ false, so the first branch below lets the close through. If the
        /// ReviewPage refuses to cancel its images, the close is cancelled and no worker starts.
        /// </summary>
        void
            Window_Closing(object sender, CancelEventArgs e)
        {
            // Closes that did not come from the user (CloseApp, ReStartMain, a non-Cancel back
            // move from the first screen) skip the checks, clear the Win32 menus and mark the
            // window as closing, so later callbacks are dropped.
            if (isUserCloseClick_ == false)
            {
                //This closed event is from the system
                Win32Helper.ClearMenus();
                e.Cancel = false;
                this.isWindowClosing_ = true; //Indicates that the application is closing.
                return;
            }

            //Kill the current scanner job ot the save as job if it is current
            IScreenActivity currentAct = GetCurrentActivity();
            bool canClose = true;
            if (null != currentAct && currentAct.ScreenName == "ReviewPage" && this.isUserCloseClick_)
            {
                ReviewPage revPageAct = currentAct as ReviewPage;
                if (null != revPageAct)
                {
                    // A minimized window is restored first so the user can see what CancelImages
                    // shows; its result decides whether closing may go on.
                    if (WindowState == WindowState.Minimized)
                        WindowState = WindowState.Normal;
                    canClose = revPageAct.CancelImages();
                }


            }
            if (canClose)
            {
                // The worker starts only once. processWndCloseEvent_ is true only after it has
                // finished, and isWindowClosing_ blocks a second start while it runs.
                if (!processWndCloseEvent_ && !this.isWindowClosing_)
                {
                    this.isWindowClosing_ = true;

                    this.ShowBusyDialog(true, "LBL_CLOSING_SESSION_WAIT");
                    this.guiController_.Invoke("disableCloseButton", 1);

                    uninitWorker_.RunWorkerAsync();
                }

            }

            if (!canClose)
            {
                e.Cancel = true;
            }
            else
            {
                // Cancels the close until the worker has set processWndCloseEvent_.
                e.Cancel = !processWndCloseEvent_;
            }
            if (e.Cancel == false)
            {
                // Hides the busy overlay only when the window really closes.
                ShowBusyDialog(false, "LBL_CLOSING_SESSION_WAIT");
            }

        }

        //Async uninitialization worker's process method
        void uninitWorker__DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception from uninitialization is ignored, so the completed handler still runs
            // and closes the window.
            try
            {
                GuiController.Instance.Uninitialize();
            }
            catch (Exception)
            {
            }
        }

        //Async uninitialization worker's completed method.
        void uninitWorker__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread because the worker was created there. The flag is set before
            // CloseApp, so the new Closing event is not cancelled again.
            processWndCloseEvent_ = true;
            this.CloseApp();
        }

        #endregion

        /// <summary>
        /// The toast is reused while its owner stays the same; a control in another window gets a
        /// new toast. It follows this window's flow direction, and any failure is swallowed.
        /// </summary>
        public void ShowToast(FrameworkElement control, string content)
        {
            try
            {

                Window parentWindow = Window.GetWindow(control);
                if (null == currentToast || currentToast.Owner != parentWindow)
                {
                    currentToast = new Toast();
                }
                currentToast.Owner = parentWindow;
                currentToast.PlacementTarget = control;
                currentToast.FlowDirection = FlowDirection;
                currentToast.ShowToast(content);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Replaces this window with a fresh HostContainer. It registers the PresetPage and
        /// ReviewPage types and applies the silent flag. With no screen id given, it registers
        /// "MainPage" as the silent page or the settings page; silent mode then starts "MainPage"
        /// and normal mode starts "PresetPage". Silent mode is set before Show because transparency
        /// cannot change once the window is shown.
        /// </summary>
        public void ReStartMain(string screenId, string data, bool isSilent)
        {
            HostContainer hostWindow = new HostContainer();
            GuiController.Instance.SetContainer(hostWindow);
            hostWindow.RegisterType("PresetPage", "Calterel.Gui.PresetPage,ScanCenter.Gui.Preset");
            hostWindow.RegisterType("ReviewPage", "Calterel.Gui.ReviewPage,ScanCenter.Gui.Review");
            //Setting the silentmode for current	
            GuiController.Instance.ShortCutInfo.IsSilentMode = isSilent;
            string id = screenId;
            if (id.Length <= 0)
            {
                if (GuiController.Instance.ShortCutInfo.IsSilentMode)
                {
                    id = "MainPage";
                    hostWindow.RegisterType("MainPage", "Calterel.Gui.SilentPage,ScanCenter.Gui.Workflow");
                }
                else
                {
                    id = "PresetPage";
                    hostWindow.RegisterType("MainPage", "Calterel.Gui.SettingsPage,ScanCenter.Gui.Preset");
                }
            }
            hostWindow.IsSilentMode = GuiController.Instance.ShortCutInfo.IsSilentMode;
            // The new window becomes the main window before this one closes. isUserCloseClick_
            // false makes this window close at once without the uninitialize worker.
            Application.Current.MainWindow = hostWindow;
            isUserCloseClick_ = false;
            this.Close();
            hostWindow.Show();
            // The interop handle is read only after Show, when the window has a Win32 handle to
            // pass to the controller; the first screen starts after that.
            GuiController.Instance.SetWin32Handle("HostContainer", (uint)new WindowInteropHelper(hostWindow).Handle.ToInt64());
            hostWindow.StartMain(id, data);
        }

        /// <summary>
        /// Marks the close as not coming from the user, so Window_Closing lets it through without
        /// asking the screen or starting the worker.
        /// </summary>
        public void CloseApp()
        {
            isUserCloseClick_ = false;
            this.Close();
        }

    }
}
