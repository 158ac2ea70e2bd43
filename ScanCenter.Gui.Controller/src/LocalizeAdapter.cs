namespace Calterel.Gui.Controller
{
  using System.Collections.Generic;
  using System;
  using System.Globalization;
  using Calterel.Gui.Common;
  using Calterel.Gui.Common.Property;

  /// <summary>
  /// Answers localization queries by calling the controller's Invoke with the method names given to
  /// Initialize, and caches the strings it gets back.
  /// </summary>
  public class LocalizeAdapter : ILocalizeAdapter
  {
    private string muiLocalizeMethod_ = "";
    private string muiGetLangCodeMethod_ = "";
    private string muiRtlCheckMethod_ = "";
    private string muiMetricCheckMethod_ = "";
    private static LocalizeAdapter instance_;
    private IController appController_;
    private Dictionary<string, string> localStringMap_;

    /**
     * \brief  Constructor
     *
     * @exception None
     */
    private LocalizeAdapter()
    {
      localStringMap_ = new Dictionary<string, string>();
    }

    /**
     * \brief  Static constructor
     *
     * @exception None
     */
    static LocalizeAdapter()
    {
      instance_ = new LocalizeAdapter();
    }

    /**
     * \brief  This property will return the currently active LocalizeAdapter instance.
     *
     * @param None
     * @exception None
     */
    public static LocalizeAdapter Instance
    {
      get
      {
        return instance_;
      }
    }

    /**
     * \brief  This method Initializes the instance and registers with other modules which require
     *         string localization.
     *
     * @param controller Application controller instance
     * @param stringLocalizeMethodName Name of the application string localize method.
     * @exception None
     */
    public void Initialize(IController controller, string stringLocalizeMethodName, 
      string getLangCodeMethodName, string rtlCheckMethodName, string metricCheckMethodName)
    {
      appController_ = controller;
      muiLocalizeMethod_ = stringLocalizeMethodName;
      muiGetLangCodeMethod_ = getLangCodeMethodName;
      muiRtlCheckMethod_ = rtlCheckMethodName;
      muiMetricCheckMethod_ = metricCheckMethodName;
      // The method names are stored before registering, so the adapter is complete when the
      // managers receive it.
      SytatiaPropertyManager.Instance.SetLocalizeAdapter(this);
      SytatiaHelpManager.Instance.SetLocalizeAdapter(this);
    }

    /**
    * \brief  This method returns a localized string corresponding to the guiId.
    *
    * @param guiId Gui string id.
    * @exception None
    */
    public string getLocalString(string guiId)
    {
      string localizedString = "";

      try
      {
        // A cached id is answered without calling the controller.
        localizedString = localStringMap_[guiId];
      }
      catch (KeyNotFoundException)
      {
        try
        {
          localizedString = (String)appController_.Invoke(muiLocalizeMethod_, guiId);
          // Whatever the controller returns is cached, including "" for an unknown id. If the call
          // throws, nothing is cached, "" is returned, and the next lookup tries again.
          localStringMap_[guiId] = localizedString;
        }
        catch (Exception)
        {
        }
      }

      return localizedString;
    }

    /**
     * \brief  This method returns the target language code.
     *
     * @param None.
     * @exception None
     */
    public string AppLangCode
    {
      get
      {
        try
        {
          // Any failure, including a controller not yet set, falls back to "en".
          return (String)appController_.Invoke(muiGetLangCodeMethod_);
        }
        catch (Exception)
        {
          return "en";
        }
      }
    }

    /**
     * \brief  This method returns whether RTL menu is needed.
     *
     * @param None.
     * @exception None
     */
    public bool IsRtl
    {
      get
      {
        try
        {
          // The controller answers 1 or 0; any other value, or a failure, means left-to-right.
          int needRtlMenu = Convert.ToInt32(appController_.Invoke(muiRtlCheckMethod_));
          return needRtlMenu == 1;
        }
        catch (Exception)
        {
          return false;
        }
      }
    }

    /**
     * \brief  This method returns whether we are using a Metric measured Region.
     *
     * @param None
     * @exception None
     */
    public bool IsMetric
    {
      get
      {
        try
        {
          return RegionInfo.CurrentRegion.IsMetric;
        }
        catch (Exception)
        {
          return false;
        }
      }
    }
  }
}
