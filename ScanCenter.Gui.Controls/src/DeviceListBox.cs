/*
 * Fills a list box with one SytatiaDeviceItem per child element of an enumeration XML document and
 * reports which device the user picks. Each item keeps its source element in Tag. When an item
 * raises its selection event, that item becomes the list's selection and the event is forwarded as
 * DeviceSelectedEvent. SelectedDevice then rebuilds a name and ip document from the stored
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// List of the devices of an enumeration result (&lt;Devices&gt;&lt;Device name="" ip="" driver=""/&gt;...&lt;/Devices&gt;),
    /// one SytatiaDeviceItem each; SelectedDevice = &lt;Device&gt;&lt;name&gt;N&lt;/name&gt;&lt;ip&gt;IP&lt;/ip&gt;&lt;/Device&gt;.
    /// </summary>
    public class DeviceListBox : ListBox
    {
        public event EventHandler DeviceSelectedEvent;

        public void ClearAllDevices()
        {
            this.Items.Clear();
        }

        public void SetListBoxContent(string xml)
        {
            this.Items.Clear();
            // Parse throws on malformed XML, and by then the list has already been emptied.
            List<XElement> devices = XDocument.Parse(xml).Root.Elements().ToList();
            for (int i = 0; i < devices.Count; i++)
            {
                SytatiaDeviceItem item = new SytatiaDeviceItem();
                item.ControlData = devices[i].ToString();
                item.Tag = devices[i];
                // The last item hides its separator so no line trails the list; a single device
                // gets no separator at all.
                if (i == devices.Count - 1)
                {
                    item.ShowSeperator = false;
                }
                item.DeviceSelectedEvent += new EventHandler(onDeviceSelected);
                this.Items.Add(item);
            }
        }

        public string SelectedDevice
        {
            get
            {
                SytatiaDeviceItem item = this.SelectedItem as SytatiaDeviceItem;
                if (item == null)
                    return "";
                XElement device = (XElement)item.Tag;
                // Missing attributes become empty elements, e.g. a device with only name="A"
                // yields <Device><name>A</name><ip></ip></Device>.
                return new XElement("Device",
                    new XElement("name", (string)device.Attribute("name") ?? ""),
                    new XElement("ip", (string)device.Attribute("ip") ?? "")).ToString(SaveOptions.DisableFormatting);
            }
        }

        private void onDeviceSelected(object sender, EventArgs e)
        {
            this.SelectedItem = sender;
            if (DeviceSelectedEvent != null)
            {
                DeviceSelectedEvent(this, EventArgs.Empty);
            }
        }
    }
}
