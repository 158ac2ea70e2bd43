// Stand-in for Scan Center's native scan framework: presets (factory presets from the shipped presets
// file, user presets in the user's local application data, and on Windows their desktop shortcuts) and
// the scan configuration (properties, dependency rules, late validation).
namespace ScanFramework
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Xml.Linq;

  public partial class Framework
  {
    #region Presets

    private static XElement FindPreset(XElement presets, string presetId)
    {
      return presets.Elements().FirstOrDefault(p => p.Name.LocalName.Equals(presetId));
    }

    /// The user preset with this id, else the factory preset.
    private static XElement FindUserOrFactoryPreset(string presetId)
    {
      return FindPreset(LoadUser("userpresets.xml", "Presets"), presetId) ?? FindPreset(XElement.Load(DataFile("presets.xml")), presetId);
    }

    /// Preset list: factory presets first, then the user's.
    private string GetPresetInfo()
    {
      XElement factory = XElement.Load(DataFile("presets.xml"));
      XElement user = LoadUser("userpresets.xml", "Presets");
      string current = currentPresetId_;
      if (FindPreset(factory, current) == null && FindPreset(user, current) == null)
      {
        XElement def = factory.Elements().FirstOrDefault(p => (bool?)p.Attribute("isDefSelected") == true);
        current = def == null ? "" : def.Name.LocalName;
      }
      XElement list = new XElement("Presets");
      foreach (XElement preset in factory.Elements().Concat(user.Elements()))
      {
        bool isFactory = preset.Parent == factory;
        XElement item = new XElement(preset.Name,
          new XAttribute("name", (string)preset.Attribute("name")),
          new XAttribute("icon", (string)preset.Attribute("icon")),
          new XAttribute("presetType", (string)preset.Attribute("presetType")),
          new XAttribute("isFactoryDefault", isFactory ? "true" : "false"),
          new XAttribute("isCurSelected", preset.Name.LocalName.Equals(current) ? "true" : "false"),
          new XAttribute("isDefSelected", isFactory && (bool?)preset.Attribute("isDefSelected") == true ? "true" : "false"),
          new XAttribute("hasDesktopShortcut", HasShortcut(preset) ? "true" : "false"),
          new XAttribute("hasPreview", ((string)preset.Attribute("hasPreview") ?? "true").ToLowerInvariant()));
        list.Add(item);
      }
      return list.ToString(SaveOptions.DisableFormatting);
    }

    private static bool HasShortcut(XElement preset)
    {
      return "true".Equals((string)preset.Attribute("hasDesktopShortcut"), StringComparison.InvariantCultureIgnoreCase);
    }

    /// Preset data of "<presetid>..</presetid><isfactory>True|False</isfactory>".
    private string GetPresetData(XElement request)
    {
      string presetId = Value(request, "presetid");
      bool isFactory = Value(request, "isfactory").Equals("true", StringComparison.InvariantCultureIgnoreCase);
      XElement preset = FindPreset(isFactory ? XElement.Load(DataFile("presets.xml")) : LoadUser("userpresets.xml", "Presets"), presetId);
      if (preset == null)
      {
        return "";
      }
      currentPresetId_ = presetId;
      return preset.ToString(SaveOptions.DisableFormatting);
    }

    private void DeletePreset(string presetId)
    {
      XElement user = LoadUser("userpresets.xml", "Presets");
      XElement preset = FindPreset(user, presetId);
      if (preset != null)
      {
        preset.Remove();
        RemoveShortcut(preset);
        SaveUser("userpresets.xml", user);
      }
    }

    /// Saves "<presetxml><ID ...>..</ID></presetxml>:<extraData>..</extraData>" as a user preset;
    /// a preset saved over another one replaces it, and so does its desktop shortcut, made for the selected scanner.
    private void SavePreset(string payload)
    {
      int split = payload.IndexOf(":<extraData>", StringComparison.Ordinal);
      XElement presetXml = XElement.Parse(split < 0 ? payload : payload.Substring(0, split));
      XElement extra = split < 0 ? new XElement("extraData") : XElement.Parse(payload.Substring(split + 1));
      XElement preset = presetXml.Elements().FirstOrDefault();
      if (preset == null)
      {
        return;
      }
      XElement user = LoadUser("userpresets.xml", "Presets");
      if (!Value(extra, "isNewPreset").Equals("true", StringComparison.InvariantCultureIgnoreCase))
      {
        XElement old = FindPreset(user, Value(extra, "oldPresetId"));
        if (old != null)
        {
          old.Remove();
          RemoveShortcut(old);
        }
      }
      XElement same = FindPreset(user, preset.Name.LocalName);
      if (same != null)
      {
        same.Remove();
        RemoveShortcut(same);
      }
      if (HasShortcut(preset) && selected_ != null)
      {
        preset.SetAttributeValue("device", Value(selected_, "name"));
        WriteShortcut(preset);
      }
      user.Add(preset);
      SaveUser("userpresets.xml", user);
      currentPresetId_ = preset.Name.LocalName;
    }

    private bool CheckShortcutForCurrentDevice(string presetId)
    {
      XElement preset = FindPreset(LoadUser("userpresets.xml", "Presets"), presetId);
      return preset != null && HasShortcut(preset) && selected_ != null
        && Value(selected_, "name").Equals((string)preset.Attribute("device"));
    }

    private bool IsDesktopShortcutExists(string presetName)
    {
      string name = (presetName ?? "").Trim();
      if (OperatingSystem.IsWindows())
      {
        return File.Exists(ShortcutFile(name));
      }
      return LoadUser("userpresets.xml", "Presets").Elements().Any(p => HasShortcut(p)
        && ((string)p.Attribute("name")).Equals(name, StringComparison.InvariantCultureIgnoreCase));
    }

    /// The desktop shortcut of a preset: "<preset name>.lnk" on the user's desktop.
    private static string ShortcutFile(string presetName)
    {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), presetName + ".lnk");
    }

    /// On Windows, a shell link that starts the running program for a silent scan with the preset on the
    /// selected scanner: /f "<device name>" [/ip <address> for a network scanner] /preset <id>.
    private void WriteShortcut(XElement preset)
    {
      if (!OperatingSystem.IsWindows())
      {
        return;
      }
      string ip = Value(selected_, "ip");
      IPAddress address;
      dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
      dynamic link = shell.CreateShortcut(ShortcutFile((string)preset.Attribute("name")));
      link.TargetPath = Environment.ProcessPath;
      link.WorkingDirectory = Path.GetDirectoryName(Environment.ProcessPath);
      link.Arguments = string.Format("/f \"{0}\"{1} /preset {2}", Value(selected_, "name"),
        IPAddress.TryParse(ip, out address) ? " /ip " + ip : "", preset.Name.LocalName);
      link.Save();
    }

    /// On Windows, deletes the desktop shortcut of a preset that has one.
    private static void RemoveShortcut(XElement preset)
    {
      if (OperatingSystem.IsWindows() && HasShortcut(preset))
      {
        File.Delete(ShortcutFile((string)preset.Attribute("name")));
      }
    }

    /// Attribute of a user preset (a factory preset when no user preset has the id): "true"/"false".
    private string GetPresetAttributeValue(XElement request)
    {
      string presetId = Value(request, "PresetId");
      XElement preset = FindUserOrFactoryPreset(presetId);
      string value = preset == null ? null : (string)preset.Attribute(Value(request, "AttributeName"));
      return value == null ? "false" : value.ToLowerInvariant();
    }

    #endregion

    #region Scan configuration

    private static XElement ScanConfig()
    {
      return XElement.Load(DataFile("scanconfig.xml"));
    }

    /// Current settings of the connected scanner: the defaults, without the feeder on a scanner without one.
    private XElement Config()
    {
      if (config_ == null)
      {
        config_ = WithoutMissingFeeder(ScanConfig().Element("ScanConfigData"));
        foreach (XElement property in config_.Elements("Property"))
        {
          dependees_[(string)property.Attribute("name")] = (string)property.Attribute("select");
        }
      }
      return config_;
    }

    /// The properties or rules without the feeder when the connected scanner has none.
    private XElement WithoutMissingFeeder(XElement data)
    {
      if (connected_ != null && (bool?)connected_.Attribute("adf") != true)
      {
        data.Descendants("item").Where(i => (string)i.Attribute("id") == "DOCSOURCE_ADF").Remove();
      }
      return data;
    }

    private string ConfigValue(string name)
    {
      XElement property = Config().Elements("Property").FirstOrDefault(p => (string)p.Attribute("name") == name);
      return property == null ? "" : (string)property.Attribute("select");
    }

    private void SetConfigValue(string name, string value)
    {
      XElement property = Config().Elements("Property").FirstOrDefault(p => (string)p.Attribute("name") == name);
      if (property != null && value.Length > 0)
      {
        property.SetAttributeValue("select", value);
        dependees_[name] = value;
      }
    }

    /// Sends the configuration as MainPage.GetConfiguration.Success, or .Failed without a scanner.
    private void GetScanConfigInfo()
    {
      if (connected_ == null)
      {
        Raise("MainPage", "GetConfiguration.Failed", "");
        return;
      }
      Raise("MainPage", "GetConfiguration.Success", Config().ToString(SaveOptions.DisableFormatting) + ";"
        + new XElement("networkmodecount", (string)connected_.Attribute("networkmodecount") ?? "0").ToString());
    }

    /// Applies "<ScanConfigData><Property name= "x" select="v" />..</ScanConfigData>".
    private void SetScanConfigInfo(string payload)
    {
      if (payload == null || payload.Length == 0)
      {
        return;
      }
      foreach (XElement property in XElement.Parse(payload).Descendants("Property"))
      {
        SetConfigValue((string)property.Attribute("name"), (string)property.Attribute("select") ?? "");
      }
    }

    private string GetLateValidationProperties()
    {
      XElement list = new XElement("LateValidation");
      foreach (string name in ScanConfig().Element("LateValidation").Elements("rule").Select(r => (string)r.Attribute("propname")).Distinct())
      {
        list.Add(new XElement(name));
      }
      return list.ToString(SaveOptions.DisableFormatting);
    }

    private string GetDependeeList()
    {
      XElement list = new XElement("Dependees");
      foreach (string name in ScanConfig().Element("Dependencies").Elements("dependee").Select(d => (string)d.Attribute("name")).Distinct())
      {
        list.Add(new XElement(name));
      }
      return list.ToString(SaveOptions.DisableFormatting);
    }

    /// Actions that follow from '<Property name= "x" select="v" />'; the value is remembered.
    /// The feeder is offered only on a scanner that has one.
    private string GetDependantActions(string payload)
    {
      XElement request = XElement.Parse(payload);
      string name = (string)request.Attribute("name");
      string value = (string)request.Attribute("select") ?? "";
      Config();
      dependees_[name] = value;
      XElement actions = new XElement("Actions");
      foreach (XElement dependee in ScanConfig().Element("Dependencies").Elements("dependee"))
      {
        if ((string)dependee.Attribute("name") == name && (string)dependee.Attribute("select") == value)
        {
          actions.Add(dependee.Elements());
        }
      }
      return WithoutMissingFeeder(actions).ToString(SaveOptions.DisableFormatting);
    }

    /// Late validation of "<propname>x</propname><propvalue>v</propvalue>" against the current values.
    private string LateValidateData(XElement request)
    {
      string name = Value(request, "propname"), value = Value(request, "propvalue");
      Config();
      foreach (XElement rule in ScanConfig().Element("LateValidation").Elements("rule"))
      {
        string current;
        if ((string)rule.Attribute("propname") == name && (string)rule.Attribute("propvalue") == value
          && dependees_.TryGetValue((string)rule.Attribute("dependee"), out current) && current == (string)rule.Attribute("select"))
        {
          return new XElement("errordata", new XElement("error", "True"), new XElement("usermsg", (string)rule.Attribute("usermsg"))).ToString(SaveOptions.DisableFormatting);
        }
      }
      return new XElement("errordata", new XElement("error", "False"), new XElement("usermsg", "")).ToString(SaveOptions.DisableFormatting);
    }

    #endregion
  }
}
