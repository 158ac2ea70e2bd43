namespace Calterel.Gui.Controller
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Xml.Linq;
  using Calterel.Gui.Common;
  using Calterel.Gui.Common.Data;
  using ScanFramework;

  /**
   * \brief  Application controller: answers the UI's commands, fronts the scan framework and
   *         hands the framework's events to the activity container.
   */
  public class GuiController : IController
  {
    /// <summary>
    /// The instance is created when the type is first used, and its constructor hooks the
    /// framework's event callback at that point, before any container is set.
    /// </summary>
    private static GuiController instance_ = new GuiController();
    private IActivityContainer container_;                      //!< Receives the callbacks, shows message boxes
    private ScanDeviceInfo deviceInfo_ = new ScanDeviceInfo();  //!< Current scanner
    private bool deviceKnown_ = false;                          //!< Current scanner taken from the command line or the history
    private ShortCutInfo shortCutInfo_ = new ShortCutInfo();
    private Dictionary<string, string> strings_;
    private string langCode_ = "en";
    private string currentScreen_ = "";
    private uint win32Handle_ = 0;
    private Framework framework_;

    /**
     * \brief  Constructor
     *
     * @exception None
     */
    private GuiController()
    {
      // Framework events that arrive before SetContainer are dropped by OnFrameworkEvent, not
      // queued.
      framework_ = new Framework(OnFrameworkEvent);
    }

    /**
     * \brief  The application's controller.
     */
    public static GuiController Instance
    {
      get { return instance_; }
    }

    /**
     * \brief  Desktop-shortcut launch information (silent mode, preset id).
     */
    public ShortCutInfo ShortCutInfo
    {
      get { return shortCutInfo_; }
    }

    /**
     * \brief  Scanner chosen on the command line (/f, /ip) or later by the user.
     */
    public ScanDeviceInfo DeviceInfo
    {
      get { return deviceInfo_; }
    }

    /**
     * \brief  Sets the container which receives the framework callbacks and shows message boxes.
     *
     * @param container [in] activity container (the host window)
     */
    public void SetContainer(IActivityContainer container)
    {
      container_ = container;
    }

    /**
     * \brief  Releases the scan framework (end of session).
     */
    public void Uninitialize()
    {
      framework_.Uninitialize();
    }

    public void SetWin32Handle(string type, uint handle)
    {
      win32Handle_ = handle;
    }

    public bool GetFlag(string flagid)
    {
      // Compared without regard to case; every other flag id answers false.
      if (flagid.Equals("isfactorypreset", StringComparison.InvariantCultureIgnoreCase))
      {
        return framework_.IsFactoryPreset(shortCutInfo_.PresetId);
      }
      // "disableanimation": animations stay on
      return false;
    }

    public object Invoke(string name, params object[] args)
    {
      // A missing argument becomes "", and so does a null one, because Convert.ToString(null)
      // returns an empty string; the cases below never see null in arg0 or arg1.
      string arg0 = (args != null && args.Length > 0) ? Convert.ToString(args[0]) : "";
      string arg1 = (args != null && args.Length > 1) ? Convert.ToString(args[1]) : "";
      switch (name)
      {
        case "getGuiString":
        case "getOemString":
          return GetString(arg0);
        case "getAppLangCode":
          // The strings are loaded first so that the code returned is the table actually used,
          // which is "en" when the UI language has no file.
          LoadStrings();
          return langCode_;
        case "isRtlLayout":
          LoadStrings();
          // Answers 1 or 0 rather than a bool; LocalizeAdapter.IsRtl treats only 1 as
          // right-to-left.
          return CultureInfo.GetCultureInfo(langCode_).TextInfo.IsRightToLeft ? 1 : 0;
        case "isMetricSystem":
          return RegionInfo.CurrentRegion.IsMetric ? 1 : 0;
        case "getDeviceFreindlyName":
          return CurrentDevice().FriendlyName;
        case "getDeviceIPAddress":
          return CurrentDevice().IpV4;
        case "getDeviceDisplayName":
          return CurrentDevice().GetDeviceDisplayString();
        case "getDeviceList":
          return FormatDeviceList(framework_.Invoke("MODULE_SCAN.GetLastSelectedDeviceList", ""), arg0);
        case "FormatDeviceList":
          return FormatDeviceList(arg0, arg1);
        case "PopulateDeviceInfo":
          deviceInfo_.PopulateDeviceInfo(arg0);
          // Once the device is set here, CurrentDevice no longer replaces it with the most recent
          // history entry.
          deviceKnown_ = true;
          return null;
        case "connectDevice":
          // Without a friendly name, Connect is never called and the answer is false.
          return CurrentDevice().FriendlyName.Length > 0 && framework_.Connect(deviceInfo_.GetDeviceInfo());
        case "isNetworkPort":
          return CurrentDevice().IsNetworkConnected;
        case "setCurrentScreen":
          currentScreen_ = arg0;
          return null;
        case "disableCloseButton":
          // 1 greys the close command; any other number enables it again.
          DisableCloseButton(Convert.ToInt32(args[0]) == 1);
          return null;
        case "showMsgBox":
          return ShowMessageBox(args);
        case "getLastErrorCode":
          return framework_.LastErrorCode;
        case "RefreshDesktop":
          RefreshDesktop();
          return null;
        case "getShortCutPreset":
          return shortCutInfo_.PresetId;
        case "invokeFwApi":
          return framework_.Invoke(arg0, arg1);
      }
      return null;
    }

    /**
     * \brief  Current scanner; without one from the command line or the user, the last one used.
     */
    private ScanDeviceInfo CurrentDevice()
    {
      // The history fallback runs at most once. The flag is set before the lookup, so an empty
      // history is not asked for again.
      if (!deviceKnown_ && !deviceInfo_.IsValidCommandLineDevice)
      {
        deviceKnown_ = true;
        XElement last = FirstDevice(framework_.Invoke("MODULE_SCAN.GetLastSelectedDeviceList", ""));
        if (last != null)
        {
          // This rebuilds the entry in the <Device><name/><ip/> shape that PopulateDeviceInfo
          // reads. A missing attribute becomes an empty element.
          deviceInfo_.PopulateDeviceInfo(new XElement("Device", new XElement("name", (string)last.Attribute("name")),
            new XElement("ip", (string)last.Attribute("ip"))).ToString());
        }
      }
      return deviceInfo_;
    }

    private static XElement FirstDevice(string deviceList)
    {
      if (deviceList == null || deviceList.Length == 0)
      {
        return null;
      }
      // Only the first entry, the most recent one, is used. Text that is not XML makes Parse
      // throw.
      return XElement.Parse(deviceList).Elements().FirstOrDefault();
    }

    /**
     * \brief  Builds the device combo XML from the framework's last selected device list
     *         (<Devices><Device name=".." ip=".."/>..</Devices>, most recent first).
     *
     * @param lastSelectedList [in] device list of MODULE_SCAN.GetLastSelectedDeviceList
     * @param enableAll [in] "1" = every entry can be chosen and the first one is selected, "0" = only the device search entry
     */
    private string FormatDeviceList(string lastSelectedList, string enableAll)
    {
      // With no history, the search entry stays selected.
      XElement combo = new XElement("Property", new XAttribute("name", "devicelist"), new XAttribute("select", "search"));
      int index = 0;
      if (lastSelectedList != null && lastSelectedList.Length > 0)
      {
        foreach (XElement device in XElement.Parse(lastSelectedList).Elements())
        {
          ScanDeviceInfo info = new ScanDeviceInfo();
          info.FriendlyName = (string)device.Attribute("name");
          string ip = (string)device.Attribute("ip");
          // An address that is not a dotted IPv4 quad is dropped, so the entry shows as USB; for
          // example "Desk" with no usable ip gives "Desk : USB".
          info.IpV4 = info.ValidateIpv4Address(ip) ? ip : "";
          // Ids count from 1 in list order, so id "1" is the most recent device.
          XElement item = new XElement("item", new XAttribute("id", (++index).ToString()), info.GetDeviceDisplayString());
          if (!enableAll.Equals("1"))
          {
            item.Add(new XAttribute("enabled", "false"));
          }
          combo.Add(item);
        }
        // not connected: nothing chosen, so that repopulating never opens the search or reconnects by itself
        combo.Attribute("select").Value = enableAll.Equals("1") ? "1" : "";
      }
      // The search entry is always appended last, even when the history is empty.
      combo.Add(new XElement("item", new XAttribute("id", "search"), GetString("LBL_LAUNCH_DEV_SEARCH_SCRN")));
      return combo.ToString(SaveOptions.DisableFormatting);
    }

    /**
     * \brief  Returns the text of a string id from the string table beside this assembly.
     */
    private string GetString(string id)
    {
      LoadStrings();
      string text;
      if (strings_.TryGetValue(id, out text))
      {
        return text;
      }
      // An unknown id gives "", not the id itself.
      return "";
    }

    /**
     * \brief  Loads res/strings/<language>.xml (the user's UI language, else English) once.
     */
    private void LoadStrings()
    {
      // The table is loaded once per process. A later change of UI language is not picked up.
      if (strings_ != null)
      {
        return;
      }
      strings_ = new Dictionary<string, string>();
      string folder = Path.Combine(Path.GetDirectoryName(typeof(GuiController).Assembly.Location), "res", "strings");
      string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
      // en.xml must exist; otherwise XDocument.Load throws on the first string lookup.
      if (!File.Exists(Path.Combine(folder, lang + ".xml")))
      {
        lang = "en";
      }
      langCode_ = lang;
      foreach (XElement s in XDocument.Load(Path.Combine(folder, lang + ".xml")).Root.Elements("string"))
      {
        // If an id appears twice, the later entry wins.
        strings_[(string)s.Attribute("id")] = s.Value;
      }
    }

    /**
     * \brief  Framework event: "<Target>.<Category>.<Status>" to the container; the target defaults
     *         to the screen in front.
     */
    private void OnFrameworkEvent(string target, string id, string data)
    {
      if (container_ != null)
      {
        // Example: target null, current screen "Scan" and id "Connect.Done" give
        // "Scan.Connect.Done".
        DeliverCallback((target ?? currentScreen_) + "." + id, data);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeliverCallback(string id, string data)
    {
      container_.OnUICallback(id, data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int ShowMessageBox(object[] args)
    {
      if (container_ == null)
      {
        // Without a container, no box is shown and 1 is returned.
        return 1;
      }
      return container_.ShowMessageBox(args);
    }

    private const uint SC_CLOSE = 0xF060;
    private const uint MF_BYCOMMAND = 0x0;
    private const uint MF_GRAYED = 0x1;
    private const int SHCNE_ASSOCCHANGED = 0x08000000;

    [DllImport("user32.dll")]
    private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    [DllImport("user32.dll")]
    private static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

    [DllImport("shell32.dll")]
    private static extern void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

    /**
     * \brief  Greys (or enables again) the close command of the host window.
     */
    private void DisableCloseButton(bool disable)
    {
      // Before SetWin32Handle supplies a window, this does nothing.
      if (win32Handle_ != 0)
      {
        IntPtr menu = GetSystemMenu(new IntPtr(win32Handle_), false);
        // MF_BYCOMMAND makes SC_CLOSE a command id rather than a menu position. The grey flag is
        // either set or cleared.
        EnableMenuItem(menu, SC_CLOSE, MF_BYCOMMAND | (disable ? MF_GRAYED : 0));
      }
    }

    /**
     * \brief  Lets the shell redraw the desktop after a shortcut was added or removed.
     */
    private void RefreshDesktop()
    {
      SHChangeNotify(SHCNE_ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
    }
  }
}
