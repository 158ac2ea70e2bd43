namespace Calterel.Gui.Common.Data
{
  /**
   * \brief  Launch information of a desktop shortcut: the preset the shortcut scans with,
   *         and whether the application runs without its full UI (silent mode).
   */
  public class ShortCutInfo
  {
    private bool isSilentMode_ = false;   //!< True when started from a desktop shortcut
    /// <summary>
    /// Starts empty rather than null, so a non-shortcut launch can be tested by Length without a
    /// null check.
    /// </summary>
    private string presetId_ = "";         //!< Preset id carried by the shortcut

    public bool IsSilentMode
    {
      get { return isSilentMode_; }
      set { isSilentMode_ = value; }
    }

    public string PresetId
    {
      get { return presetId_; }
      set { presetId_ = value; }
    }
  }
}
