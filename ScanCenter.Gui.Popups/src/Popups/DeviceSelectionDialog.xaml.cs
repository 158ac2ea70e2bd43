/*
 * Hosts a device-discovery popup in which the user picks a search mode with radio buttons, asks
 * the controller to run MODULE_SCAN.EnumDevices with a small XML request, and selects a device
 * from the list that comes back. Results arrive asynchronously through OnFrameworkCallback, which
 * fills the list and re-enables the controls that were disabled while the search ran. Selecting or
 * cancelling records an outcome string plus extra data and closes the container, and
 * TriggerCallback hands those values and the event id to the container's OnClosePopup. The Scale
 * dependency property drives a shared ScaleTransform that the constructor starts at zero.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Calterel.Gui.Common;
using System.Globalization;
using System.Windows.Threading;
using Calterel.Gui.Controls;

namespace Calterel.Gui.Popups
{
	public partial class DeviceSelectionDialog : System.Windows.Controls.UserControl, IPopupDialog
	{
		private const string dlgName_ = "DeviceDiscovery";
		private string titleString_ = "";
		private string eventId_ = "";
        /// <summary>
        /// Outcome passed to OnClosePopup; it starts as "DiscoveryCancel", so closing without a
        /// selection reports a cancel.
        /// </summary>
        private string dialogData_= "";
        private string extraData_ = "";
        private IController controller_;
        private IPopupContainer mainContainer_;
        private IActivityContainer activityContainer_;
        public string Title
        {
            get
            {
                return titleString_;
            }
            set
            {
                titleString_ = value;
                // Guards against the named element not existing yet, for example when Title is set
                // before InitializeComponent has run.
                if (TitleText != null)
                {
                    TitleText.Content = titleString_;
                }
            }
        }

        /// <summary>
        /// One transform instance serves as both RenderTransform (set in the constructor) and
        /// LayoutTransform (set by Scale), so changing it affects whichever of them is attached.
        /// </summary>
        ScaleTransform scaleTransform_ = new ScaleTransform();

        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(DeviceSelectionDialog),
                                        new PropertyMetadata(new PropertyChangedCallback(OnScaleChange)));

        /// <summary>
        /// Forwards a dependency-property change to the CLR Scale setter, which applies the value
        /// to both axes of the transform.
        /// </summary>
        private static void OnScaleChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DeviceSelectionDialog dialog = sender as DeviceSelectionDialog;
            if (dialog != null)
            {
                dialog.Scale = Convert.ToDouble(e.NewValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public double Scale
        {
            get
            {
                // ScaleY is always written together with ScaleX, so ScaleX alone represents the
                // scale.
                return scaleTransform_.ScaleX;
            }
            set
            {
                scaleTransform_.ScaleX = value;
                scaleTransform_.ScaleY = value;
                // LayoutTransform is attached only when a container exists; otherwise the
                // transform acts only through RenderTransform.
                if (mainContainer_ != null)
                {
                    this.LayoutTransform = scaleTransform_;
                }
            }
        }
		//---------------------------------------------------------------------
		public DeviceSelectionDialog(IPopupContainer mainContainer, IController controller, 
                                            string eventId, string extraData)
		{
			this.InitializeComponent();
            activityContainer_ = mainContainer as IActivityContainer;
			mainContainer_ = mainContainer;
			eventId_ = eventId;
            controller_ = controller;
			// Runs before any radio button is checked, so every text box starts disabled and the
			// Search button stays off.
			HandleRadioButtonState();
            // A zero scale around the centre of LayoutRoot collapses the dialog until Scale is
            // set.
            scaleTransform_.ScaleX = 0;
            scaleTransform_.ScaleY = 0;
            scaleTransform_.CenterX = this.LayoutRoot.Width / 2;
            scaleTransform_.CenterY = this.LayoutRoot.Height / 2;
            this.RenderTransform = scaleTransform_;

            //attach the events from devicelistbox
            Device_List.DeviceSelectedEvent += new EventHandler(Device_List_DeviceSelectedEvent);

            //attach keydown events
            rbutton_Search_Local_Subnet.KeyDown += new KeyEventHandler(rbutton_Search_Local_Subnet_KeyDown);
            rbutton_search_legacy_thirdparty.KeyDown += new KeyEventHandler(rbutton_search_legacy_thirdparty_KeyDown);
            txtBox_Device_Name_or_IP.KeyDown += new KeyEventHandler(txtBox_KeyDown);
            txtBox_Subnet.KeyDown += new KeyEventHandler(txtBox_KeyDown);
            txtBox_Subnet_Mask.KeyDown += new KeyEventHandler(txtBox_KeyDown);

			// attach the event for active help button is clicked
            help_button.BtnClickHandler += new EventHandler(help_button_BtnClickHandler);
            dialogData_ = "DiscoveryCancel";
            extraData_ = "";
		}

		private void help_button_BtnClickHandler(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void rbutton_Search_Local_Subnet_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return)
			{
				InitiateSearch();
			}
		}

		private void rbutton_search_legacy_thirdparty_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				InitiateSearch();
			}
		}

		private void DeviceSelectionDialog_Loaded(object sender, RoutedEventArgs e)
		{
			this.rbutton_Scanners_Already_Found.IsChecked = true;
		}

		private void OnClick_ScannersAlreadyFound(object sender, RoutedEventArgs e)
		{
			HandleRadioButtonState();
		}

		/// <summary>
		/// Checking this mode starts an enumeration straight away, with no Search click, so it
		/// keeps Search disabled. Both the Loaded handler and OnPopupLoaded check this button, but
		/// WPF raises Checked only when the value actually changes, so a second check does not send
		/// a second request.
		/// </summary>
		private void rbutton_Scanners_Already_Found_Checked(object sender, RoutedEventArgs e)
		{
			HandleRadioButtonState();
			string reqString = "<enumtype>cacheddevice</enumtype>";
			EnableAllControls(false);
			waitSpinner.Spin = true;
			controller_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.EnumDevices", reqString });
			button_Search.IsEnabled = false;
		}

		private void OnCheck_SearchLocalSubnet(object sender, RoutedEventArgs e)
		{
			ClearDeviceList();
			HandleRadioButtonState();
		}

		private void OnCheck_SearchByNameOrIp(object sender, RoutedEventArgs e)
		{
			ClearDeviceList();
			HandleRadioButtonState();
			txtBox_Device_Name_or_IP.Focus();
		}

		private void OnCheck_SearchSelectedSubnet(object sender, RoutedEventArgs e)
		{
			ClearDeviceList();
			HandleRadioButtonState();
			txtBox_Subnet.Focus();
		}

		private void OnCheck_SearchLegacyThirdparty(object sender, RoutedEventArgs e)
		{
			ClearDeviceList();
			HandleRadioButtonState();
		}

		private void ClearDeviceList()
		{
			Device_List.ClearAllDevices();			
			button_device_select.IsEnabled = false;
		}

		/// <summary>
		/// Each mode enables only its own inputs. Search is enabled when the chosen mode has its
		/// text filled in (name or IP; subnet and mask both), and always for local-subnet and
		/// legacy modes. In cached mode it stays off. WorkerPool.CancelQueues is called on every
		/// change of mode.
		/// </summary>
		private void HandleRadioButtonState()
		{
			bool enableButton = false;
			WorkerPool.CancelQueues();
            if (rbutton_Search_by_name_or_IP.IsChecked == false)
            {
				txtBox_Device_Name_or_IP.IsEnabled = false;
			}
			else
			{
				txtBox_Device_Name_or_IP.IsEnabled = true;
				if(txtBox_Device_Name_or_IP.Text.Trim().Length > 0)
				{
					enableButton = true;
				}
			}
			if (rbutton_Search_selected_subnet.IsChecked == false)
			{
				txtBox_Subnet.IsEnabled = false;
				txtBox_Subnet_Mask.IsEnabled = false;
				Subnet_Label.IsEnabled = false;
				Subnet_Mask_Label.IsEnabled = false;
			}
			else
			{
				Subnet_Label.IsEnabled = true;
				Subnet_Mask_Label.IsEnabled = true;
				txtBox_Subnet.IsEnabled = true;
				txtBox_Subnet_Mask.IsEnabled = true;
				if(txtBox_Subnet.Text.Trim().Length > 0 && txtBox_Subnet_Mask.Text.Trim().Length > 0)
				{
					enableButton = true;
				}
			}
			// These two modes need no typed input, so Search is always available for them.
			if (rbutton_search_legacy_thirdparty.IsChecked == true || rbutton_Search_Local_Subnet.IsChecked == true)
			{					
				enableButton = true;
			}

			button_Search.IsEnabled = enableButton;
		}

		private void OnClick_Btn_Search(object sender, RoutedEventArgs e)
		{
			InitiateSearch();
		}

		/// <summary>
		/// Text from the user passes through SecurityElement.Escape so it cannot break the XML
		/// fragment; for example "a&amp;b" becomes "a&amp;amp;b". If none of the four modes is
		/// checked, the request is sent with an empty string.
		/// </summary>
		private void InitiateSearch()
		{
			string reqString = "";
			// Disabling the controls also clears the list, so results from an earlier search never
			// sit alongside new ones.
			EnableAllControls(false);
            if (rbutton_Search_Local_Subnet.IsChecked == true)
            {
				reqString = "<enumtype>localnetwork</enumtype>";
			}
            else if (rbutton_Search_by_name_or_IP.IsChecked == true)
            {
				reqString = "<enumtype>iporhost</enumtype>";
				reqString += "<ipaddress>" + System.Security.SecurityElement.Escape(txtBox_Device_Name_or_IP.Text) + "</ipaddress>";
			}
            else if (rbutton_Search_selected_subnet.IsChecked == true)
            {
				reqString = "<enumtype>specificsubnet</enumtype>";
				reqString += "<subnet>" + System.Security.SecurityElement.Escape(txtBox_Subnet.Text) + "</subnet>";
				reqString += "<subnetmask>" + System.Security.SecurityElement.Escape(txtBox_Subnet_Mask.Text) + "</subnetmask>";
			}
            else if (rbutton_search_legacy_thirdparty.IsChecked == true)
            {
				reqString = "<enumtype>legacyand3rdparty</enumtype>";
			}

			waitSpinner.Spin = true;
			controller_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.EnumDevices", reqString });
		}

		private void EnableAllControls(bool enable)
		{
			 rbutton_Scanners_Already_Found.IsEnabled =enable;
			 rbutton_Search_by_name_or_IP.IsEnabled = enable;
			 rbutton_search_legacy_thirdparty.IsEnabled = enable;
			 rbutton_Search_Local_Subnet.IsEnabled = enable;
			 rbutton_Search_selected_subnet.IsEnabled = enable;			
			 button_cancel_device_search.IsEnabled = enable;

            // IsChecked is a nullable bool. Cached mode keeps Search off even when re-enabling,
            // while any other state, null included, follows enable.
            if (rbutton_Scanners_Already_Found.IsChecked != null)
            {
                if ((bool)rbutton_Scanners_Already_Found.IsChecked == true)
                {
                    button_Search.IsEnabled = false;
                }
                else
                {
                    button_Search.IsEnabled = enable;
                }
            }
            else
            {
                button_Search.IsEnabled = enable;
            }

            // Only the disabling pass clears the list. The re-enabling pass in OnFrameworkCallback
            // runs after the new contents have been set, so it must not clear them.
            if (!enable)
			{
				Device_List.Items.Clear();
				button_device_select.IsEnabled = false;
			}

			Device_List.IsEnabled = enable;
		}

		private void OnClick_Btn_Cancel(object sender, RoutedEventArgs e)
		{
			// Without a container nothing is recorded and the dialog stays open.
			if (mainContainer_ != null)
			{				
                dialogData_ = "DiscoveryCancel";
                extraData_ = "";
				mainContainer_.CloseContainer();
			}
		}

		private void OnClick_Btn_Select(object sender, RoutedEventArgs e)
		{
			SelectDevice();
		}

		/// <summary>
		/// SelectedDevice is stored as the extra data together with "DiscoverySelect";
		/// TriggerCallback later passes both to OnClosePopup.
		/// </summary>
		private void SelectDevice()
		{
			string deviceInfo = Device_List.SelectedDevice;

			if (mainContainer_ != null)
			{
                dialogData_ = "DiscoverySelect";
				extraData_ = deviceInfo;
				mainContainer_.CloseContainer();
			}			
		}

		#region IP address validation

		private void txtBox_Subnet_TextChanged(object sender, TextChangedEventArgs e)
		{
			if(txtBox_Subnet.Text.Trim().Length > 0 && txtBox_Subnet_Mask.Text.Trim().Length > 0)
			{
				button_Search.IsEnabled = true;
			}
			else
			{
				button_Search.IsEnabled = false;
			}
		}

		private void txtBox_Subnet_Mask_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (txtBox_Subnet.Text.Trim().Length > 0 && txtBox_Subnet_Mask.Text.Trim().Length > 0)
			{
				button_Search.IsEnabled = true;
			}
			else
			{
				button_Search.IsEnabled = false;
			}
		}

		private void txtBox_Device_Name_or_IP_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (txtBox_Device_Name_or_IP.Text.Trim().Length > 0)
			{
				button_Search.IsEnabled = true;
			}
			else
			{
				button_Search.IsEnabled = false;
			}

			// Compares the untrimmed length with exactly 255, so the toast appears when the text
			// reaches that length and not for any other length.
			if (txtBox_Device_Name_or_IP.Text.Length == 255)
			{
				if (activityContainer_ != null)
				{
					activityContainer_.ShowToast(txtBox_Device_Name_or_IP, "HELP_MAX_LENGTH_SEARCH_BY_NAME_OR_IP");
				}
			}
		}

		#endregion

		/// <summary>
		/// cmdId is split on CmdContants.cmdSeparator with empty parts dropped; the second part is
		/// the event name and the third its status, for example "x", "EnumerationStatus",
		/// "Success". Missing parts become empty strings and match nothing. Any status other than
		/// Success or Failed leaves the spinner running and the controls disabled.
		/// </summary>
		public void OnFrameworkCallback(string cmdId, string data)
		{
            string[] cmdParts = cmdId.Split(CmdContants.cmdSeparator, StringSplitOptions.RemoveEmptyEntries);
            string eventName = (cmdParts.Length > 1 ? cmdParts[1] : "");
            string eventStatus = (cmdParts.Length > 2 ? cmdParts[2] : "");

			if (eventName.Equals("EnumerationStatus"))
			{
				if (eventStatus.Equals("Success"))
				{
					// Fill the list before EnableAllControls(true), which enables the list without
					// clearing it, and only then check the item count for the empty-result toast.
					Device_List.SetListBoxContent(data);
					waitSpinner.Spin = false;
					EnableAllControls(true);
					if (Device_List.Items.Count == 0)
					{
						if (activityContainer_ != null)
						{
							activityContainer_.ShowToast(toastParent, "HELP_NO_DEVICE_FOUND");
						}
					}
				}
				else if (eventStatus.Equals("Failed"))
				{
					// A failed search leaves the list empty, since it was cleared when the search
					// started.
					waitSpinner.Spin = false;
					EnableAllControls(true);
				}
			}
		}       
        //-------------------------------FRAMEWORK GLUE CODE-----------------------------------//

        public void SetParent(Window parent)
        {
            //do not set owner if this is not a modal dialog or 
            //container is not a window since settings these attributes can cause issues.
            //E.g. can cause main window to hide behind when we bring help window to top.
            //It is caller's responsibility to set appropriate properties settings
        }
        public string DialogName { get { return dlgName_; } }
        /// <summary>
        /// Requires mainContainer_ to be non-null; the outcome passed is whatever the Select or
        /// Cancel handler last recorded, or the cancel default set in the constructor.
        /// </summary>
        public bool TriggerCallback()
        {
            mainContainer_.OnClosePopup(eventId_, dialogData_, extraData_);
            return true;
        }
        
        public bool OnPopupLoaded()
		{
            rbutton_Scanners_Already_Found.IsChecked = true;
            return true;
        }
        
        public void ShowHelp()
        {
            // The help topic is looked up by DialogName, the constant "DeviceDiscovery".
            SytatiaHelpManager.Instance.ShowHelpTopic(DialogName);
        }
		private void onDeviceListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{	
			
			// This only ever enables Select; ClearDeviceList and EnableAllControls(false) are what
			// disable it again.
			if(Device_List.SelectedIndex> -1)
			{
				button_device_select.IsEnabled = true;
			}			

		}
		private void Device_List_DeviceSelectedEvent(object sender, EventArgs e)
		{				
			SelectDevice();			
			button_device_select.Focus();
		}

		/// <summary>
		/// Return starts a search only while Search is enabled, so a required field left empty
		/// blocks it; the radio-button Return handlers do not check this.
		/// </summary>
		private void txtBox_KeyDown(object sender, KeyEventArgs e)
		{			
			if (e.Key == Key.Return && button_Search.IsEnabled)
			{
				InitiateSearch();
			}			
		}
	}
}
