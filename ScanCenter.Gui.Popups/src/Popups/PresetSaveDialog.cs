namespace Calterel.Gui.Popups
{
  using Calterel.Gui.Common;
  using System;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Threading;
  using System.Xml.Linq;
  using System.Text.RegularExpressions;
  using System.Windows.Markup;
  using System.CodeDom.Compiler;
  using Calterel.Gui.Controls;

  /// <summary>
  /// Defines the preset save dialog interaction logic
  /// </summary>
  public partial class PresetSaveDialog : UserControl, IPopupDialog
  {
    /// <summary>
    /// Dependency property defined for Scale property.
    /// </summary>
    public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(PresetSaveDialog), new PropertyMetadata(new PropertyChangedCallback(OnScaleChange)));
    #region The nested class

    /// <summary>A class used to hold preset Data</summary>
    public class PresetData
    {
      /// <summary>
      /// Gets or sets the Parameter Id
      /// </summary>
      public string Parameter
      {
        get;
        set;
      }

      /// <summary>
      /// Gets or sets the Parameter value
      /// </summary>
      public string Value
      {
        get;
        set;
      }

      /// <summary>
      /// Gets or sets a value indicating whether the Parameter is root parameter
      /// </summary>
      public bool IsRootElement
      {
        get;
        set;
      }
    }
    #endregion

    #region Member variables

    /// <summary>
    /// The delay time
    /// </summary>
    private const int delayTime_ = 400;

    /// <summary>
    /// The controller object.
    /// </summary>
    private IController controller_ = null;

    /// <summary>
    /// Interface object for dialog
    /// </summary>
    private IPopupContainer mainContainer_ = null;

    /// <summary>
    /// Interface object for activity container.
    /// </summary>
    private IActivityContainer activityContainer_ = null;

    /// <summary>
    /// Title string
    /// </summary>
    private string titleString_ = "";

    /// <summary>
    /// The popup window object.
    /// </summary>
    private Window popupParent_ = null;

    /// <summary>
    /// The flag to indicate whether current preset is factory preset.
    /// </summary>
    private bool isCurrentIsFactory_ = false;

    /// <summary>
    /// The flag to indicate whether it is new preset.
    /// </summary>
    private bool isNewPreset_ = false;

    /// <summary>
    /// The flag to indicate whether preset name is valid.
    /// </summary>
    private bool isValidPresetName_ = false;

    /// <summary>
    /// The flag to indicate whether preset has desktop shortcut.
    /// </summary>
    private bool hasDskShortcut_ = false;

    /// <summary>
    /// DesktopShortcutChkBox State ( checked or unchecked)
    /// </summary>
    private bool DskShortcutChkBoxState_ = false;

    /// <summary>
    /// The data of this dialog
    /// </summary>
    private string dialogData_ = "";

    /// <summary>
    /// The preset data received.
    /// </summary>
    private string presetData_ = "";

    /// <summary>
    /// The preset information for current preset.
    /// </summary>
    private string currentPresetInfo_ = "";

    /// <summary>
    /// The initial preset name for current preset.
    /// </summary>
    private string initialPresetName_ = "";

    /// <summary>
    /// Old Preset identifier.
    /// </summary>
    private string oldPresetId_ = "";

    /// <summary>
    /// Old Preset icons's path.
    /// </summary>
    private string oldPresetIcon_ = "";

    /// <summary>
    /// Old Preset type.
    /// </summary>
    private string oldPresetType_ = "";

    /// <summary>
    /// The flag to indicate whether the new preset can be added or not.
    /// </summary>
    private bool canAddNewPreset = true;

    /// <summary>
    /// The event's identifier.
    /// </summary>
    private string eventId_ = "";

    /// <summary>
    /// Stroes the timer reference to display an error message 
    /// after the key is pressed and the text box value is validated.
    /// </summary>
    private System.Threading.Timer keyPressTimer_ = null;

    /// <summary>
    /// Flag to indicate whether the timer is running or not
    /// </summary>
    private bool isTimerRunning = false;

    /// <summary>
    /// Holds the special keys (without shift key) that should not be allowed for inclusion
    /// </summary>
    private Key[] normalDiscardedKeys_ =
     new Key[]
        {
          Key.Oem1,
          Key.Oem2,
          Key.Oem5,
          Key.Divide,
          Key.Multiply,
          Key.Oem102
        };

    /// <summary>
    /// Holds the special keys that should not be allowed for inclusion
    /// </summary>
    private Key[] shiftDiscardedKeys_ =
     new Key[]
        {
          Key.Oem1,
          Key.D8,
          Key.OemComma,
          Key.OemPeriod,
          Key.Divide,
          Key.Multiply,
          Key.Oem7,
          Key.Decimal,
          Key.Oem2,
          Key.Oem5
        };

    /// <summary>
    /// Holds the Discarded characters that should not be allowed
    /// </summary>
    private char[] discardedChars_ =
      new char[]
        {
          ';',
          '/',
          '\\',
          ':',
          '*',
          '?',
          '<',
          '>',
          '|',
          '\"'
        };

    /// <summary>
    /// Holds the extra Invalid characters that should not be allowed
    /// </summary>
    private char[] extraInvalidChar = new char[]
        {
          '@',
          '[',
          ']',
          '='
        };

    /// <summary>
    /// The scale factor 
    /// </summary>
    private ScaleTransform scaleTransform_ = new ScaleTransform();

    /// <summary>
    /// The regular expression
    /// </summary>
    private static Regex _invalidXMLChars = new Regex(
      @"[^\\u0009\\u000a\\u000d\\u0020-\\uD7FF\\uE000-\\uFFFD]",
      RegexOptions.Compiled);
    #endregion

    /// <summary>
    /// Flag to check preview
    /// </summary>
    private bool isPreview_ = false;

    /// <summary>
    /// Initializes a new instance of the PresetSaveDialog class.
    /// </summary>
    /// <param name="mainContainer">The main container.</param>
    /// <param name="controller">The controller</param>
    /// <param name="eventId">The event identifier.</param>
    /// <param name="extraData">The extra data</param>
    public PresetSaveDialog(IPopupContainer mainContainer, IController controller, string eventId, string extraData)
    {
      this.InitializeComponent();
      this.activityContainer_ = mainContainer as IActivityContainer;
      this.mainContainer_ = mainContainer;
      this.eventId_ = eventId;
      this.controller_ = controller;
      this.dialogData_ = "";

      // Scaling
      scaleTransform_.ScaleX = 0;
      scaleTransform_.ScaleY = 0;
      scaleTransform_.CenterX = LayoutRoot.Width / 2;
      scaleTransform_.CenterY = LayoutRoot.Height / 2;
      // The transform starts at scale 0, so the dialog is invisible until Scale is set. Its centre
      // is the middle of LayoutRoot.
      this.RenderTransform = scaleTransform_;

      // Part 0 is the preset data XML and part 1, when present, is the current preset info XML.
      // Without a ':' the info stays empty, its load throws inside PopulateCurrentPresetInfo's
      // catch, and the defaults apply: save-new is checked and save-current is left enabled.
      string[] extraDataParts = extraData.Split(':');
      if (extraDataParts.Length > 1)
      {
        currentPresetInfo_ = extraDataParts[1];
      }
      presetData_ = extraDataParts[0];

      // This must run before the shortcut check below, because it fills oldPresetId_ and sets
      // which radio button is checked.
      PopulateCurrentPresetInfo(currentPresetInfo_);

      //To set DesktopShortcutChkBox state (checked or unchecked)
      DskShortcutChkBoxState_ = CheckShortcutAvailability(oldPresetId_);

      // The preset already has a desktop shortcut and is being saved in place, so the box is
      // forced on and locked.
      if (DskShortcutChkBoxState_ && rbutton_save_current.IsChecked == true)
      {
        DesktopShortcut_chkBox.IsChecked = true;
        DesktopShortcut_chkBox.IsEnabled = false;
      }
    }

    /// <summary>
    /// Check for desktop shortcut availability
    /// </summary>
    /// <param name="presetId">Desktop PresetID</param>
    /// <returns>Status of the desktop shortcut availability</returns>
    public bool CheckShortcutAvailability(string presetId)
    {
      // Without a controller the shortcut is assumed to exist.
      bool retVal = true;

      if (controller_ != null)
      {
        string stringResult = controller_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.CheckShortcutForCurrentDevice", presetId }) as string;
        // Only "true", compared case-insensitively, keeps the result true.
        if (!stringResult.Equals("true", StringComparison.InvariantCultureIgnoreCase))
          retVal = false;
      }

      return retVal;
    }

    /// <summary>
    /// Handles the Populated Current Preset Info
    /// </summary>
    /// <param name="currentPresetInfo">Current Preset </param>
    private void PopulateCurrentPresetInfo(string currentPresetInfo)
    {
      try
      {
        // Every exception is swallowed. Fields read before a failure keep their values; for
        // example, Convert.ToBoolean throws on anything but "true"/"false" in any case, and the
        // elements after it are skipped.
        XDocument doc = XDocument.Load(new System.IO.StringReader(currentPresetInfo));
        if (doc != null && doc.Root != null)
        {
          // Only direct children of the root are visited. NextNode as XElement gives null for a
          // comment or text node, so the walk stops there.
          XElement currentPresetElement = (doc.Root.FirstNode as XElement);
          while (currentPresetElement != null)
          {
            if (currentPresetElement.Name.Equals(XName.Get("presetimage")))
            {
              this.custome_preset_icon.SourceImage = currentPresetElement.Value;
            }
            else if (currentPresetElement.Name.Equals(XName.Get("icon")))
            {
              this.oldPresetIcon_ = currentPresetElement.Value;
            }
            else if (currentPresetElement.Name.Equals(XName.Get("presettype")))
            {
              this.oldPresetType_ = currentPresetElement.Value;
            }
            else if (currentPresetElement.Name.Equals(XName.Get("presetname")))
            {
              this.initialPresetName_ = currentPresetElement.Value;
              this.selected_preset_name.Text = initialPresetName_;
            }
            else if (currentPresetElement.Name.Equals(XName.Get("isfactory")))
            {
              this.isCurrentIsFactory_ = System.Convert.ToBoolean(currentPresetElement.Value);
            }
            else if (currentPresetElement.Name.Equals(XName.Get("presetid")))
            {
              this.oldPresetId_ = currentPresetElement.Value;
            }
            else if (currentPresetElement.Name.Equals(XName.Get("addnew")))
            {
              this.canAddNewPreset = System.Convert.ToBoolean(currentPresetElement.Value);
            }
            // Adding desktop shortcut check state for current preset
            else if (currentPresetElement.Name.Equals(XName.Get("hasDesktopShortcut")))
            {
              this.hasDskShortcut_ = System.Convert.ToBoolean(currentPresetElement.Value);
            }
            else if (currentPresetElement.Name.Equals(XName.Get("preview")))
            {
              this.isPreview_ = System.Convert.ToBoolean(currentPresetElement.Value);
            }
            currentPresetElement = currentPresetElement.NextNode as XElement;
          }
        }
      }
      catch (System.Exception)
      {
      }

      // Factory presets cannot be overwritten, so save-current is disabled.
      if (isCurrentIsFactory_)
      {
        this.rbutton_save_current.IsEnabled = false;
      }

      if (canAddNewPreset == false)
      {
        this.rbutton_save_new.IsEnabled = false;
        this.preset_name.IsEnabled = false;
        // Checking a radio button raises its Checked handler, which keeps isNewPreset_ in step
        // with the selection.
        this.rbutton_save_current.IsChecked = true;
      }
      else
      {
        this.rbutton_save_new.IsChecked = true;
        this.preset_name.IsEnabled = true;
      }
    }

    #region Properties

    /// <summary>
    /// Gets or sets the Scale.
    /// </summary>
    public double Scale
    {
      get
      {
        return this.scaleTransform_.ScaleX;
      }

      set
      {
        this.scaleTransform_.ScaleX = value;
        this.scaleTransform_.ScaleY = value;

        if (this.mainContainer_ != null)
        {
          // LayoutTransform is applied only when hosted in a popup container; otherwise just the
          // RenderTransform set in the constructor takes effect.
          this.LayoutTransform = scaleTransform_;
        }
      }
    }

    /// <summary>
    /// Gets or sets the Title.
    /// </summary>
    public string Title
    {
      get
      {
        return titleString_;
      }

      set
      {
        titleString_ = value;
        if (txtTitle != null)
        {
          txtTitle.Content = titleString_;
        }
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Handles the OnScaleChanged event of the PresetSaveDialog control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void OnScaleChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      PresetSaveDialog thisUserControl = (sender as PresetSaveDialog);
      if (thisUserControl != null)
      {
        // The dependency property value is converted with the invariant culture and pushed into
        // Scale, which scales both axes equally.
        thisUserControl.Scale = System.Convert.ToDouble(e.NewValue, CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Called when Button save preset ok is clicked.
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void button_save_preset_ok_Click(object sender, RoutedEventArgs e)
    {
      // Both checks show a message box and return, leaving the dialog open so the user can correct
      // the name.
      if (IsValidPresetName() == false)
      {
        return;
      }

      if (IsSameDesktopShortcutExists() == true)
      {
        return;
      }

      if (mainContainer_ != null)
      {
        // The result has the form "<presetxml>…</presetxml>:<extraData>…</extraData>", with the
        // same ':' separator the constructor splits on.
        string presetxml = string.Format("<presetxml>{0}</presetxml>", generatePresetXml());
        // get new preset id
        string newPresetId = generatePresetId(isNewPreset_ ? this.preset_name.Text : this.selected_preset_name.Text);
        string strData = string.Format("{0}:<extraData><isNewPreset>{1}</isNewPreset><oldPresetId>{2}</oldPresetId><preview>{3}</preview><NewPresetId>{4}</NewPresetId></extraData>",
                        presetxml, this.isNewPreset_, IconIdPath.EncodeForXml(oldPresetId_), this.isPreview_, newPresetId);

        // update oldPresetId -- to check if error happended
        this.oldPresetId_ = generatePresetId(this.preset_name.Text);

        // dialogData_ is set before closing because TriggerCallback hands it to OnClosePopup.
        // Cancel leaves it empty.
        this.dialogData_ = strData;
        mainContainer_.CloseContainer();
      }
    }

    /// <summary>
    /// Generates Preset Xml
    /// </summary>
    /// <returns>String of Preset xml</returns>
    private string generatePresetXml()
    {
      string retXml = "";
      string presetName = this.initialPresetName_;
      string presetId = this.oldPresetId_;
      if (isNewPreset_)
      {
        presetName = this.preset_name.Text.Trim();
        presetId = generatePresetId(this.preset_name.Text);
      }
      else
      {
        presetName = this.selected_preset_name.Text.Trim();
        presetId = generatePresetId(this.selected_preset_name.Text);
      }

      //Creating the Desktop Shortcut Tag
      bool isShortcutExist = false;

      if (this.DesktopShortcut_chkBox.IsChecked == true)
      {
        isShortcutExist = true;
      }

      string attr;
      // The saved preset is always marked as currently selected, not the default and not a factory
      // default. Icon and type are carried over from the current preset info.
      attr = string.Format("name=\"{0}\" isCurSelected=\"{1}\" isDefSelected=\"{2}\" isFactoryDefault=\"{3}\" hasDesktopShortcut=\"{4}\" hasPreview=\"{5}\" icon=\"{6}\" presetType=\"{7}\"",
                           presetName, true, false, false, isShortcutExist, isPreview_, oldPresetIcon_, oldPresetType_);
      attr = IconIdPath.EncodeForXml(attr);
      // The element is named by the preset id, so its start and end tags must use the same
      // generated id.
      retXml += (string.Format("<{0} {1}>", presetId, attr));

      // There is no catch here, so malformed preset data throws out of the OK click handler. Only
      // the root's child elements are copied; the root itself is replaced by the preset id
      // element.
      XDocument doc = XDocument.Load(new System.IO.StringReader(presetData_));
      if (doc != null && doc.Root != null)
      {
        XElement presetElement = (doc.Root.FirstNode as XElement);
        while (presetElement != null)
        {
          retXml += presetElement;

          presetElement = presetElement.NextNode as XElement;
        }
      }
      retXml += (string.Format("</{0}>", presetId));
      return retXml;
    }

    /// <summary>
    /// Called when button save preset cancel is clicked.
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void button_save_preset_cancel_Click(object sender, RoutedEventArgs e)
    {
      if (mainContainer_ != null)
      {
        // An empty string is what tells the receiver that the dialog was cancelled.
        this.dialogData_ = "";
        mainContainer_.CloseContainer();
      }
    }

    /// <summary>
    /// Called when the preset name is changed ( < 32 bytes)
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void preset_name_TextChanged(object sender, TextChangedEventArgs e)
    {
      // KeyDown only blocks typed keys. Pasted text is caught here, and the whole field is cleared
      // rather than just the bad characters.
      if (IsContainInvalidChar(preset_name.Text))
      {
        preset_name.Text = "";
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(preset_name, "HELP_RESTRICTED_CHAR_PRESET");
        }
        return;
      }

      // The toast fires only when the length reaches exactly 32, not for longer text.
      if (preset_name.Text.Length == 32)
      {
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(preset_name, "HELP_MAX_PRESET_LENGTH");
        }
      }
    }

    /// <summary>
    /// Called when the selected preset name is changed ( < 32 bytes)
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void selected_preset_name_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (IsContainInvalidChar(selected_preset_name.Text))
      {
        selected_preset_name.Text = "";
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(selected_preset_name, "HELP_RESTRICTED_CHAR_PRESET");
        }
        return;
      }

      if (selected_preset_name.Text.Length == 32)
      {
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(selected_preset_name, "HELP_MAX_PRESET_LENGTH");
        }
      }
    }

    /// <summary>
    /// Used to handle the string if it got any special characters
    /// </summary>
    /// <param name="strInput">The input string</param>
    /// <returns>Truen if it contains special char</returns>
    private bool IsContainInvalidChar(string strInput)
    {
      bool retValue = false;

      // Only discardedChars_ is consulted here.
      foreach (char inputChar in strInput)
      {
        if (discardedChars_.Contains(inputChar))
        {
          retValue = true;
          break;
        }
      }

      return retValue;
    }

    /// <summary>
    /// The time is for the Key Press
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    private static void KeyPressTimerCallback(object sender)
    {
      PresetSaveDialog dialog = sender as PresetSaveDialog;
      if (dialog != null)
      {
        // The timer callback runs off the UI thread, so the toast is marshalled to the dispatcher.
        // The timer is then disposed, which makes it one-shot.
        dialog.Dispatcher.BeginInvoke((Action)(() => { dialog.ShowInavlidPresetNameError(); }));

        if (dialog.keyPressTimer_ != null)
        {
          dialog.keyPressTimer_.Dispose();
          dialog.keyPressTimer_ = null;
        }

        dialog.isTimerRunning = false;
      }
    }

    /// <summary>
    /// Shows the Invalid Presetname Error
    /// </summary>
    private void ShowInavlidPresetNameError()
    {
      // No duplicate toast is shown at 32 characters, where the max-length toast already applies.
      if (!ValidatePresetName(this.preset_name.Text)
        && activityContainer_ != null && this.preset_name.Text.Length < 32)
      {
        activityContainer_.ShowToast(preset_name, "HELP_PRESET_EXISTS");
      }
    }

    /// <summary>
    /// Check is the preset name is valid
    /// </summary>
    /// <returns>Validity of the preset name</returns>
    private bool IsValidPresetName()
    {
      bool isValidName = false;

      // Writing back the trimmed text raises preset_name_TextChanged. Only preset_name is trimmed
      // here; the selected name is trimmed later inside generatePresetId.
      this.preset_name.Text = this.preset_name.Text.Trim();

      if (isNewPreset_)
      {
        if (this.preset_name.Text.Length < 1)
        {
          ShowUserMessage("MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_EMPTY_NAME");
          isValidName = false;
        }
        else
        {
          isValidName = ValidatePresetName(this.preset_name.Text);
          if (!isValidName)
          {
            ShowUserMessage("MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_DUPLICATE_NAME");
          }
        }
      }
      else
      {
        if (this.selected_preset_name.Text.Length < 1)
        {
          ShowUserMessage("MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_EMPTY_NAME");
          isValidName = false;
        }
        else
        {
          isValidName = ValidatePresetName(this.selected_preset_name.Text);
          if (!isValidName)
          {
            ShowUserMessage("MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_DUPLICATE_NAME");
          }
        }
      }

      return isValidName;
    }

    /// <summary>
    /// Checks if the same desktop shortcut exists
    /// </summary>
    /// <returns>Status of the desktop shortcut existance</returns>
    private bool IsSameDesktopShortcutExists()
    {
      bool isSameDesktopShortcutExists = false;
      // The check is skipped while the box is disabled, which is the case where the current preset
      // already has its shortcut.
      if (controller_ != null && this.DesktopShortcut_chkBox.IsEnabled)
      {
        // The raw name is sent, not the generated id.
        string checkResultString = controller_.Invoke("invokeFwApi", new object[] { "MODULE_SCAN.IsDesktopShortcutExists", isNewPreset_ ? this.preset_name.Text : this.selected_preset_name.Text }) as string;

        // Any answer other than "true" (in any case) counts as no existing shortcut.
        if (checkResultString.Equals("true", StringComparison.InvariantCultureIgnoreCase))
        {
          ShowUserMessage("MSGTITLE_SHORTCUT", "MSGSTRING_SHORTCUT_SAME_PRESET_EXIST");
          isSameDesktopShortcutExists = true;
          return isSameDesktopShortcutExists;
        }
      }

      return isSameDesktopShortcutExists;
    }

    /// <summary>
    /// Shows the User Message
    /// </summary>
    /// <param name="msgTitle">Messagebox Title</param>
    /// <param name="msgContent">Messagebox Content</param>
    private void ShowUserMessage(string msgTitle, string msgContent)
    {
      if (popupParent_ != null)
      {
        // The host window is hidden while the message box call runs and shown again afterwards.
        popupParent_.Opacity = 0;
      }
      this.controller_.Invoke("showMsgBox", new object[] { msgTitle, msgContent, (int)MessageBoxImage.Question });
      if (popupParent_ != null)
      {
        popupParent_.Opacity = 1;
      }
    }

    /// <summary>
    /// Called when a key is pressed while in the preset name text box
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void preset_name_KeyDown(object sender, KeyEventArgs e)
    {
      // The comparison requires Shift alone. Shift combined with Ctrl or Alt falls through to the
      // unshifted key list.
      if (Keyboard.Modifiers == ModifierKeys.Shift) //Shift key is pressed
      {
        if (shiftDiscardedKeys_.Contains(e.Key))
        {
          if (activityContainer_ != null)
          {
            activityContainer_.ShowToast(preset_name, "HELP_RESTRICTED_CHAR_PRESET");
          }
          e.Handled = true;
        }
      }
      else if (normalDiscardedKeys_.Contains(e.Key))//Handles multiple symbol keys (/ * \ ?)    
      {
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(preset_name, "HELP_RESTRICTED_CHAR_PRESET");
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Called when a key is pressed while in the selected preset name text box
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void selected_preset_name_KeyDown(object sender, KeyEventArgs e)
    {
      if (Keyboard.Modifiers == ModifierKeys.Shift) //Shift key is pressed
      {
        if (shiftDiscardedKeys_.Contains(e.Key))
        {
          if (activityContainer_ != null)
          {
            activityContainer_.ShowToast(selected_preset_name, "HELP_RESTRICTED_CHAR_PRESET");
          }
          e.Handled = true;
        }
      }
      else if (normalDiscardedKeys_.Contains(e.Key))//Handles multiple symbol keys (/ * \ ?)    
      {
        if (activityContainer_ != null)
        {
          activityContainer_.ShowToast(selected_preset_name, "HELP_RESTRICTED_CHAR_PRESET");
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Handles the Loaded event of the UserControl control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    #region Private methods

    /// <summary>
    /// Helps to validate the preset name with the internal preset name duplications.
    /// </summary>
    /// <param name="presetName">Name of the preset.</param>
    /// <returns>Validated preset name</returns>
    private bool ValidatePresetName(string presetName)
    {
      string presetId = this.generatePresetId(presetName);
      // With no activity container nothing is checked, and the result from the previous call is
      // returned again (false before the first check).
      if (activityContainer_ != null)
      {
        bool isPresetNameExist = false;
        if (activityContainer_ != null)
        {
          // check whether the preset already exists
          object checkResult = activityContainer_.invokeContainer("MainPage", "IsPresetExists", new object[] { presetId });
          // A null answer from the container counts as "does not exist".
          if (checkResult != null)
          {
            isPresetNameExist = System.Convert.ToBoolean(checkResult);
          }
        }
        // A name is rejected only when its id already exists and either this is a new preset or
        // the id differs from the preset being edited. Saving the current preset under its own
        // name therefore passes.
        isValidPresetName_ = (isPresetNameExist && (this.isNewPreset_ || !this.oldPresetId_.Equals(presetId))) ? false : true;
      }

      return isValidPresetName_;
    }

    /// <summary>
    /// Generates the preset id.
    /// </summary>
    /// <param name="presetName">Name of the preset.</param>
    /// <returns>preset id as string</returns>
    private string generatePresetId(string presetName)
    {
      // Ids ignore case and all spaces, so "My Scan" and "myscan" produce the same id and are
      // treated as the same preset by ValidatePresetName.
      string presetId = presetName.Trim();
      presetId = presetId.ToUpper();
      presetId = presetId.Replace(" ", "");
      presetId = CommonUtility.EncodeToBase64(presetId);
      // '=', '+' and '/' cannot appear in XML names, so they become '_', '.' and '-'. For example
      // "ab+c/d==" turns into "_ab.c-d__" once the prefix is added.
      presetId = presetId.Replace('=', '_');
      presetId = presetId.Replace('+', '.');
      presetId = presetId.Replace('/', '-');

      // The leading underscore keeps the id a legal XML element name even when the Base64 text
      // starts with a digit, because generatePresetXml uses the id as the element name.
      presetId = presetId.Insert(0, "_");
      return presetId;
    }

    #endregion

    #region Radio button events

    /// <summary>
    /// Called when is the check box state is set to true
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void rbutton_save_new_Checked(object sender, RoutedEventArgs e)
    {
      // isNewPreset_ decides which text box every save step reads.
      isNewPreset_ = true;
      if (this.preset_name != null)
      {
        this.preset_name.IsEnabled = true;
        this.preset_name.Focus();
      }
    }

    /// <summary>
    /// Called when is the check box state is set to false
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void rbutton_save_new_Unchecked(object sender, RoutedEventArgs e)
    {
      isNewPreset_ = false;
      if (this.preset_name != null)
      {
        this.preset_name.IsEnabled = false;
      }
    }

    /// <summary>
    /// Called when is the check box state is set to true
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void rbutton_save_current_Checked(object sender, RoutedEventArgs e)
    {
      this.selected_preset_name.IsEnabled = true;
      // The lock is re-applied each time save-current is chosen again.
      if (DskShortcutChkBoxState_)
      {
        DesktopShortcut_chkBox.IsChecked = true;
        DesktopShortcut_chkBox.IsEnabled = false;
      }
    }

    /// <summary>
    /// Called when is the check box state is set to false
    /// </summary>
    /// <param name="sender">Source of the sender event</param>
    /// <param name="e">Event Data</param>
    private void rbutton_save_current_Unchecked(object sender, RoutedEventArgs e)
    {
      this.selected_preset_name.IsEnabled = false;
      // Leaving save-current clears the lock set for an existing shortcut, so a new preset starts
      // unchecked and editable.
      this.DesktopShortcut_chkBox.IsChecked = false;
      this.DesktopShortcut_chkBox.IsEnabled = true;
    }

    #endregion
    #endregion

    #region IPopupDialog class Methods

    /// <summary>
    /// Called when the callback of the contaol is triggered.
    /// </summary>
    /// <param name="cmdId">The command identifier.</param>
    /// <param name="data">The additional data.</param>
    public void OnFrameworkCallback(string cmdId, string data)
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Sets the parent window for the dialog
    /// </summary>
    /// <param name="parent">Popup Dialog that need to be set as parent</param>
    public void SetParent(Window parent)
    {
      popupParent_ = parent;
    }

    /// <summary>
    /// Gets the name of the dialog.
    /// </summary>
    public string DialogName
    {
      get
      {
        throw new System.NotSupportedException();
      }
    }

    /// <summary>
    /// Triggers the callback.
    /// </summary>
    /// <returns>True if successful else false</returns>
    public bool TriggerCallback()
    {
      // Passes the data built by the OK click, or an empty string after cancel.
      this.mainContainer_.OnClosePopup(eventId_, this.dialogData_, "");
      return true;
    }

    /// <summary>
    /// Called when popup dialog is loaded.
    /// </summary>
    /// <returns>True is successful</returns>
    public bool OnPopupLoaded()
    {
      return true;
    }

    /// <summary>
    /// Show help for this dialog.
    /// </summary>
    public void ShowHelp()
    {
    }
    #endregion
  }
}
