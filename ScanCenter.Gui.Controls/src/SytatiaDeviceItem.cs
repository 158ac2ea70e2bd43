/*
 * Shows one device entry whose product name, address and driver come from attributes of an XML
 * root element. Double click or Enter raises DeviceSelectedEvent. The XML given to ControlData is
 * parsed as soon as it is set and again each time the control loads. IpAddress, DeviceName and
 * GetDeviceInfo read back the displayed label text rather than the parsed values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Automation.Peers;
using System.Xml.Linq;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    public partial class SytatiaDeviceItem : UserControl,IComponentConnector
    {
        /// <summary>
        /// Raw XML from ControlData, kept so the Loaded handler can apply it again.
        /// </summary>
        string controlData_ = "";

        public event EventHandler DeviceSelectedEvent;

        public string IpAddress
        {
            get
            {
                // Returns the displayed line, which after parsing is a localized prefix, " : " and
                // the value, not the bare address.
                return lblIp.Text;
            }
        }

        public string DeviceName
        {
            get
            {
                return lblProd.Text;
            }
        }

        public SytatiaDeviceItem()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SytatiaDeviceItem_Loaded);
        }

        void SytatiaDeviceItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Reapplies the last ControlData on every load; a parse failure is caught in
            // SetContent and leaves the labels as they are.
            SetContent(controlData_);
        }

        private void SetContent(string data)
        {
            try
            {
                // Only attributes of the root element are read; its element name and its children
                // are ignored, and each missing attribute leaves its label untouched.
                XDocument doc = XDocument.Parse(data);
                if (doc != null && doc.Root != null)
                {
                    XAttribute nameAttribute = doc.Root.Attribute(XName.Get("name"));
                    XAttribute ipAttribute = doc.Root.Attribute(XName.Get("ip"));
                    XAttribute driverAttribute = doc.Root.Attribute(XName.Get("driver"));

                    if (nameAttribute != null)
                    {
                        lblProd.Text = nameAttribute.Value;
                    }

                    if (ipAttribute != null)
                    {
                        string portLbl = string.Empty;
                        // The check is case-sensitive. A value containing USB gets the port label
                        // and no image URL; any other value is treated as a network address and
                        // also given to scannerImage as its source URL. Example: ip "USB001"
                        // displays the port label followed by " : USB001".
                        if (ipAttribute.Value.Contains("USB"))
                        {
                            portLbl = SytatiaPropertyManager.Instance.GetLocalString("LBL_PORT");
                        }
                        else
                        {
                            portLbl = SytatiaPropertyManager.Instance.GetLocalString("LBL_IP_ADDRESS");
                            scannerImage.SourceURL = ipAttribute.Value;
                        }
                        lblIp.Text = portLbl + " : " + ipAttribute.Value;
                    }

                    if (driverAttribute != null)
                    {
                        string driverLbl = SytatiaPropertyManager.Instance.GetLocalString("LBL_DRIVER_NAME");
                        lblDriver.Text = driverLbl + " : " + driverAttribute.Value;
                    }

                }
            }
            catch (Exception e)
            {
            }
        }

        public string ControlData 
        {
            set 
            {
                controlData_ = value;
                SetContent(controlData_);
            }
        }

        public string GetDeviceInfo()
        {
            // Joins the three label texts with no separator; DeviceItemIndex returns the same
            // string.
            string info = "";
            info = lblProd.Text;
            info += lblIp.Text;
            info += lblDriver.Text;
            return info;
        }

        public string DeviceItemIndex { get { return GetDeviceInfo(); } }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Base handling runs first, and the event is raised with null arguments.
            base.OnMouseDoubleClick(e);
            if (DeviceSelectedEvent != null)
            {
                DeviceSelectedEvent(this, null);
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            // Checked in the preview phase, so Enter still selects the device when a child element
            // has focus.
            if (e.Key == Key.Enter)
            {
                if (DeviceSelectedEvent != null)
                {
                    DeviceSelectedEvent(this, null);
                }
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaDeviceItemAutomationPeer(this);
        }

        //Show Seperator
        public bool ShowSeperator
        {
            set 
            { 
                // Hidden rather than Collapsed, so the separator keeps its space when not shown.
                Seperator.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }



    }
}
