namespace Calterel.Gui.Controller
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Linq;
  using System.IO;
  using System.Windows;
  using System.Reflection;
  using System.Text;
  using Calterel.Gui.Common;
  using Calterel.Gui.Common.Property;

  /// <summary>
  /// Connects one screen's property controls to MODULE_SCAN. It keeps a map from property id to
  /// every control that shows that property.
  /// </summary>
  public class SytatiaScanDataManager : IScanPropertyAdapter
  {
    public enum DeviceTypeEnum
    {
      NETWORK,
      LOCAL
    };
    /// <summary>
    /// Both fields are static, so they are shared by every instance. Uninitilize on one screen
    /// clears the root name for all of them.
    /// </summary>
    private static string selectedPresetData = "";
    private static string scanConfigRootNodeName_ = "";
    private List<string> dependeelist_ = new List<string>();
    private List<string> currPresetParamList_ = new List<string>();
    private List<string> lateValidationPropList_ = new List<string>();
    private Dictionary<string, string> IdValMap_;
    private Dictionary<string, List<IScanPropertyControl>> propertyCtrlMap_ = new Dictionary<string, List<IScanPropertyControl>>();
    private string deviceName_ = "";
    private string deviceType_ = "";
    private string screenId_ = "";
    private bool isPresetPopulated_;

    private string configData_;

    private IController guiController_;

    private int iRetCode_;

    private bool bConnection_;

    private IScreenActivity activity_;

    private bool isNetwork;

    /// <summary>
    /// Set through NetworkModeCount. Text that is not a number, or that is outside the range of a
    /// short, throws.
    /// </summary>
    private short networkModeCount_;
   

    /**
     * \brief  Constructor
     *
     * @param None
     * @exception None
     */
    public SytatiaScanDataManager()
    {
      using (new Log())
      {
      }
    }

    /**
     * \brief  This method initializes Scan data manager.
     *
     * @param controller [in] GUI module's controller
     * @param deviceName [in] Device name
     * @param screenId [in] Screen identifier
     * @param activity [in] Screen activity
     * @exception None
     */
    public void Initialize
      (
        IController controller, 
        string deviceName, 
        string screenId,
        IScreenActivity activity
      )
    {
      // Order matters below. The late-validation list must exist before the controls are mapped,
      // because mapping sets LateValidate. The map is filled before the adapter is registered.
      using (new Log())
      {
        this.guiController_ = controller;

        // The cast requires the controller to answer a bool; GuiController does for
        // "isNetworkPort".
        this.isNetwork = (bool)guiController_.Invoke("isNetworkPort");

        if (isNetwork == true)
          this.DeviceType = DeviceTypeEnum.NETWORK.ToString();
        else
          this.DeviceType = DeviceTypeEnum.LOCAL.ToString();

        this.deviceName_ = deviceName;
        this.screenId_ = screenId;
        this.activity_ = activity;

        // Populate late validation property
        getLateValidationPropList();

        // Add scan property controls
        InitScanPropertyControls();

        // Register with SytatiaPropertyManager
        SytatiaPropertyManager.Instance.RegisterPropertyAdapter(screenId_, this);

        // Initialize dependee list
        getDependeeList();
      }
    }

    public string DeviceType
    {
      get { return deviceType_; }
      set { deviceType_ = value; }
    }

    public string NetworkModeCount
    {
      get { return networkModeCount_.ToString(); }
      set { networkModeCount_ = System.Convert.ToInt16(value); }
    }

    /**
     * \brief  This method returns device name associated with this instance.
     *
     * @param
     * @exception None
     */
    public string GetDeviceName()
    {
      return this.deviceName_;
    }

    /**
     * \brief  This method reinitializes Scan data manager.
     *
     * @param None
     * @exception None
     */
    public void Reinitialize()
    {
      // Requests the configuration for the device name given to Initialize.
      getConfig(deviceName_);
    }

    /**
     * \brief  This method returns if device is connected.
     *
     * @param void
     * @exception None
     */
    public bool isDeviceConnected()
    {
      return bConnection_;
    }

    /**
     * \brief  This method sets device connection status.
     *
     * @param bool
     * @exception None
     */
    public void setDeviceConnectionStatus(bool isConnected)
    {
      bConnection_ = isConnected;
    }

    /**
     * \brief  This method uninitializes Scan data manager.
     *
     * @param None
     * @exception None
     */
    public void Uninitilize()
    {
      using (new Log())
      {
        SytatiaPropertyManager.Instance.ClearPropertyControls(this.screenId_);
        SytatiaPropertyManager.Instance.UnregisterPropertyAdapter(this.screenId_);

        propertyCtrlMap_.Clear();
        deviceName_ = ""; screenId_ = ""; scanConfigRootNodeName_ = "";
      }
    }

    /**
    * \brief  This method Initializes scan property controls.
    *
    * @params None
    * @exception None
    */
    private void InitScanPropertyControls()
    {
      // Controls come from SytatiaPropertyManager for this screen id. With none, the map stays
      // empty and every per-property call becomes a no-op.
      List<IScanPropertyControl> ctrlList = SytatiaPropertyManager.Instance.GetProperyControls(this.screenId_);

      if (ctrlList == null)
        return;

      foreach (IScanPropertyControl ctrl in ctrlList)
      {
        if (ctrl != null)
        {
          string propertyId = ctrl.ProperyId;

          // This relies on getLateValidationPropList having run first.
          if (lateValidationPropList_.Contains(propertyId))
            ctrl.LateValidate = true;

          // Check if  property id exist in map, if does not insert id key with empty list
          // The map is dictionary, hence multiple times insertion doesn't cause any issue
          List<IScanPropertyControl> list = null;

          // Several controls can share one property id; the first control creates the list and
          // later ones are appended to it.
          try
          {
            list = propertyCtrlMap_[propertyId];
          }
          catch (Exception /*e*/)
          {
            list = new List<IScanPropertyControl>();
            propertyCtrlMap_[propertyId] = list;
          }

          list.Add(ctrl);
        }
      }
    }

    /**
     * \brief  This method populates scan parameter in all created controls.
     *
     * @param xmlData [in] xml data containing property information
     * @param enableCtrl [in] if true, populated controls are enabled
     * @exception None
     */
    public bool PopulatePropertyControls(string xmlData, bool enableCtrl)
    {
      bool retValue = false;

      // First clear control dirty flags
      var iter = propertyCtrlMap_.GetEnumerator();

      while (iter.MoveNext())
      {
        var ctrlMap = iter.Current;

        foreach (IScanPropertyControl ctrl in ctrlMap.Value)
        {
          ctrl.IsValidPropertyData = false;
          ctrl.EnableControl(false);
        }
      }

      try
      {
        XDocument document = XDocument.Load(new StringReader(xmlData));

        if (document != null)
        {
          XElement rootElement = document.Root;
          if (rootElement != null)
          {
            // The root name is remembered so that GetScanPropertyData wraps its output in the same
            // element.
            scanConfigRootNodeName_ = rootElement.Name.ToString();
            for (XElement childNode = rootElement.Elements().FirstOrDefault(); childNode != null; childNode = childNode.ElementsAfterSelf().FirstOrDefault())
            {
              // The result is true once the root has any child element, even if no control matched
              // it.
              retValue = true;

              XAttribute propertyIdAttribute = childNode.Attribute(XName.Get("name"));

              if (propertyIdAttribute != null)
              {
                string propertyId = propertyIdAttribute.Value;

                //test this candidate
                try
                {
                  List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

                  foreach (IScanPropertyControl ctrl in list)
                  {
                    if (ctrl != null)
                    {
                      ctrl.IsInternalEvent = true;

                      // Each control receives its property element as a string. It is enabled only
                      // if it accepted the data and enableCtrl is set.
                      if (ctrl.PopulateControlData(childNode.ToString()))
                      {
                        if (enableCtrl)
                          ctrl.EnableControl(true);
                      }
                    }
                  }
                }
                catch (Exception /*e*/)
                {
                  // property in payload not supported by screen
                }
              }
            }

            // Dependents are refreshed after every property is set, so the dependee values they
            // read are current.
            RepopulateDependentControl(rootElement);
          }
        }
      }
      catch (Exception /*e*/)
      {
        // Error, take it as all controls are disabled
      }
      return retValue;
    }

    private void RepopulateDependentControl(XElement rootElement)
    {
      List<IScanPropertyControl> ctrlList = SytatiaPropertyManager.Instance.GetProperyControls(this.screenId_);

      if (ctrlList == null)
        return;

      //
      // Now locate dependee controls and call OnDependeePropertyChange on them
      //

      foreach (string depProp in this.dependeelist_)
      {
        bool foundInControl = false;

        if (depProp.Length > 0)
        {
          foreach (IScanPropertyControl ctrl in ctrlList)
          {
            // A dependee shown by several controls sends one request per control.
            if (depProp.Equals(ctrl.ProperyId))
            {
              foundInControl = true;
              OnDependeePropertyChange(ctrl);
            }
          }

          // A name that no control carries is looked up as a public property of this class; see
          // the string overload.
          if (!foundInControl)
          {
            // property is not window control
            OnDependeePropertyChange(depProp);
          }
        }
      }
    }
    /**
    * \brief  This method checks if late validations in all created controls.
    *
    * @params None
    * @exception None
    */
    public bool CheckForLateValidations()
    {
      var iter = propertyCtrlMap_.GetEnumerator();

      while (iter.MoveNext())
      {
        // make sure each item in the list is unique, the list can be possibly scanned multiple times during
        // processing which should not cause issue as they again go through dirty test..
        var ctrlMap = iter.Current;
        List<IScanPropertyControl> ctrlList = ctrlMap.Value;
        foreach (IScanPropertyControl ctrl in ctrlList)
        {
           FrameworkElement frameElm = ctrl as FrameworkElement;
           
           // Only visible controls block; a hidden control in error is ignored.
           if (frameElm != null && frameElm.IsVisible && ctrl.InErrorState)
           {            
            return false;
          }
        }
      }
      return true;
    }

    /**
     * \brief  This method gets all property data which can be sent to middle ware for processing.
     *
     * @param changeOnly [in] if true, only changed properties are included.
     * @exception None
     */
    public string GetScanPropertyData(bool changeOnly = false)
    {
      StringBuilder sb = new StringBuilder();

      // Example: root "ScanConfig" gives "<ScanConfig>…</ScanConfig>". Before any
      // PopulatePropertyControls call, or after Uninitilize, the root name is empty.
      sb.AppendFormat("<{0}>", scanConfigRootNodeName_);

      var iter = propertyCtrlMap_.GetEnumerator();

      while (iter.MoveNext())
      {
        // make sure each item in the list is unique, the list can be possibly scanned multiple times during
        // processing which should not cause issue as they again go through dirty test..
        var ctrlMap = iter.Current;

        List<IScanPropertyControl> ctrlList = ctrlMap.Value;

        // Only the first control of a property is read; OnControlValueChange keeps the others in
        // step with it.
        if (ctrlList != null && ctrlList.Count > 0 && ctrlList[0].IsValidPropertyData)
        {
          if (!changeOnly || ctrlList[0].IsDirty())
          {
           string data = ctrlList[0].CurrentPropertyValue;
           if (data.Length > 0)
             sb.Append(data);
          }
        }
      }

      sb.AppendFormat("</{0}>", scanConfigRootNodeName_);

      return sb.ToString();
    }

    /**
     * \brief  This method enables/disables all controls.
     *
     * @param enable [in] if true, enables all controls
     *        else disables all controls.
     * @exception None
     */
    public void EnableAllControls(bool enable)
    {
      var iter = propertyCtrlMap_.GetEnumerator();

      while (iter.MoveNext())
      {
        // make sure each item in the list is unique, the list can be possibly scanned multiple times during
        // processing which should not cause issue as they again go through dirty test..
        var ctrlMap = iter.Current;
        List<IScanPropertyControl> ctrlList = ctrlMap.Value;

        foreach (IScanPropertyControl ctrl in ctrlList)
        {
          // Controls disabled by a dependency rule stay disabled; see EnableAndInvalidateControl.
          if (ctrl != null && ctrl.IsValidPropertyData && !ctrl.IsAutoDisabledControl)
          {
            ctrl.EnableControl(enable);
          }
        }
      }
    }

    /**
     * \brief  This method enables/disables particular property control.
     *
     * @param propertyId [in] Control unique property identifier.
     * @param enable [in] if true, enables property control
     *        else disables property control.
     * @exception None
     */
    public void EnableControl(String propertyId, bool enable)
    {
      try
      {
        // An unknown property id throws KeyNotFoundException, which is caught, so the call does
        // nothing.
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null && ctrl.IsValidPropertyData && !ctrl.IsAutoDisabledControl)
          {
            ctrl.EnableControl(enable);
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }

    /**
     * \brief  This method enables/disables particular property control.
     *
     * @param propertyId [in] Control unique property identifier.
     * @param enable [in] if true, enables property control
     *        else disables property control.
     * @exception None
     */
    public void EnableAndInvalidateControl(String propertyId, bool enable)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null && ctrl.IsValidPropertyData)
          {
            ctrl.EnableControl(enable);
            // Remembers the rule's decision so that EnableAllControls and EnableControl leave the
            // control alone.
            ctrl.IsAutoDisabledControl = (!enable);
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }
 /**
     * \brief  This method shows/hides particular property control.
     *
     * @param propertyId [in] Control unique property identifier.
     * @param show [in] if true, shows property control
     *        else hides property control.
     * @exception None
     */
    public void ShowControl(string propertyId, bool show)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null)
          {
            ctrl.ShowControl(show);
          }
        }
      }
      catch (Exception /*e*/)
      { }
    }

    /**
     * \brief  This method populates content of dependent property in corresponding property control.
     *
     * @param propertyId [in] Dependent control unique property identifier.
     * @param xmlData [in] xml data
     * @exception None
     */
    public void PopulateDependentData(string propertyId, string xmlData)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null && ctrl.IsValidPropertyData)
          {
            ctrl.PopulateControlData(xmlData);
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }

    /**
    * \brief  This method resets dirty flag to false for all property controls.
    *
    * @params None
    * @exception None
    */
    public void ResetDirtyForAllControls()
    {
      var iter = propertyCtrlMap_.GetEnumerator();

      while (iter.MoveNext())
      {
        // make sure each item in the list is unique, the list can be possibly scanned multiple times during
        // processing which should not cause issue as they again go through dirty test..
        var ctrlMap = iter.Current;
        List<IScanPropertyControl> ctrlList = ctrlMap.Value;
        foreach (IScanPropertyControl ctrl in ctrlList)
        {
          if (ctrl != null)
          {
            ctrl.ResetDirtyFlag();
          }
        }
      }
    }

    /**
    * \brief  This method resets dirty flag to false for  property controls corresponding to propertyId.
    *
    * @param propertyId [in] Control unique property id identifier.
    * @exception None
    */
    public void ResetDirtyForControl(string propertyId)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null)
          {
            ctrl.ResetDirtyFlag();
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }

    /**
    * \brief  This method connects device.
    *
    * @param None
    * @exception None
    */
    public bool connectDevice()
    {
      using (new Log())
      {
        if (guiController_.Invoke("connectDevice").Equals(false)) // Bool.FALSE
        {
          return false;
        }

        return true;
      }
    }

    public bool connectDevice(string DeviceIdentity)
    {
      using (new Log())
      {
        /* 1st set specified Device information.*/
        guiController_.Invoke("PopulateDeviceInfo", new Object[] { DeviceIdentity });

        /* 2nd connect to that device now.*/
        if (guiController_.Invoke("connectDevice").Equals(false))
          return false;

        return true;
      }
    }

    /**
     * \brief  This method get configuration from middle ware for initialization of controls.
     *
     * @param deviceName [in] name of device for which configuration is requested
     * @exception None
     */
    private void getConfig(string deviceName)
    {
      using (new Log())
      {
        guiController_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.GetScanConfigInfo", deviceName });
      }
    }

    /**
    * \brief  Parses data and separates out scan data and setup information.
    *
    * @param data [in] contains combined scan data and setup information
    * @exception None
    */
    public void parseAndInitScanData(string data)
    {
      // Array will contain groupInfo and fastestgroup status
      if (data != null && data.Length > 0)
      {
        // Example: "<cfg/>;<m>2</m>" keeps "<cfg/>" as config data and sets NetworkModeCount to 2.
        // Without exactly one ';', only the text before the first ';' is kept and the count is
        // unchanged.
        var tokens = data.Split(';');
        if (tokens.Length == 2)
        {
          try
          {
            XDocument document = XDocument.Load(new StringReader(tokens[1]));

            if (document != null)
            {
              XElement rootElement = document.Root;
              if (rootElement != null)
              {
                NetworkModeCount = rootElement.Value;
              }
            }
          }
          catch (Exception)
          {
          }
        }
        configData_ = tokens[0];
      }
    }

    /**
    * \brief  This method requests the dependee property list from middle ware.
    * Initializes list of iScan properties which need to be dynamically shown/hidden depending
    * upon other properties. Ex. properties which need to be hidden in auto trigger mode.
    *
    * @param None
    * @exception None
    */
    private void getDependeeList()
    {
      using (Log log = new Log())
      {
        string strResponse = guiController_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.GetDependeeList", "" }) as string;

        try
        {
          // A null response makes StringReader throw. The error is logged and the list stays
          // empty.
          XDocument document = XDocument.Load(new StringReader(strResponse));

          if (document != null)
          {
            XElement rootElement = document.Root;
            for (XElement childNode = rootElement.FirstNode as XElement; childNode != null; childNode = childNode.NextNode as XElement)
            {

              // Element names are the property ids; duplicates are skipped.
              if (!dependeelist_.Contains(childNode.Name.ToString()))
              {
                dependeelist_.Add(childNode.Name.ToString());
              }
            }

          }
        }
        catch (Exception e)
        {
          log.Error(e.Message);
        }

      }
    }

    private void getLateValidationPropList()
    {
      using (Log log = new Log())
      {
        string strResponse = guiController_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.GetLateValidationProperties", "" }) as string;

        try
        {
          XDocument document = XDocument.Load(new StringReader(strResponse));

          if (document != null)
          {
            XElement rootElement = document.Root;
            for (XElement childNode = rootElement.FirstNode as XElement; childNode != null; childNode = childNode.NextNode as XElement)
            {

              if (!lateValidationPropList_.Contains(childNode.Name.ToString()))
              {
                lateValidationPropList_.Add(childNode.Name.ToString());
              }
            }

          }
        }
        catch (Exception e)
        {
          log.Error(e.Message);
        }
      }
    }

    /**
    * \brief  This method gets scan data.
    *
    * @param None
    * @exception None
    */
    public string GetScanData()
    {
      return configData_;
    }

    /**
    * \brief  This method gets invoked when value of any property control is changed.
    *
    * @param ctrl [in] control whose value is changed.
    * @param values [in] changed values to synchronize.
    * @exception None
    */
    public bool OnControlValueChange(IScanPropertyControl ctrl, Dictionary<string, string> values)
    {
      if (ctrl == null)
      {
        return false;
      }

      String propertyId = ctrl.ProperyId;

      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl iScanCtrl in list)
        {
          if (iScanCtrl != null && !iScanCtrl.UniqueId.Equals(ctrl.UniqueId))
          {
            iScanCtrl.IsInternalEvent = true;
            iScanCtrl.UpdateSynchData(values);
          }
        }

        foreach (string dependeeInfo in dependeelist_)
        {
          if (dependeeInfo.Equals(ctrl.ProperyId))
          {
            OnDependeePropertyChange(ctrl);
          }
        }
      }
      catch (Exception /*e*/)
      {
        return false;
      }
      return true;
    }

    /**
    * \brief  This method updates controls based on change in value of dependee control.
    *
    * @param ctrl [in] control whose value of corresponding property is changed.
    * @exception None
    */
    private bool OnDependeePropertyChange(IScanPropertyControl ctrl)
    {
      string propertyVal = ctrl.CurrentPropertyValue;

      // The control's current value, its property XML, is the request itself.
      string strResponse = guiController_.Invoke("invokeFwApi",
        new Object[] { "MODULE_SCAN.GetDependantActions", propertyVal }) as string;

      if (strResponse != null)
      {
        PopulateDependentProperty(strResponse);
      }

      return true;
    }

    /**
    * \brief  This method updates controls based on change in value of dependee property.
    *
    * @param property [in] name of the property whose value is changed.
    * @exception None
    */
    private bool OnDependeePropertyChange(string property)
    {
      string strReq = "";
      // The dependee name must match a public property of this class, such as DeviceType or
      // NetworkModeCount.
      PropertyInfo property_info = GetType().GetProperty(property);
      if (property_info == null)
      {
        // neither a control of this screen nor a property of this class: nothing to update
        return false;
      }
      {
        StringBuilder sb = new StringBuilder();

        // Example: DeviceType NETWORK gives <Property name= "DeviceType" select="NETWORK" />.
        sb.AppendFormat("<Property name= \"{0}\" select=\"{1}\" />", property, property_info.GetValue(this, null).ToString());

        strReq = sb.ToString();
      }

      string strResponse = guiController_.Invoke("invokeFwApi", 
        new Object[] { "MODULE_SCAN.GetDependantActions", strReq }) as string;

      if (strResponse != null)
      {
        PopulateDependentProperty(strResponse);
      }

      return true;
    }

    /**
     * \brief  This methodd Populate dependent properties accoding to dependee data
     *
     * @param strResponse [in] xml data
     * @exception None
     */
    private void PopulateDependentProperty(string strResponse)
    {
      using (Log log = new Log())
      {
        try
        {
          XDocument document = XDocument.Load(new StringReader(strResponse));

          if (document != null)
          {
            XElement rootElement = document.Root;
            for (XElement childNode = rootElement.FirstNode as XElement; childNode != null; childNode = childNode.NextNode as XElement)
            {
              // A setproperty element changes one attribute of a control. A populateproperty
              // element holds property elements that are passed to their controls as new data.
              if (childNode.Name.ToString().Equals("setproperty"))
              {
                HandleStaticDependency(childNode);
              }
              else if (childNode.Name.ToString().Equals("populateproperty"))
              {
                for (XElement property = childNode.FirstNode as XElement; property != null; property = property.NextNode as XElement)
                {
                  HandleDynamicDependency(property);
                }
              }
            }
          }
        }
        catch (Exception e)
        {
          log.Error(e.Message);
        }
      }
    }

    /**
     * \brief  This methodd handles dynamic depdendency between iScan property controls
     *
     * @param xml childNode[in] xml tag child node
     * @exception None
     */
    private void HandleDynamicDependency(XElement childNode)
    {

      XAttribute propertyIdAttribute = childNode.Attribute(XName.Get("name"));

      if (propertyIdAttribute != null)
      {
        string propertyId = propertyIdAttribute.Value;

        PopulateDependentData(propertyId, childNode.ToString());
      }
    }

    /**
     * \brief  This methodd handles static depdendency between iScan property controls
     *
     * @param xml childNode[in] xml tag child node
     * @exception None
     */
    private void HandleStaticDependency(XElement childNode)
    {
      IEnumerable<XAttribute> attributes = childNode.Attributes();

      string propid = "";

      string prop = "";
      string val = "";

      foreach (XAttribute attribute in attributes)
      {
        switch (attribute.Name.ToString())
        {
          case "propid":
            {
              propid = attribute.Value;
              break;
            }
          case "property":
            {
              prop = attribute.Value;
              break;
            }
          case "value":
            {
              val = attribute.Value;
              break;
            }
          default:
            break;
        }
      }

      // Any other property name is ignored.
      switch (prop)
      {
        case "IsEnabled":
          {
            // Convert.ToBoolean accepts "true" or "false" in any case. Other text throws, which is
            // logged by PopulateDependentProperty and ends the rest of that response.
            EnableAndInvalidateControl(propid, Convert.ToBoolean(val));
            break;
          }
        case "Visibility":
          {
            ShowControl(propid, Convert.ToBoolean(val));
            break;
          }
        case "Content":
          {
            SetContent(propid, val);
            break;
          }
        case "ControlMessage":
          {
            SetControlMessage(propid, val);
            break;
          }
        default:
          break;
      }
    }

    private void SetControlMessage(String propertyId, string value)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null)
          {
            ctrl.SetControlMessage(value);
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }

    private void SetContent(String propertyId, string value)
    {
      try
      {
        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];
       
        foreach (IScanPropertyControl ctrl in list)
        {
          if (ctrl != null)
          {
            ctrl.SetContent(value);
          }
        }
      }
      catch (Exception /*e*/)
      {
      }
    }

    /**
     * \brief  This method gets presets data for specific device.
     *
     * @param presetId [in] id of the preset, whose parameter values will be
     *                      requested to pipeline.
     * @param isFactoryDefault [in] flag to get the Factory default preset information
     * @exception None
     */
    public string GetPresetsData(string presetId = "", bool isFactoryDefault = false)
    {
      string presetsData;

      string presetIdParm, isFactoryParm, payload;

      if (presetId.Length == 0)
      {
        // The preset list is returned as is, and selectedPresetData is not changed.
        presetsData = this.guiController_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.GetPresetInfo", "" }) as string;
        return presetsData;
      }

      presetIdParm = string.Format("<presetid>{0}</presetid>", presetId);
      // bool.ToString gives "True" or "False"; for example
      // "<presetid>7</presetid><isfactory>False</isfactory>".
      isFactoryParm = string.Format("<isfactory>{0}</isfactory>", isFactoryDefault.ToString());
      payload = presetIdParm + isFactoryParm;

      // Cached statically, so that a later PopulatePresetData() call with no argument uses this
      // preset.
      selectedPresetData = presetsData =
          guiController_.Invoke("invokeFwApi", new Object[] { "MODULE_SCAN.GetPresetData", payload }) as string;

      return presetsData;
    }

    /**
    * \brief  This method Parses preset data and populates all present controls.
    *
    * @param PresetData [in] [optional] Preset data string
    * @exception None
    */
    public String PopulatePresetData(string presetData = "")
    {
      String presetName = "Unknown";
      string presetXml = "";

      if (presetData.Length == 0)
      {
        presetXml = selectedPresetData;
      }
      else
      {
        presetXml = presetData;
      }

      try
      {
        XDocument document = XDocument.Load(new StringReader(presetXml));

        if (document != null)
        {
          // The list is cleared only after the XML has parsed, so a bad payload leaves the
          // previous preset's list in place.
          currPresetParamList_.Clear();
          isPresetPopulated_ = false;

          XElement rootElement = document.Root;

          if (rootElement != null)
          {
            XAttribute presetNameAttribute = rootElement.Attribute(XName.Get("name"));
            if (presetNameAttribute != null)
            {
              presetName = presetNameAttribute.Value;
            }

            for (XElement childNode = rootElement.FirstNode as XElement; childNode != null; childNode = childNode.NextNode as XElement)
            {
              // The expected shape is <preset name><ScreenId><ScanConfigData><property name=…/>.
              // Only the first child of each screen element is checked.
              XElement configData = childNode.FirstNode as XElement;

              if (configData != null)
              {
                if (configData.Name.ToString() == "ScanConfigData")
                {
                  for (XElement property = configData.FirstNode as XElement;
                      property != null; property = property.NextNode as XElement)
                  {
                    XAttribute propertyIdAttribute = property.Attribute(XName.Get("name"));
                    if (propertyIdAttribute != null)
                    {
                      string propertyId = propertyIdAttribute.Value;
                      string screenId = childNode.Name.ToString();
                      string payload = property.ToString();

                      try
                      {
                        List<IScanPropertyControl> list = propertyCtrlMap_[propertyId];

                        foreach (IScanPropertyControl ctrl in list)
                        {
                          // A value reaches a control only when the screen element's name equals
                          // the control's ScreenId.
                          if (ctrl != null && screenId.Equals(ctrl.ScreenId))
                          {
                            // List item will be visible only if one of its control is populated data from hash
                            currPresetParamList_.Add(propertyId);
                            ctrl.CurrentPropertyValue = payload;
                          }
                        }
                      }
                      catch (Exception /*e*/)
                      {
                        //property not supported by screen
                      }
                    }
                  }
                }
              }
            }

            isPresetPopulated_ = true;
          }
        }
      }
      catch (Exception /*e*/)
      {
      }

      // "Unknown" is returned when the XML fails to parse or has no name attribute.
      return presetName;
    }

    /**
    * \brief  This method gets preset icons.
    *
    * @param None
    * @exception None
    */
    public string GetPresetIcons()
    {
      return guiController_.Invoke("invokeFwApi", new Object[] { "MODULE_SCAN.getPresetIcons", "" }) as string;
    }
  }
}
