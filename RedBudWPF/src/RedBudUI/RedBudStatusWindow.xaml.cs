/*
 * Shows one printer's status window and converts its clicks into framework actions. The
 * constructor registers the window under its unique id and defers system-menu setup to Loaded.
 * ShowRBDialog applies the title, priority tab and window state, then starts a DispatcherTimer
 * whose tick closes the window. OnClosing stops the timer, unregisters and hides the window, then
 * sends a close action built from the job list. Buttons, links and the Settings and About
 * system-menu items all go through RBGenericUtil.GetActionString and TakeAction, while Exit goes
 * to the window handler. Converters size and pick tab images, and RBStatusWndHandler creates
 * command info for the status window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Automation;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Media.Imaging;


using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using RedBudWPF.RBUIWriter;
using RedBudWPF.Utility;



namespace RedBudWPF
{
    namespace RedBudUI
    {
        /// <summary>
        /// Interaction logic for RedBudStatusWindow.xaml
        /// </summary>
        public partial class RedBudStatusWindow : RedbudWindow
        {
            #region Public methods

            /// <summary>
            /// Registration happens before InitializeComponent. The timer's Tick handler is
            /// attached once here, and its interval is set later by ShowRBDialog or ResumeTimer.
            /// </summary>
            public RedBudStatusWindow(RBWindowHandler rbWndHandler, string sUniqueId, string sPrintObjName, string sModelName, string sHWName)
            {
                m_closed = false;
                m_sUniqueID = sUniqueId;
                m_rbWindowHandler = rbWndHandler;
                m_sPrintObjectName = sPrintObjName;
                m_sModelName = sModelName;
                m_sHWName = sHWName;
                // Combines a fixed prefix with the print object name, so each printer's status
                // window gets its own automation id.
                AutomationProperties.SetAutomationId(this, "RedbudStatusWindow-" + sPrintObjName);

                RegisterWindow(m_sUniqueID);

                InitializeComponent();

                // Menu setup waits for Loaded because it needs the native window handle from
                // WindowInteropHelper, which is only available once the window has its source.
                this.Loaded += AddSysMenu;
                m_dispatcherTimer.Tick += new EventHandler(OnTimer);
            }

            /// <summary>
            /// Flush window ahead of refreshing contents.
            /// </summary>
            public override void FlushWindow()
            {
                // Removes every tab so the next rendering pass fills an empty tab control instead
                // of adding to the old tabs.
                if (RBTabControl != null)
                {
                    RBTabControl.Items.Clear();
                }
            }

            /// <summary>
            /// Update the UI after a change of language.
            /// </summary>
            public override void OnChangeLanguage()
            {
                // Only the system-menu texts are relocalized here. ModifySysMenu rewrites the
                // items at positions 8, 9 and 11 that AddSysMenu inserted.
                ModifySysMenu();
            }

            /// <summary>
            /// The value is static, so it holds the tab count from whichever status window last ran
            /// ShowRBDialog and is shared by all instances.
            /// </summary>
            public static int GetTabItemCount()
            {
                return m_iTabItemCount;
            }

            /// <summary>
            /// The timer stops first so that OnTimer cannot call Close again while the window is
            /// closing. e.Cancel is never set, so the close always continues after the close action
            /// has been sent.
            /// </summary>
            protected override void OnClosing(CancelEventArgs e)
            {
                m_dispatcherTimer.Stop();
                UnRegisterWindow(m_sUniqueID);
                Hide();

                m_closed = true; // This is for creation of new window for the same printer

                string sSetting = OnCloseTakeActionXML();
                SetAction(sSetting);
            }

            /// <summary>
            /// The parent node type defaults to kStatusRootNode when no data store is attached.
            /// Otherwise it comes from the data store, and it is passed with the setting string to
            /// build the action string.
            /// </summary>
            private void SetAction(string settingStr)
            {
                nodeType eParentType = nodeType.kStatusRootNode;
                if (m_datastore != null)
                {
                    eParentType = m_datastore.GetNodeType();
                }

                string actionStr = RBGenericUtil.GetActionString(settingStr, (int)eParentType, this);

                this.TakeAction(actionStr);
            }

            /// <summary>
            /// Returns an empty string when there is no data store or no job status element.
            /// Otherwise it passes the job list through RBGenericUtil.OnClosejobList. The result
            /// goes to SetAction either way.
            /// </summary>
            private string OnCloseTakeActionXML()
            {
                string result = "";
                if (m_datastore != null)
                {
                    JobStatus jobStatus = (JobStatus)m_datastore.GetElement(DataElementName.JobStatusRootTagName);
                    if (jobStatus != null)
                    {
                        string jobListStr = jobStatus.GetJobList();
                        result = RBGenericUtil.OnClosejobList(jobListStr);
                    }
                }
                return result;
            }

            /// <summary>
            /// Show the parsed data as a component in a window.
            /// </summary>
            public override void ShowRBDialog(bool bWndStateMaximized, bool bIsTesting=false)
            {
                // In testing mode every step is skipped, including the title, tab selection,
                // window state, showing the window and the timer.
                if (bIsTesting)
                {
                    return;
                }

                // The timer stops here so that, when it is restarted below, it counts the full
                // display time again from this showing.
                if (m_bInterestedNotification)
                {
                    m_dispatcherTimer.Stop();
                }

                Title = m_sDialogTitle; 
                m_iTabItemCount = RBTabControl.Items.Count;
                // The help text is the localized idTabControlTitle string. After it, the priority
                // names map to fixed indices (JobTab to 0, SupplyTab to 1, DeviceTab to 2), and
                // any other value leaves the current selection as it is.
                AutomationProperties.SetHelpText(RBTabControl, m_rbWindowHandler.GetLocalizedString("idTabControlTitle"));

                //set the priority foucs
                if (m_sPriorityTab == "JobTab")
                    RBTabControl.SelectedIndex = 0;
                else if (m_sPriorityTab == "SupplyTab")
                    RBTabControl.SelectedIndex = 1;
                else if (m_sPriorityTab == "DeviceTab")
                    RBTabControl.SelectedIndex = 2;

                // The state is chosen three ways. When the maximized flag is set, the window
                // becomes Normal. On a first showing without the flag, it becomes Minimized. On
                // later showings, it keeps the state saved here.
                WindowState tmpWndState = this.WindowState;
                if (bWndStateMaximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else if (!m_bWindowDisplayed)
                {
                    this.WindowState = WindowState.Minimized;
                }
                else
                {
                    this.WindowState = tmpWndState;
                }

                // Once this is set, later calls without the maximized flag keep the current state
                // instead of minimizing.
                m_bWindowDisplayed = true;

                // Making the window Topmost for Activate and Show brings it to the front. Clearing
                // Topmost afterwards keeps it from staying above other windows.
                this.Topmost = true;
                Activate();
                this.Show();
                Topmost = false;

                // The interval is in whole seconds; for example, a display time of 10 closes the
                // window through OnTimer after 10 seconds. The timer does not restart after
                // StopTimer(false), when notifications are off, or when the display time is
                // negative.
                if (!m_bTimerStopped && m_bInterestedNotification && m_iDisplayTime >= 0)
                {
                    m_dispatcherTimer.Interval = new TimeSpan(0, 0, m_iDisplayTime);
                    m_dispatcherTimer.Start();
                }
            }

            /// <summary>
            /// Stop dispatcher timer
            /// </summary>
            public override void StopTimer(bool bResumeAutomatically = true)
            {
                // With the default argument the timer only halts, and the next ShowRBDialog
                // restarts it. Passing false also sets m_bTimerStopped, which blocks that restart
                // until ResumeTimer is called.
                m_dispatcherTimer.Stop();

                if (!bResumeAutomatically)
                    m_bTimerStopped = true;
            }

            /// <summary>
            /// Resume dispatcher timer
            /// </summary>
            public override void ResumeTimer()
            {
                // Clears the stop flag, then restarts the timer under the same notification and
                // display-time conditions that ShowRBDialog checks.
                m_bTimerStopped = false;

                if (m_bInterestedNotification && m_iDisplayTime >= 0)
                {
                    m_dispatcherTimer.Interval = new TimeSpan(0, 0, m_iDisplayTime);
                    m_dispatcherTimer.Start();
                }
            }

            /// <summary>
            /// Triggered when button click event is raised.
            /// </summary>
            public override void ButtonEventHandler(object sender, RoutedEventArgs e)
            {
                // Expects sender to be a Button whose Tag holds the action setting string.
                Button btn = sender as Button;
                SetAction(btn.Tag.ToString());
            }

            /// <summary>
            /// Triggered when link or button click event is raised.
            /// </summary>
            public void LinkEventHandler(object sender, RoutedEventArgs e)
            {
                // Hyperlinks and Buttons both carry the setting string in Tag. Any other sender
                // type is ignored.
                if (sender is Hyperlink)
                {
                    Hyperlink link = sender as Hyperlink;
                    SetAction(link.Tag.ToString());
                }
                else if (sender is Button)
                {
                    Button btn = sender as Button;
                    SetAction(btn.Tag.ToString());
                }
            }

            /// <summary>
            /// Stops the timer before closing so that it does not tick again. Close then runs
            /// OnClosing.
            /// </summary>
            public void OnTimer(object sender, EventArgs e)
            {
                m_dispatcherTimer.Stop();
                Close();
            }

            /// <summary>
            /// Rewrites the texts of the items AddSysMenu inserted; the separators at positions 7
            /// and 10 are left alone. A "%s" in the About text is replaced with the vendor name, so
            /// "About %s" becomes "About " followed by that name. Any exception is swallowed, which
            /// leaves the menu unchanged.
            /// </summary>
            public void ModifySysMenu()
            {
                try
                {
                    IntPtr hwnd = new WindowInteropHelper(this).Handle;
                    IntPtr hSysMenu = NativeDllUtil.GetWindowSystemMenu(hwnd, false);

                    if (hSysMenu != IntPtr.Zero)
                    {
                        string strAboutMenu = m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDAboutMenuText);
                        string strAboutMenuText = strAboutMenu;
                        int vendorPos = strAboutMenu.IndexOf("%s");
                        if (vendorPos >= 0)
                        {
                            strAboutMenuText = strAboutMenu.Replace("%s", GetVendorName());
                        }

                        NativeDllUtil.ModifyMenuItem(hSysMenu, 8, (RBStatusSysMenuConst.MF_BYPOSITION | RBStatusSysMenuConst.MF_STRING), RBStatusSysMenuConst.SystemIdSettingsMenu, m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDSettingsMenuText));
                        NativeDllUtil.ModifyMenuItem(hSysMenu, 9, (RBStatusSysMenuConst.MF_BYPOSITION | RBStatusSysMenuConst.MF_STRING), RBStatusSysMenuConst.SystemIdAboutMenu, strAboutMenuText);
                        NativeDllUtil.ModifyMenuItem(hSysMenu, 11, (RBStatusSysMenuConst.MF_BYPOSITION | RBStatusSysMenuConst.MF_STRING), RBStatusSysMenuConst.SystemIdExitMenu, m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDExitMenuText));
                    }
                }
                catch (System.Exception)
                {
                }
            }

            /// <summary>
            /// Adds additional menu items to the control menu and sets the necessary message handler
            /// </summary>
            public void AddSysMenu(Object sender, EventArgs e)
            {
                // Inserts five items at positions 7 to 11: a separator, Settings, About, another
                // separator and Exit. Each position counts the items inserted before it. The
                // message hook is added only when a system menu handle was obtained, and any
                // exception is swallowed.
                try
                {
                    // Retrieve the window handle
                    IntPtr hwnd = new WindowInteropHelper(this).Handle;
                    IntPtr hSysMenu = NativeDllUtil.GetWindowSystemMenu(hwnd, false);

                    if (hSysMenu != IntPtr.Zero)
                    {
                        string strAboutMenu = m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDAboutMenuText);

                        string strAboutMenuText = strAboutMenu;
                        int vendorPos = strAboutMenu.IndexOf("%s");
                        if (vendorPos >= 0)
                        {
                            strAboutMenuText = strAboutMenu.Replace("%s", GetVendorName());
                        }

                        // Add a separator
                        NativeDllUtil.InsertMenuItem(hSysMenu, 7, (RBStatusSysMenuConst.MF_SEPARATOR | RBStatusSysMenuConst.MF_BYPOSITION), 0, string.Empty);

                        NativeDllUtil.InsertMenuItem(hSysMenu, 8, (RBStatusSysMenuConst.MF_STRING | RBStatusSysMenuConst.MF_BYPOSITION), RBStatusSysMenuConst.SystemIdSettingsMenu, m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDSettingsMenuText));
                        NativeDllUtil.InsertMenuItem(hSysMenu, 9, (RBStatusSysMenuConst.MF_STRING | RBStatusSysMenuConst.MF_BYPOSITION), RBStatusSysMenuConst.SystemIdAboutMenu, strAboutMenuText);
                        NativeDllUtil.InsertMenuItem(hSysMenu, 10, (RBStatusSysMenuConst.MF_SEPARATOR | RBStatusSysMenuConst.MF_BYPOSITION), 0, string.Empty);
                        NativeDllUtil.InsertMenuItem(hSysMenu, 11, (RBStatusSysMenuConst.MF_STRING | RBStatusSysMenuConst.MF_BYPOSITION), RBStatusSysMenuConst.SystemIdExitMenu, m_rbWindowHandler.GetLocalizedString(RBStatusSysMenuConst.strIDExitMenuText));

                        // The hook lets SysMenuWndProc receive WM_SYSCOMMAND messages for the
                        // inserted menu ids.
                        HwndSource src = HwndSource.FromHwnd(hwnd);
                        src.AddHook(new HwndSourceHook(SysMenuWndProc));
                    }
                }
                catch (System.Exception)
                {
                }
            }

            /// <summary>
            /// WindProc message pump function
            /// Used for message handling in the window
            /// </summary>
            public IntPtr SysMenuWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
                // Only the three custom menu ids are marked handled. Every other message, and
                // every other system command, passes through unchanged. The method always returns
                // IntPtr.Zero.
                if (msg == RBStatusSysMenuConst.WM_SYSCOMMAND)
                {
                    string strAction;
                    switch (wParam.ToInt32())
                    {
                        case RBStatusSysMenuConst.SystemIdSettingsMenu:
                            // Open the settings dialog
                            string settingStr = "";
                            // The null-conditional chain runs from the data store to supply
                            // status, then to the settings button root, then to the ViewSettings
                            // button. If any link is missing, viewSettings is null and the command
                            // is marked handled without taking any action.
                            SupplyStatus supplyStatus = (SupplyStatus)m_datastore?.GetElement(DataElementName.SupplyStatusRootTagName);
                            ButtonRootNode buttonRoot = (ButtonRootNode)supplyStatus?.GetElement(DataElementName.SupplySettingsTagName);
                            ButtonNode viewSettings = (ButtonNode)buttonRoot?.GetElement("ViewSettings");
                            if (viewSettings == null)
                            {
                                // No settings action to ask the framework for.
                                handled = true;
                                break;
                            }
                            // The action XML for Settings comes from the ViewSettings button node,
                            // so it matches what that button sends.
                            settingStr = viewSettings.GetActionXML();

                            nodeType eSettingsParentType = nodeType.kStatusRootNode;
                            if (m_datastore != null)
                            {
                                eSettingsParentType = m_datastore.GetNodeType();
                            }

                            strAction = RBGenericUtil.GetActionString(settingStr, (int)eSettingsParentType, this);

                            TakeAction(strAction);

                            handled = true;
                            break;
                        case RBStatusSysMenuConst.SystemIdAboutMenu:
                            // Open the about dialog
                            string aboutStr = RBGenericUtilConst.AboutDlgParam;

                            // About uses the fixed AboutDlgParam instead of data from the store.
                            // Its parent type defaults the same way as in SetAction.
                            nodeType eAboutParentType = nodeType.kStatusRootNode;
                            if (m_datastore != null)
                            {
                                eAboutParentType = m_datastore.GetNodeType();
                            }

                            strAction = RBGenericUtil.GetActionString(aboutStr, (int)eAboutParentType, this);

                            TakeAction(strAction);

                            handled = true;
                            break;
                        // Exit skips the action string and asks the window handler directly to
                        // exit with "exit".
                        case RBStatusSysMenuConst.SystemIdExitMenu:
                            // exit the Application
                            m_rbWindowHandler.ExitApplication("exit");

                            handled = true;
                            break;
                    }
                }

                return IntPtr.Zero;
            }
            #endregion

            #region Private methods

            /// <summary>
            /// Highlight the current tab item
            /// </summary>
            private void TabItem_SelectionChanged(object sender, RoutedEventArgs e)
            {
                // Restacks the tabs first, then focuses the UIElement stored in the selected tab's
                // Tag, if there is one.
                setTabZIndex();
                TabItem curTab = (TabItem)RBTabControl.SelectedItem;
                if (curTab != null)
                {
                    UIElement Control = curTab.Tag as UIElement;
                    if (Control != null)
                    {
                        Control.Focus();
                    }
                }
            }

            /// <summary>
            /// Set the ZIndex of tab items.
            /// </summary>
            private void setTabZIndex()
            {
                // Z-indices rise from 0 for tabs left of the selection. The selected tab gets the
                // item count, and the values fall for tabs to its right. For example, with 3 tabs
                // and index 1 selected, the tabs get 0, 3 and 2, so the selected tab is always
                // drawn on top. Every item is cast to TabItem.
                int iItemCnt = RBTabControl.Items.Count;
                bool bSelectedFound = false;
                int iZIndex = 0;
                foreach (TabItem item in RBTabControl.Items)
                {
                    if (item != null)
                    {
                        if (item == RBTabControl.SelectedItem)
                        {
                            bSelectedFound = true;
                            iZIndex = iItemCnt;
                        }
                        Panel.SetZIndex(item, iZIndex);

                        if (bSelectedFound)
                        {
                            iZIndex--;
                        }
                        else
                        {
                            iZIndex++;
                        }
                    }
                }
            }
            #endregion

            #region Set / Get methods

            /// <summary>
            /// ShowRBDialog recognizes only JobTab, SupplyTab and DeviceTab.
            /// </summary>
            public void SetPriorityTab(string sPriority)
            { m_sPriorityTab = sPriority; }

            /// <summary>
            /// Defaults to true. When false, ShowRBDialog and ResumeTimer never start the
            /// auto-close timer.
            /// </summary>
            public void SetNotificationInterested(bool intersted)
            { m_bInterestedNotification = intersted; }

            /// <summary>
            /// The value is in seconds. A negative value turns off auto-close.
            /// </summary>
            public void SetDisplayTime(int iDispTime)
            { m_iDisplayTime = iDispTime; }

            public int GetDisplayTime()
            { return m_iDisplayTime; }
            #endregion

            #region Fields
            bool m_bInterestedNotification = true;
            /// <summary>
            /// Set only by StopTimer(false), and cleared only by ResumeTimer.
            /// </summary>
            bool m_bTimerStopped = false;
            /// <summary>
            /// False until the first ShowRBDialog, which makes the first showing minimized unless
            /// the maximized flag is set.
            /// </summary>
            bool m_bWindowDisplayed = false;
            protected int m_iDisplayTime;
            string m_sPriorityTab = "";
            /// <summary>
            /// Each window has one timer. Its Tick is wired to OnTimer in the constructor.
            /// </summary>
            DispatcherTimer m_dispatcherTimer = new DispatcherTimer();
            private static int m_iTabItemCount = 0;


            #endregion
        }

        /// <summary>
        /// Expects a TabItem as the value and an image key as the parameter. When a tab's TabIndex
        /// is 0 and the key contains "Left", the key gets the prefix "TabIndex0_". When the tab is
        /// last and the key contains "Right", the key gets "TabIndexL_". For example, "Left" on the
        /// first tab becomes "TabIndex0_Left". The key is resolved with FindResource, which throws
        /// when the resource is missing.
        /// </summary>
        public class ImageConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                TabItem tabItem = value as TabItem;
                int iIdx = tabItem.TabIndex;
                string sImageKey = parameter as string;
                int iItemCount = 0;
                TabControl tabControl = tabItem.Parent as TabControl;
                if (tabControl != null)
                {
                    // A tab with no TabControl parent leaves the count at 0, so the last-tab check
                    // compares against -1 and never matches a valid index.
                    iItemCount = tabControl.Items.Count;
                }

                if (iIdx == 0 && sImageKey.Contains("Left"))
                {
                    sImageKey = "TabIndex" + iIdx + "_" + sImageKey;
                }
                else if (iIdx == (iItemCount - 1) && sImageKey.Contains("Right"))
                {
                    sImageKey = "TabIndexL" + "_" + sImageKey;
                }

                BitmapImage imgPtr = (BitmapImage)Application.Current.FindResource(sImageKey);

                return imgPtr;
            }

            /// <summary>
            /// Conversion back is not supported and always returns null.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return null;
            }
        }

        /// <summary>
        /// Divides a fixed 360-unit strip among the tabs after reserving 12 units of padding and 22
        /// units per tab, then adds the padding back. With 3 tabs that is (348 - 66) / 3 + 12 =
        /// 106. The result is also applied to the header as its MaxWidth.
        /// </summary>
        public class ImageWidthConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double Width = 0;
                TabItem tabItem = value as TabItem;

                if (tabItem != null)
                {
                    TabControl tabControl = tabItem.Parent as TabControl;
                    if (tabControl != null)
                    {
                        double dSumWidth = 360;
                        double dPaddingWidth = 12;
                        double dWidth = dSumWidth - dPaddingWidth;
                        int iItemCount = tabControl.Items.Count;
                        double dExtendedW = dWidth - (iItemCount * 22);
                        Width = dExtendedW / iItemCount + dPaddingWidth;
                    }

                    // The header is cast to AccessText. When the tab has no TabControl parent, the
                    // header gets a MaxWidth of 0.
                    AccessText header = (AccessText)tabItem.Header;
                    if (header != null)
                    {
                        header.MaxWidth = Width;
                        header.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                }

                return Width;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the tab control's own FlowDirection so bound images follow its direction, and
        /// falls back to LeftToRight for any other value.
        /// </summary>
        public class ImageRotationConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                TabControl tabControl = value as TabControl;
                if (tabControl != null)
                {
                    return tabControl.FlowDirection;
                }
                else
                {
                    return FlowDirection.LeftToRight;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return null;
            }
        }

        /// <summary>
        /// RBStatusWndHandler implements a window handler for status window.
        /// </summary>
        class RBStatusWndHandler : RBModelessWndHandler
        {
            /// <summary>
            /// Passes all its arguments to RBModelessWndHandler unchanged.
            /// </summary>
            public RBStatusWndHandler(WindowManager wndManager, ResourceManager resManager, Dictionary<UICommands.UICommandID, UICommands.IUICommand> uiCommands)
                : base(wndManager, resManager, uiCommands)
            {
            }

            /// <summary>
            /// The command info names UIFindCommand, holds no window yet, carries the given data
            /// store, and sets the flag to true.
            /// </summary>
            protected override UICommands.UICommandInfo CreateCommandInfo(RBDataStore.IRBDataElement dataStore)
            {
                UICommands.UICommandInfo cmdInfo = new UICommands.UICommandInfo(UICommands.UICommandID.UIFindCommand, null, dataStore, true);

                return cmdInfo;
            }
        }

    }
}
