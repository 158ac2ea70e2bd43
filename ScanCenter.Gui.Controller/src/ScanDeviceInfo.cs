namespace Calterel.Gui.Controller
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.IO;
    using System.Xml.Linq;

  /// <summary>
  /// Holds one scanner's name and optional IPv4 address. A non-empty address is what marks it as a
  /// network device.
  /// </summary>
  public class ScanDeviceInfo
  {
    private string portName_;            //!< Contains port name when device is connected through USB
    private bool isNetworkDevice_;       //!< True if device is connected over ethernet network
    private string friendlyName_ = "";      //!< Scanner friendly name (supplied by user)
    private string ipv4Address_ = "";       //!< Internet Protocol version 4 address for scanner
    private bool isValidCommandLineDevice_;         //!< Set if device came as command line parameter
    private bool isFriendlyNameProvided;
    private bool isIpAddressProvided;
    private string vendorName_;
    private string modelName_;

    /**
     * \brief  Constructor
     *
     * @exception None
     */
    public ScanDeviceInfo()
    {
      isNetworkDevice_ = false;
      isFriendlyNameProvided = false;
      isIpAddressProvided = false;
    }

    /**
     * \brief  Getter/setter for friendly name of scanner
     *
     * @exception None
     */
    public string FriendlyName
    {
      get
      {
        return friendlyName_;
      }
      set
      {
        friendlyName_ = value;
      }
    }

    /**
     * \brief  Getter/setter for ipv4 address of scanner
     *
     * @exception None
     */
    public string IpV4
    {
      get
      {
        return ipv4Address_;
      }
      set
      {
        // The value must not be null. IsNetworkConnected follows from whether it is empty.
        ipv4Address_ = value;
        if (ipv4Address_.Length > 0)
        {
          isNetworkDevice_ = true;
        }
        else
        {
          isNetworkDevice_ = false;
        }
      }
    }

    /**
     * \brief  Getter for network device
     *
     * @exception None
     */
    public bool IsNetworkConnected
    {
      get
      {
        return isNetworkDevice_;
      }
    }

    /**
     * \brief  Getter/setter for validity of device entry
     *
     * @exception None
     */
    public bool IsValidCommandLineDevice
    {
      get
      {
        return isValidCommandLineDevice_;
      }
      set
      {
        isValidCommandLineDevice_ = value;
      }
    }

    /**
     * \brief  This method sets device information based on key/pair parameter
     *
     * @param tagId is a string identifying the context (/f, /ip)
     * @param tagValue is a string containing value associated with context
     * @exception None
     */
    public void FromCmdLine(string tagId, string tagValue)
    {
      // Tags are compared without regard to case. Other tags are ignored and leave the device
      // unchanged.
      if (tagId.Equals("/f", StringComparison.InvariantCultureIgnoreCase))
      {
        FriendlyName = tagValue;
        isFriendlyNameProvided = true;
        IsValidCommandLineDevice = true;
      }
      else if (tagId.Equals("/ip", StringComparison.InvariantCultureIgnoreCase))
      {
        isIpAddressProvided = true;
        // The address is not checked here; Validate rejects anything that is not a dotted IPv4
        // quad.
        IpV4 = tagValue;
        IsValidCommandLineDevice = true;
      }
    }

    /**
     * \brief  This method validates device information provided on the command line
     *
     * @param None
     * @exception None
     */
    public bool Validate()
    {
      // With neither /f nor /ip given, the device is valid.
      bool isValid = true;

      // Test it to validate for emptiness
      if (isFriendlyNameProvided && FriendlyName.Length < 1)
      {
        isValid = false;
      }
      else if (!isFriendlyNameProvided && isIpAddressProvided)
      {
        // Do not support addition of network device without friendly name
        isValid = false;
      }

      if (isIpAddressProvided)
      {
        if (isValid)
        {
          // Test it to avoid Ipv6 format
          if (IpV4.Length > 0)
          {
            isValid = ValidateIpv4Address(IpV4);
          }
          else
          {
            isValid = false;
          }
        }
      }

      return isValid;
    }

    /**
     * \brief  This method populates scanner infor by parsing xml data passed as parameter
     *
     * @param DeviceInfo is a string containing XmlDocument which has device information
    * sample payload format is <name> scanner_name</name><ip>240.0.1.1</ip>
    * while ip address is optionally available when device is connected througb USB
     * @exception None
     */
    public bool PopulateDeviceInfo(string DeficeInfo)
    {
      // Input that is not well-formed XML throws here. The sample payload in the comment above
      // needs an enclosing root element to load.
      XDocument document = XDocument.Load(new StringReader(DeficeInfo));

      if (document != null)
      {
        XElement rootElement = document.Root;
        if (rootElement != null)
        {
          // The walk moves only through sibling elements. A text or comment node between children
          // ends it, because the cast gives null.
          for (XElement childNode = rootElement.FirstNode as XElement; childNode != null; childNode = childNode.NextNode as XElement)
          {
            if (childNode.Name.ToString().Equals("name"))
            {
              //
              //Note: The Trim is going to be needed unless VisualCore fixes the
              // IsFriendlyNameValid() regular expression.
              //
              this.FriendlyName = childNode.Value.Trim();
            }
            else if (childNode.Name.ToString().Equals("ip"))
            {
              IpV4 = childNode.Value.Trim();

              // An invalid address is cleared, which turns the device into a USB device.
              if (!ValidateIpv4Address(IpV4))
              {
                IpV4 = "";
              }
            }
          }
        }
      }
      // The answer is true for any input that parses.
      return true;
    }

    /**
     * \brief  This method validates ip address when device is connected through USB or network
     *
     * @param Ipv4Address is a string containing valid ip address format
     * @exception None
     */
    public bool ValidateIpv4Address(string Ipv4Address)
    {
      IPAddress validateIpAddress;

      bool retVal = IPAddress.TryParse(Ipv4Address, out validateIpAddress);

      // The parser also reads "1", "1.2" or "1.2.3" as an address: only a dotted quad is taken
      if (!retVal || Ipv4Address.Split('.').Length != 4)
      {
        return false;
      }

      if (validateIpAddress != null)
      {
        //
        // Ipv6 address are also technically valid/accepted by the IPAddress.TryParse
        // method, but we don't want to allow that kind of IP in the Scan Center UI.  So,
        // we'll want to reject them if the TryParse is counterfeed on it.
        //
        if (validateIpAddress.AddressFamily != AddressFamily.InterNetwork)
          return false;
      }
      return true;
    }

    /**
     * \brief  This method returns device information in xml format which can be parsed by middle ware
     *
     * @param None
     * @exception None
     */
    public string GetDeviceInfo()
    {
      string providedInfo = "<devicename>" + System.Security.SecurityElement.Escape(FriendlyName) + "</devicename>";
      if (IsNetworkConnected)
      {
        providedInfo += "<ipaddress>" + IpV4 + "</ipaddress>";
      }
      return providedInfo;
    }

    /**
     * \brief  This method returns device information in bif user friendly format
     *
    * Based on device connection type it formats device information
     * @param None
     * @exception None
     */
    public string GetDeviceDisplayString()
    {
      string providedInfo = this.FriendlyName;

      // An empty name gives "", even when an address is set.
      if (providedInfo.Length > 0)
      {
        if (this.IpV4.Length > 0)
        {
          providedInfo += " : " + this.IpV4;
        }
        else
        {
          // it is USB device
          providedInfo += " : USB";
        }
      }
      return providedInfo;
    }
  }
}
