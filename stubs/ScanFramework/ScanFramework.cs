// Stand-in for Scan Center's native scan framework (modules MODULE_SCAN and MODULE_REVIEW) and the
// scanners behind it. Scanners, factory presets, the icon table and the scan configuration come from
// data files shipped beside this assembly (folder ScanFramework/); user presets, the device history and
// the save settings live under the user's local application data (Calterel/ScanCenter/); scanned pages
// are blank placeholder images copied into the temp folder (ScanCenter/).
namespace ScanFramework
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Xml.Linq;

  /// Raised for every framework event: target screen (null = the screen in front), "Category.Status", data.
  public delegate void FrameworkCallback(string target, string id, string data);

  public partial class Framework
  {
    private FrameworkCallback callback_;
    private int lastErrorCode_ = 0;
    private XElement connected_;                  //!< Device element (devices file) of the connected scanner
    private XElement selected_;                   //!< <Device><name/><ip/></Device> last selected by the UI
    private string presetType_ = "";              //!< Type of the preset chosen in the UI
    private string currentPresetId_ = "";         //!< Preset whose data was asked for last
    private XElement config_;                     //!< Current scan settings (ScanConfigData, select = value)
    private Dictionary<string, string> dependees_ = new Dictionary<string, string>();

    public Framework(FrameworkCallback callback)
    {
      callback_ = callback;
    }

    /// Error code of the last StartScan / ExecuteWorkFlow (0 = accepted).
    public int LastErrorCode
    {
      get { return lastErrorCode_; }
    }

    /// Folder of the shipped data files.
    private static string DataFile(string name)
    {
      return Path.Combine(Path.GetDirectoryName(typeof(Framework).Assembly.Location), "ScanFramework", name);
    }

    /// Folder of the user's presets, device history and save settings.
    private static string UserFile(string name)
    {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Calterel", "ScanCenter", name);
    }

    private static XElement LoadUser(string name, string root)
    {
      string path = UserFile(name);
      return File.Exists(path) ? XElement.Load(path) : new XElement(root);
    }

    private static void SaveUser(string name, XElement content)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(UserFile(name)));
      content.Save(UserFile(name));
    }

    /// Parses a payload fragment ("<a>..</a><b>..</b>") under one root.
    private static XElement Fragment(string payload)
    {
      return XElement.Parse("<payload>" + (payload ?? "") + "</payload>");
    }

    private static string Value(XElement fragment, string name)
    {
      XElement e = fragment.Descendants(name).FirstOrDefault();
      return e == null ? "" : e.Value.Trim();
    }

    private void Raise(string target, string id, string data)
    {
      if (callback_ != null)
      {
        callback_(target, id, data ?? "");
      }
    }

    /// Answers "MODULE_SCAN.<command>" / "MODULE_REVIEW.<command>".
    public string Invoke(string command, string payload)
    {
      string[] parts = command.Split('.');
      string name = parts.Length > 1 ? parts[1] : "";
      if (parts[0].Equals("MODULE_REVIEW"))
      {
        return InvokeReview(name, payload);
      }
      switch (name)
      {
        case "EnumDevices": EnumDevices(Fragment(payload)); return "";
        case "SetLastSelectedDevice": SetLastSelectedDevice(Fragment(payload)); return "";
        case "SetSelectedDevice": return SetSelectedDevice(Fragment(payload)) ? "true" : "false";
        case "GetLastSelectedDeviceList": return GetLastSelectedDeviceList();
        case "GetScanConfigInfo": GetScanConfigInfo(); return "";
        case "GetLateValidationProperties": return GetLateValidationProperties();
        case "GetDependeeList": return GetDependeeList();
        case "GetDependantActions": return GetDependantActions(payload);
        case "LateValidateData": return LateValidateData(Fragment(payload));
        case "UpdatePropertyCache": SetConfigValue(Value(Fragment(payload), "propname"), Value(Fragment(payload), "propvalue")); return "";
        case "SetScanConfigInfo": SetScanConfigInfo(payload); return "";
        case "GetDimension": return Dimension((payload ?? "").Trim());
        case "GetPresetInfo": return GetPresetInfo();
        case "getPresetIcons": return XElement.Load(DataFile("icons.xml")).ToString(SaveOptions.DisableFormatting);
        case "GetPresetData": return GetPresetData(Fragment(payload));
        case "SetSelectedPresetType": presetType_ = payload ?? ""; return "";
        case "DeletePreset": DeletePreset(Value(Fragment(payload), "presetid")); return "";
        case "SavePreset": SavePreset(payload); return "";
        case "CheckShortcutForCurrentDevice": return CheckShortcutForCurrentDevice(payload) ? "true" : "false";
        case "IsDesktopShortcutExists": return IsDesktopShortcutExists(payload) ? "true" : "false";
        case "GetPresetAttributeValue": return GetPresetAttributeValue(Fragment(payload));
        case "StartScan": StartScan(Fragment(payload)); return "";
        case "FinishScanJob": FinishScanJob(Fragment(payload)); return "";
        case "ExecuteWorkFlow": ExecuteWorkFlow(Fragment(payload)); return "";
      }
      return "";
    }

    #region Devices

    private static XElement Devices()
    {
      return XElement.Load(DataFile("devices.xml"));
    }

    private static bool IsNetwork(XElement device)
    {
      IPAddress address;
      return IPAddress.TryParse((string)device.Attribute("ip"), out address);
    }

    /// The scanner of the devices file with this name and address ("" = a USB scanner).
    private static XElement FindDevice(string name, string ip)
    {
      foreach (XElement device in Devices().Elements("Device"))
      {
        if (((string)device.Attribute("name")).Equals(name, StringComparison.InvariantCultureIgnoreCase)
          && (IsNetwork(device) ? ((string)device.Attribute("ip")).Equals(ip) : ip.Length == 0))
        {
          return device;
        }
      }
      return null;
    }

    /// Starts connecting to the scanner named by "<devicename>..</devicename>[<ipaddress>..</ipaddress>]";
    /// the result comes as ConnectionStatus.Connected / Failed.
    public bool Connect(string deviceInfo)
    {
      XElement request = Fragment(deviceInfo);
      string name = Value(request, "devicename");
      if (name.Length == 0)
      {
        return false;
      }
      connected_ = FindDevice(name, Value(request, "ipaddress"));
      if (connected_ == null)
      {
        Raise(null, "ConnectionStatus.Failed", "");
        return true;
      }
      config_ = null;
      Raise(null, "ConnectionStatus.Connected",
        new XElement("processedsupported", (string)connected_.Attribute("processedsupported") ?? "true").ToString());
      return true;
    }

    /// Enumeration: cacheddevice (history and USB scanners), localnetwork, iporhost, specificsubnet,
    /// legacyand3rdparty (scanners reached through a system driver).
    private void EnumDevices(XElement request)
    {
      string type = Value(request, "enumtype");
      XElement found = new XElement("Devices");
      List<XElement> candidates = new List<XElement>();
      if (type.Equals("cacheddevice"))
      {
        foreach (XElement last in LoadUser("state.xml", "State").Elements("Devices").Elements("Device"))
        {
          string ip = (string)last.Attribute("ip");
          XElement device = FindDevice((string)last.Attribute("name"), IsNetwork(last) ? ip : "");
          if (device != null)
          {
            candidates.Add(device);
          }
        }
      }
      foreach (XElement device in Devices().Elements("Device"))
      {
        bool match = false;
        if (type.Equals("cacheddevice") || type.Equals("legacyand3rdparty"))
        {
          match = !IsNetwork(device) && (type.Equals("cacheddevice") || device.Attribute("driver") != null);
        }
        else if (type.Equals("localnetwork"))
        {
          match = IsNetwork(device);
        }
        else if (type.Equals("iporhost"))
        {
          string wanted = Value(request, "ipaddress");
          match = IsNetwork(device) && (wanted.Equals((string)device.Attribute("ip"))
            || wanted.Equals((string)device.Attribute("name"), StringComparison.InvariantCultureIgnoreCase));
        }
        else if (type.Equals("specificsubnet"))
        {
          match = IsNetwork(device) && InSubnet((string)device.Attribute("ip"), Value(request, "subnet"), Value(request, "subnetmask"));
        }
        if (match)
        {
          candidates.Add(device);
        }
      }
      foreach (XElement device in candidates.Distinct())
      {
        XElement item = new XElement("Device", new XAttribute("name", (string)device.Attribute("name")), new XAttribute("ip", (string)device.Attribute("ip")));
        if (device.Attribute("driver") != null)
        {
          item.Add(new XAttribute("driver", (string)device.Attribute("driver")));
        }
        found.Add(item);
      }
      // an empty list is a success too: the dialog tells "no device found"
      Raise("DEVICE_SELECTION_DIALOG", "EnumerationStatus.Success", found.ToString(SaveOptions.DisableFormatting));
    }

    private static bool InSubnet(string ip, string subnet, string mask)
    {
      IPAddress a, s, m;
      if (!IPAddress.TryParse(ip, out a) || !IPAddress.TryParse(subnet, out s) || !IPAddress.TryParse(mask, out m))
      {
        return false;
      }
      byte[] ab = a.GetAddressBytes(), sb = s.GetAddressBytes(), mb = m.GetAddressBytes();
      for (int i = 0; i < ab.Length && i < sb.Length && i < mb.Length; i++)
      {
        if ((ab[i] & mb[i]) != (sb[i] & mb[i]))
        {
          return false;
        }
      }
      return true;
    }

    /// Puts the device first in the history of the last selected devices (at most five).
    private void SetLastSelectedDevice(XElement request)
    {
      XElement state = LoadUser("state.xml", "State");
      XElement devices = state.Element("Devices");
      if (devices == null)
      {
        state.Add(devices = new XElement("Devices"));
      }
      string name = Value(request, "name"), ip = Value(request, "ip");
      foreach (XElement old in devices.Elements().ToList())
      {
        if (((string)old.Attribute("name")).Equals(name) && ((string)old.Attribute("ip")).Equals(ip))
        {
          old.Remove();
        }
      }
      devices.AddFirst(new XElement("Device", new XAttribute("name", name), new XAttribute("ip", ip)));
      foreach (XElement extra in devices.Elements().Skip(5).ToList())
      {
        extra.Remove();
      }
      SaveUser("state.xml", state);
    }

    private bool SetSelectedDevice(XElement request)
    {
      XElement device = new XElement("Device", new XElement("name", Value(request, "name")), new XElement("ip", Value(request, "ip")));
      bool changed = selected_ != null && !XNode.DeepEquals(selected_, device);
      selected_ = device;
      return changed;
    }

    private string GetLastSelectedDeviceList()
    {
      XElement devices = LoadUser("state.xml", "State").Element("Devices");
      return (devices == null || !devices.HasElements) ? "" : devices.ToString(SaveOptions.DisableFormatting);
    }

    #endregion

    public bool IsFactoryPreset(string presetId)
    {
      return presetId != null && FindPreset(XElement.Load(DataFile("presets.xml")), presetId) != null;
    }

    /// Ends the session: drops the running jobs and their page files.
    public void Uninitialize()
    {
      ResetScanPages();
      job_ = null;
      connected_ = null;
    }
  }
}
