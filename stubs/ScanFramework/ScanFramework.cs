// Stand-in for Scan Center's native scan framework (modules MODULE_SCAN and MODULE_REVIEW) and the
// scanners behind it. Scanners, factory presets and the icon table come from data files shipped beside
// this assembly; user presets and the device history live under the user's local application data.
namespace ScanFramework
{
  using System;

  /// Raised for every framework event: target screen (null = the screen in front), "Category.Status", data.
  public delegate void FrameworkCallback(string target, string id, string data);

  public class Framework
  {
    private FrameworkCallback callback_;
    private int lastErrorCode_ = 0;

    public Framework(FrameworkCallback callback)
    {
      callback_ = callback;
    }

    /// Error code of the last StartScan / ExecuteWorkFlow (0 = accepted).
    public int LastErrorCode
    {
      get { return lastErrorCode_; }
    }

    /// Starts connecting to the scanner named by "<devicename>..</devicename>[<ipaddress>..</ipaddress>]".
    public bool Connect(string deviceInfo)
    {
      return false;
    }

    /// Answers "MODULE_SCAN.<command>" / "MODULE_REVIEW.<command>".
    public string Invoke(string command, string payload)
    {
      return "";
    }

    public bool IsFactoryPreset(string presetId)
    {
      return false;
    }

    public void Uninitialize()
    {
    }
  }
}
