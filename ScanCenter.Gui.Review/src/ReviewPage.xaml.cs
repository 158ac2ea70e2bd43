/*
 * Runs the review screen that follows a scan: it starts the scan itself, takes framework callbacks
 * as pages arrive, and lets the user page through results, rotate, crop, auto-crop and adjust
 * brightness and contrast before committing or cancelling. Each user edit becomes an XML fragment,
 * prefixed with a page number, that goes out through the controller's invokeFwApi call. The
 * framework answers with page XML, which UpdatePageInformation parses to refresh the preview, crop
 * spinners, sliders, navigation buttons and page counter. The container must call Initialize
 * before OnBackToScreen, which splits its '~'-separated input, pushes the scan settings and calls
 * DoScan. The isScanning flag is set when a scan starts and cleared on a terminal ScanStatus
 * event; it blocks a second scan and keeps page XML from touching the editing controls mid-scan.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using System.Windows.Shell;
using Calterel.Gui.Controls;

namespace Calterel.Gui
{
    public partial class ReviewPage : UserControl, Common.IScreenActivity
    {
        /// <summary>
        /// Returned by ScreenName, passed to the data manager at construction, and used as the root
        /// element name of the device settings built when saving a preset.
        /// </summary>
        public const string screenName_ = "ReviewPage";
        /// <summary>
        /// Every framework request goes through this controller's Invoke, named by a command string
        /// such as "invokeFwApi" followed by a module command and an XML argument.
        /// </summary>
        private Common.IController guiController_;
        /// <summary>
        /// True from a successful StartScan until a Finished, Cancelled, Failed or ErrorFinished
        /// status arrives. While set, DoScan refuses to start and UpdatePageInformation skips the
        /// editing and navigation controls.
        /// </summary>
        private bool isScanning = false;
        /// <summary>
        /// Set by Initialize. Methods that reach the container (busy dialogs, taskbar, screen
        /// changes) need it non-null, and only onCancelImages and CancelImages check for null.
        /// </summary>
        private Common.IActivityContainer container_ = null;
        private Controller.SytatiaScanDataManager dataManager_ = null;
        /// <summary>
        /// Set when the user rotates a non-factory preset, or loaded from the presetchanged
        /// property.
        /// </summary>
        private bool isPresetSettingsChanged = false;
        private String scanDataXml_ = "";
        /// <summary>
        /// First '~'-separated part of the OnBackToScreen data. It is resent with SetScanConfigInfo
        /// before every scan, searched for the papersize property, and wrapped in MainPage tags
        /// when saving a preset.
        /// </summary>
        private String screenData_ = "";
        /// <summary>
        /// Cleared when the colordepth property selects COLORDEPTH_BW. While false, the brightness
        /// and contrast sliders stay disabled whatever EnableImageProcessors is asked.
        /// </summary>
        private Boolean enableBrighnessContrast_ = true;
        /// <summary>
        /// Root element that OnApplyReviewSettings wraps around the slider and crop values.
        /// </summary>
        private string reviewSettingsRootNode = "ReviewSettings";

        /// <summary>
        /// Identity of the preset on show. It is filled from the preset properties or from the save
        /// dialog's reply, and written back into the XML when saving.
        /// </summary>
        private string currentPresetName_ = "";
        private string currentPresetIcon_ = "";
        private string currentPresetId = "";
        /// <summary>
        /// Post-commit action taken from the action property; only OPEN_EXPLORER, in any letter
        /// case, triggers anything, in HandleDoneAction.
        /// </summary>
        private String doneAction_ = "";
        /// <summary>
        /// True only when the showFileSave value in the mode XML is exactly "True". onDoneClick
        /// uses it to decide whether save settings are requested before committing.
        /// </summary>
        private Boolean isFileSaveLaunchPostScan_ = true;
        /// <summary>
        /// A value of "EMAIL" makes FileSave End callbacks ignored and skips the save-location
        /// dialog; the EmailScan End branch finishes that case instead.
        /// </summary>
        private string presetType_ = "";

        /// <summary>
        /// True when the last page XML carried a validpage other than "0". It decides whether
        /// cancelling asks for confirmation and whether the taskbar thumbnail is clipped.
        /// </summary>
        private bool isValidPage_ = false;
        /// <summary>
        /// Number of the page on screen. UpdatePageInformation resets it to 0 before parsing, so a
        /// reply with no pagenumber element leaves 0, which blanks the page counter.
        /// </summary>
        private int pageNum_ = 0;
        private int pageCount_ = 0;

        private Brush SelectedColor_;
        /// <summary>
        /// Image size reported by the framework, in the non-metric unit. UpdateCropSpinners scales
        /// it by 2.54 in metric mode, and CalculateRotatedImageWidthAndHeight swaps width and
        /// height for quarter turns.
        /// </summary>
        private double actualImageWidth_ = 0;
        private double actualImageHeight_ = 0;

        /// <summary>
        /// Bounding box, in WPF units, that the preview must fit inside. The relative preview size
        /// is scaled down from it to keep the device preview's aspect ratio.
        /// </summary>
        private const double PrevWidth = 206;
        private const double PrevHeight = 215;
        private double relativePrevWidth = PrevWidth;   // width of preview image that will display on screen
        private double relativePrevHeight = PrevHeight;   // height of preview image that will display on screen
        private double actualPrevWidth = 0;             // width of preview image on device
        private double actualPrevHeight = 0;            // height of preview image on device

        /// <summary>
        /// Set by SetCropUnit from the localizer. When true, every crop value sent to the spinners
        /// is scaled by 2.54 and rounded to two decimals.
        /// </summary>
        private Boolean bIsMetricCountry = false;
        /// <summary>
        /// For factory presets, rotating does not mark the preset changed, and saving omits the
        /// preset name and id.
        /// </summary>
        private Boolean isFactoryPreset = false;

        /// <summary>
        /// Set once the user confirms leaving through the cancel button, so a later CancelImages
        /// call returns true without asking again; btnCancel_Click clears it first.
        /// </summary>
        private bool isImagesCancelled_ = false;

        /// <summary>
        /// Taskbar copies of the four page-navigation buttons. Their enabled state follows the
        /// on-screen buttons through IsEnabledChanged handlers.
        /// </summary>
        private ThumbButtonInfo firstPageThumbButton_ = null;
        private ThumbButtonInfo previousPageThumbButton_ = null;
        private ThumbButtonInfo nextPageThumbButton_ = null;
        private ThumbButtonInfo lastPageThumbButton_ = null;
        private ThumbButtonInfoCollection taskBarThumbButtonCollection_ = null;

        /// <summary>
        /// Needs the controller straight away: it is queried for the device name and handed to the
        /// new data manager together with this page.
        /// </summary>
        public ReviewPage(Common.IController controller)
        {
            using(new Common.Log())
            {
                // Named controls such as the spinners and the crop rectangle exist only after
                // InitializeComponent, so all event wiring below must follow it.
                InitializeComponent();
                guiController_ = controller;

                if (dataManager_ == null)
                {
                    String devName = guiController_.Invoke("getDeviceFreindlyName") as string;
                    dataManager_ = new Controller.SytatiaScanDataManager();
                    dataManager_.Initialize(guiController_, devName, screenName_, this);
                }
                SelectedColor_ = new SolidColorBrush(Colors.Gray);
                // Each spinner's change pushes all four spinner values into the crop rectangle,
                // and the crop rectangle's events flow back into the spinners, keeping both views
                // of the crop in step.
                cropleft.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(cropleft_ValueChanged);
                cropright.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(cropright_ValueChanged);
                croptop.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(croptop_ValueChanged);
                cropbottom.ValueChanged += new RoutedPropertyChangedEventHandler<decimal>(cropbottom_ValueChanged);
                rotationControl.RotationChanged += new RotationControl.RotationEventHandler(rotationControl_RotationChanged);

                // CropRectChanged updates the spinner values. The initializer and max-rect events
                // set spinner maximums and minimums. NotifyFinalCropRect sends the finished crop
                // to the framework.
                sytatiaCropRect.CropRectChanged += new SytatiaCrop.CropEventHandler(sytatiaCropRect_CropRectChanged);
                sytatiaCropRect.CropSpinnerInitializerValueChanged += new SytatiaCrop.CropEventHandler(sytatiaCropRect_CropSpinnerInitializerValueChanged);
                sytatiaCropRect.NotifyFinalCropRect += new EventHandler(sytatiaCropRect_NotifyFinalCropRect);
                //max Rect event added
                sytatiaCropRect.CropSpinnerMaxRectChanged += new SytatiaCrop.CropEventHandler(sytatiaCropRect_CropSpinnerMaxRectChanged);

                // A thumbnail click asks the framework for that page's information.
                imageThumbViewer.SelectionChanged += new EventHandler(imageThumbViewer_SelectionChanged);

                cropRectBorder.Background = new ImageBrush(Common.Property.SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/preview_frame_214x248.png"));
                relativePrevWidth = PrevWidth;   // width of preview image that will display on screen
                relativePrevHeight = PrevHeight;   // height of preview image that will display on screen

                // The buttons are built now but reach the taskbar only when
                // ShowTaskbarThumbButtons(true) runs, since container_ is not set during
                // construction.
                InitializeTaskbarThumbButtons();
            }
        }

        /// <summary>
        /// Builds the four taskbar buttons with localized icons and tooltips and routes their
        /// clicks to the same handlers as the on-screen buttons. It also subscribes to the
        /// on-screen buttons' IsEnabledChanged so the taskbar copies cannot be pressed while their
        /// counterparts are disabled.
        /// </summary>
        private void InitializeTaskbarThumbButtons()
        {
            taskBarThumbButtonCollection_ = new ThumbButtonInfoCollection();

            firstPageThumbButton_ = new ThumbButtonInfo();
            firstPageThumbButton_.ImageSource = Common.Property.SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/previous_group_40x44_avail.png",false);
            firstPageThumbButton_.Click += new EventHandler(firstPageThumbButton_Click);
            firstPageThumbButton_.Description = Common.Property.SytatiaPropertyManager.Instance.GetLocalString("HELP_FIRSTPAGE", true);

            previousPageThumbButton_ = new ThumbButtonInfo();
            previousPageThumbButton_.ImageSource = Common.Property.SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/previous_page_40x44_avail.png",false);
            previousPageThumbButton_.Click += new EventHandler(previousPageThumbButton_Click);
            previousPageThumbButton_.Description = Common.Property.SytatiaPropertyManager.Instance.GetLocalString("HELP_PREV", true);

            nextPageThumbButton_ = new ThumbButtonInfo();
            nextPageThumbButton_.ImageSource = Common.Property.SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/next_page_40x44_avail.png",false);
            nextPageThumbButton_.Click += new EventHandler(nextPageThumbButton_Click);
            nextPageThumbButton_.Description = Common.Property.SytatiaPropertyManager.Instance.GetLocalString("HELP_NEXT", true);

            lastPageThumbButton_ = new ThumbButtonInfo();
            lastPageThumbButton_.ImageSource = Common.Property.SytatiaPropertyManager.Instance.GetLocalizedImage("^[COLOR_MODE]^/next_group_40x44_avail.png",false);
            lastPageThumbButton_.Click += new EventHandler(lastPageThumbButton_Click);
            lastPageThumbButton_.Description = Common.Property.SytatiaPropertyManager.Instance.GetLocalString("HELP_LASTPAGE", true);

            // Enabled state is copied on every change, so any code that enables or disables the
            // on-screen buttons, such as EnableNavControls or the enablenext and enableprevious
            // page elements, also updates the taskbar.
            button_move_first.IsEnabledChanged += new DependencyPropertyChangedEventHandler(button_move_first_IsEnabledChanged);
            button_move_prev.IsEnabledChanged += new DependencyPropertyChangedEventHandler(button_move_prev_IsEnabledChanged);
            button_move_next.IsEnabledChanged += new DependencyPropertyChangedEventHandler(button_move_next_IsEnabledChanged);
            button_move_last.IsEnabledChanged += new DependencyPropertyChangedEventHandler(button_move_last_IsEnabledChanged);

            // The taskbar shows the buttons in collection order: first, previous, next, last.
            taskBarThumbButtonCollection_.Add(firstPageThumbButton_);
            taskBarThumbButtonCollection_.Add(previousPageThumbButton_);
            taskBarThumbButtonCollection_.Add(nextPageThumbButton_);
            taskBarThumbButtonCollection_.Add(lastPageThumbButton_);
        }

        /// <summary>
        /// e.NewValue is the boxed new IsEnabled value; Convert.ToBoolean unboxes it.
        /// </summary>
        void button_move_first_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            firstPageThumbButton_.IsEnabled = Convert.ToBoolean(e.NewValue);
        }
        void button_move_next_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            nextPageThumbButton_.IsEnabled = Convert.ToBoolean(e.NewValue);
        }
        void button_move_prev_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            previousPageThumbButton_.IsEnabled = Convert.ToBoolean(e.NewValue);
        }
        void button_move_last_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            lastPageThumbButton_.IsEnabled = Convert.ToBoolean(e.NewValue);
        }


        /// <summary>
        /// Attaches or removes the taskbar button set on the container's window. It needs
        /// container_ and the window's TaskbarItemInfo to be non-null.
        /// </summary>
        private void ShowTaskbarThumbButtons(bool show)
        {
            if (show)
            {
                container_.WindowObject.TaskbarItemInfo.ThumbButtonInfos = taskBarThumbButtonCollection_;
            }
            else
            {
                container_.WindowObject.TaskbarItemInfo.ThumbButtonInfos = null;
            }

        }

        /// <summary>
        /// Picks which part of the window the taskbar preview shows. The right-to-left margins swap
        /// the left and right values so the same region is clipped on the mirrored layout. Zero
        /// margins clip nothing, so the whole window appears.
        /// </summary>
        private void ShowTaskbarThumbnail(bool show)
        {
            if (show)
            {
                if (Common.Property.SytatiaPropertyManager.Instance.IsRtl)
                {
                    container_.WindowObject.TaskbarItemInfo.ThumbnailClipMargin = new Thickness(76, 136, 298, 249);
                }
                else
                {
                    container_.WindowObject.TaskbarItemInfo.ThumbnailClipMargin = new Thickness(298, 136, 76, 249);
                }
            }
            else
            {
                container_.WindowObject.TaskbarItemInfo.ThumbnailClipMargin = new Thickness(0, 0, 0, 0);
            }
        }
        void imageThumbViewer_SelectionChanged(object sender, EventArgs e)
        {
            // sender is the clicked thumbnail, not imageThumbViewer; any other sender is ignored.
            SytatiaImageButton sytatiaImageButton = sender as SytatiaImageButton;
            if (sytatiaImageButton != null)
            {
                // ButtonId is taken as the page number; for example, id 3 gives
                // "<pagenumber>3</pagenumber>".
                string data = string.Format("<pagenumber>{0}</pagenumber>",sytatiaImageButton.ButtonId);
		// The returned page info is not read here.
		guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetPageInfo", data);
            }
        }

        /// <summary>
        /// Marks a non-factory preset as changed and applies the new rotation to the current page.
        /// It then resets the remembered crop and saves that reset value, so the saved crop no
        /// longer holds the pre-rotation rectangle.
        /// </summary>
        void rotationControl_RotationChanged(object sender, RotationArgs e)
        {
            if (!isFactoryPreset)
            {
                isPresetSettingsChanged = true;
            }

            RotateImage(rotationControl.CurrentRotationValue, e.IsClockWiseRotation);
            sytatiaCropRect.ResetPrevCropDimension(true);
            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.SaveCurrentCropDimension", sytatiaCropRect.PrevCropDimension);
        }

        void sytatiaCropRect_CropRectChanged(object sender, CropRectArgs e)
        {
            UpdateCropSpinners(e.Rect.Left, e.Rect.Top, e.Rect.Right, e.Rect.Bottom);
        }

        void sytatiaCropRect_CropSpinnerInitializerValueChanged(object sender, CropRectArgs e)
        {
            InitializeCropSpinners(e.Rect.Left, e.Rect.Top, e.Rect.Right, e.Rect.Bottom);
        }

        /// <summary>
        /// The rectangle carried by this event sets each spinner's MinValue. In metric mode each
        /// value is scaled by 2.54 and rounded to two decimals; for example, 0.5 becomes 1.27.
        /// </summary>
        void sytatiaCropRect_CropSpinnerMaxRectChanged(object sender, CropRectArgs e)
        {
            if (!bIsMetricCountry)
            {
                cropleft.MinValue = e.Rect.Left;
                croptop.MinValue = e.Rect.Top;
                cropright.MinValue = e.Rect.Right;
                cropbottom.MinValue = e.Rect.Bottom;
            }
            else
            {
                cropleft.MinValue = decimal.Round(e.Rect.Left * Convert.ToDecimal(2.54), 2);
                croptop.MinValue = decimal.Round(e.Rect.Top * Convert.ToDecimal(2.54), 2);
                cropright.MinValue = decimal.Round(e.Rect.Right * Convert.ToDecimal(2.54), 2);
                cropbottom.MinValue = decimal.Round(e.Rect.Bottom * Convert.ToDecimal(2.54), 2);
            }

        }
        /// <summary>
        /// A finished manual crop first sends the autocrop-state request, then applies the crop
        /// rectangle's current value as an image edit for the current page.
        /// </summary>
        void sytatiaCropRect_NotifyFinalCropRect(object sender, EventArgs e)
        {
            ResetAutocropState();
            ExecuteImageEditingOperation(sytatiaCropRect.CurrentPropertyValue);
        }

        /// <summary>
        /// Left and top go to their spinners unchanged, while right and bottom become distances
        /// from the image's right and bottom edges. For example, in US units an image width of 8.5
        /// with a right edge at 7.25 gives a right spinner of 1.25. In metric mode the width first
        /// becomes 21.59, and the given right value is subtracted from that.
        /// </summary>
        public void UpdateCropSpinners(decimal left, decimal top, decimal right, decimal bottom)
        {
            decimal cropcurrentbottom = new decimal(0);
            decimal cropcurrentright = new decimal(0);

            if (!bIsMetricCountry)
            {
                cropcurrentbottom = decimal.Round(Convert.ToDecimal(actualImageHeight_), 2) - bottom;
                cropcurrentright = decimal.Round(Convert.ToDecimal(actualImageWidth_), 2) - right;
            }
            else
            {
                cropcurrentbottom = decimal.Round(Convert.ToDecimal(actualImageHeight_ * 2.54), 2) - bottom;
                cropcurrentright = decimal.Round(Convert.ToDecimal(actualImageWidth_ * 2.54), 2) - right;
            }
            // Each spinner is written through RawCurrentValue only when its value actually
            // differs, so unchanged spinners are not rewritten with their own value.
            decimal currentVal = cropleft.CurrentValue;
            if (!currentVal.Equals(left))
            {
                cropleft.RawCurrentValue = left;
            }
            currentVal = croptop.CurrentValue;
            if (!currentVal.Equals(top))
            {
                croptop.RawCurrentValue = top;
            }
            currentVal = cropright.CurrentValue;
            if (!currentVal.Equals(cropcurrentright))
            {
                cropright.RawCurrentValue = cropcurrentright;
            }
            currentVal = cropbottom.CurrentValue;
            if (!currentVal.Equals(cropcurrentbottom))
            {
                cropbottom.RawCurrentValue = cropcurrentbottom;
            }

        }

        /// <summary>
        /// Sets each spinner's upper limit. Metric mode scales by 2.54 and rounds to two decimals;
        /// for example, a limit of 11 becomes 27.94.
        /// </summary>
        public void InitializeCropSpinners(decimal leftMax, decimal topMax, decimal rightMax, decimal bottomMax)
        {
            if (!bIsMetricCountry)
            {
                cropleft.MaxValue = leftMax;
                croptop.MaxValue = topMax;
                cropright.MaxValue = rightMax;
                cropbottom.MaxValue = bottomMax;
            }
            else
            {
                cropleft.MaxValue = decimal.Round(leftMax * Convert.ToDecimal(2.54), 2);
                croptop.MaxValue = decimal.Round(topMax * Convert.ToDecimal(2.54), 2);
                cropright.MaxValue = decimal.Round(rightMax * Convert.ToDecimal(2.54), 2);
                cropbottom.MaxValue = decimal.Round(bottomMax * Convert.ToDecimal(2.54), 2);
            }
        }

        /// <summary>
        /// Reads the unit preference from the localizer each time the screen is entered.
        /// bIsMetricCountry is updated even when the localized label is empty; in that case the
        /// labels and crop rectangle keep their previous unit text.
        /// </summary>
        private void SetCropUnit()
        {
            string cropUnit = "";
            if (Controller.LocalizeAdapter.Instance.IsMetric)
            {
                bIsMetricCountry = true;
                cropUnit = Controller.LocalizeAdapter.Instance.getLocalString("LBL_UNITMETRIC");
            }
            else
            {
                bIsMetricCountry = false;
                cropUnit = Controller.LocalizeAdapter.Instance.getLocalString("LBL_UNITUS");
            }
            if (cropUnit.Length > 0) {
                this.textBlockleft.Text = cropUnit;
                this.textBlockright.Text = cropUnit;
                this.textBlocktop.Text = cropUnit;
                this.textBlockbottom.Text = cropUnit;
                this.sytatiaCropRect.CropUnit = cropUnit;
            }
        }

        /// <summary>
        /// Every spinner handler sends all four current values, not only the one that changed, so
        /// the crop box is always redrawn from a consistent set.
        /// </summary>
        public void cropleft_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            sytatiaCropRect.UpdateCropBoxForSpinners(Convert.ToDouble(cropleft.CurrentValue), Convert.ToDouble(croptop.CurrentValue),
                Convert.ToDouble(cropright.CurrentValue), Convert.ToDouble(cropbottom.CurrentValue));
        }

        public void cropright_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            sytatiaCropRect.UpdateCropBoxForSpinners(Convert.ToDouble(cropleft.CurrentValue), Convert.ToDouble(croptop.CurrentValue),
                Convert.ToDouble(cropright.CurrentValue), Convert.ToDouble(cropbottom.CurrentValue));
        }

        public void croptop_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            sytatiaCropRect.UpdateCropBoxForSpinners(Convert.ToDouble(cropleft.CurrentValue), Convert.ToDouble(croptop.CurrentValue),
                Convert.ToDouble(cropright.CurrentValue), Convert.ToDouble(cropbottom.CurrentValue));
        }

        public void cropbottom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            sytatiaCropRect.UpdateCropBoxForSpinners(Convert.ToDouble(cropleft.CurrentValue), Convert.ToDouble(croptop.CurrentValue),
                Convert.ToDouble(cropright.CurrentValue), Convert.ToDouble(cropbottom.CurrentValue));
        }

        /// <summary>
        /// Sends the rotation control's current property value as an image edit for the current
        /// page.
        /// </summary>
        private void RotateImage(double rotation, Boolean bIsClockwise)
        {
            ExecuteImageEditingOperation(rotationControl.CurrentPropertyValue);
        }

        /// <summary>
        /// Resets the crop view to a placeholder: handles sized to the full preview box, zero image
        /// dimensions and non-metric units.
        /// </summary>
        private void LoadDummyPreview()
        {
            sytatiaCropRect.InitCropHandles(PrevWidth, PrevHeight, 0, 0, false);
            sytatiaCropRect.LoadDummyPreview();
        }

        /// <summary>
        /// Entry point for framework notifications. cmdId is split on the command separator: the
        /// second part picks the category and the third the event. Missing parts become empty
        /// strings, so an id with too few parts falls through every branch. data usually carries
        /// page XML that is fed to UpdatePageInformation.
        /// </summary>
        public void OnFrameworkCallback(String cmdId, String data)
        {            
            String[] cmdParts = cmdId.Split(Common.CmdContants.cmdSeparator, StringSplitOptions.RemoveEmptyEntries);

            String eventCategoryId = cmdParts.Length > 1 ? cmdParts[1] : "";
            String eventId = cmdParts.Length > 2 ? cmdParts[2] : "";
            if (eventCategoryId.Equals("ScanStatus"))
            {
                if (eventId.Equals("PageEnd"))
                {
                    // A new page is shown without requesting thumbnails, then auto-cropped if the
                    // autocrop button is pressed.
                    UpdatePageInformation(data, false);
                    ApplyImageAutoCrop(pageNum_);
                }
                else if (eventId.Equals("Finished") || eventId.Equals("Cancelled") ||
                     eventId.Equals("Failed") || eventId.Equals("ErrorFinished"))
                {
                    // On every terminal scan state, the job controls and help button come back.
                    // isScanning is cleared before the current page is read, so
                    // UpdatePageInformation also restores the editing controls.
                    EnableScanJobControls(true);
                    EnableContainersControls(true);
                    isScanning = false;

                    string resultData = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetCurrentPageInfo", "") as string;
                    if (resultData.Length > 0)
                    {
                        UpdatePageInformation(resultData,true);
                    }
                    else
                    {
                        // With an empty reply and no pages counted, Finish stays disabled.
                        if (pageCount_ == 0)
                        {
                            this.button_finish.IsEnabled = false;
                        }
                    }
                    // Auto-crop runs after the page info is read, so pageNum_ names the page now
                    // on screen.
                    ApplyImageAutoCrop(pageNum_);                    
                    // Insert and append modes survive a Failed scan; every other terminal state
                    // clears them.
                    if (!eventId.Equals("Failed"))
                    {
                        ResetReviewModes();
                    }
                    guiController_.Invoke("disableCloseButton", 0);
                    container_.ShowTaskBarProgress(false, -1);
                    container_.ShowBusyText(false, "");
                    container_.ShowBusyDialog(false, "");
                    // IndexOf matches both Finished and ErrorFinished, so the window is brought
                    // forward in either case.
                    if (eventId.IndexOf("Finished") >= 0)
                    {
                        container_.ActivateWindow();
                    }                    
                }
                else if (eventId.Equals("Offline"))
                {
                    // On a device disconnect, a message box offers a choice. A return of 4
                    // restarts the scan, 2 aborts it, and any other value does nothing further.
                    if (dataManager_ != null)
                    {
                        container_.ShowBusyDialog(false, "");
                        container_.IsOpaqued = true;
                        Object m = guiController_.Invoke("showMsgBox", "ERRORTITLE_DEVICE_DISCONNECTED", "ERRORSTRING_DEVICE_DISCONNECTED", 53);                       
                        int mVal = Convert.ToInt32(m);
                        if (mVal == 4)      // Retry
                        {
                            // The scan settings are sent again, and the request is rebuilt with
                            // the same insert or append flag as the interrupted scan.
                            container_.ShowBusyDialog(true, "LBL_FILE_GENERIC_WAIT");                                                        
                            SetProperty(screenData_);

                            string dataString = "<mode>1</mode>";
                            dataString += "<isreview>1</isreview>";
                            if (IsInsertMode())
                            {
                                dataString += "<isinsert>1</isinsert>";
                            }
                            else if (IsAppendMode())
                            {
                                dataString += "<isappend>1</isappend>";
                            }

                            isScanning = false;     // the offline scan has stopped
                            // DoScan would return at once if isScanning were still true.
                            DoScan(dataString);
                        }
                        else if (mVal == 2)   // cancel
                        {
                            container_.IsOpaqued = false;
                            container_.ShowBusyDialog(false, "");
                            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.AbortScan", "");
                        }
                    }
                }
            }
            else if (eventCategoryId.Equals("FileSave"))
            {
                if (eventId.Equals("End"))
                {
                    // Email presets finish through the EmailScan End branch instead.
                    if (presetType_ != "EMAIL")
                    {

                        guiController_.Invoke("disableCloseButton", 0);
                        container_.ShowTaskBarProgress(false, -1);
                        container_.ShowBusyDialog(false, "");
                        // For OPEN_EXPLORER, data is handed to OpenExplorer before the pages are
                        // reset and the screen returns to MainPage.
                        HandleDoneAction(data);
                        guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.ResetScanPages", "");
                        container_.MovePreviousScreen("MainPage", "Done", "");
                    }
                }
            }
            else if (eventCategoryId.Equals("Delete"))
            {
                if (eventId.Equals("Success"))
                {
                    // update page number information
                    if (data != null)
                    {
                        UpdatePageInformation(data,true);
                    }
                }
            }
            else if (eventCategoryId.Equals("UpdatePreview"))
            {
                if (data != null)
                {
                    UpdatePageInformation(data,true);
                }
            }
            else if (eventCategoryId.Equals("Navigate"))
            {
                if (data != null)
                {
                    UpdatePageInformation(data,true);
                }
            }
            else if (eventCategoryId.Equals("UpdateThumbnailList"))
            {
                if (data != null)
                {
                    // This is the only place in this class where thumbnails are refreshed;
                    // UpdatePreviewList's request does not read a reply.
                    imageThumbViewer.UpdateThumbnails(data);
                }
            }
            else if(eventCategoryId.Equals("EmailScan"))
            {
                // Begin shows the wait dialog, End finishes the screen, and any other event is
                // ignored.
                if(eventId.Equals("Begin"))
                {
                    container_.ShowBusyDialog(true, "LBL_SEND_EMAIL_WAIT");
                }
                else
                {
                    if (eventId.Equals("End"))
                    {
                     // Same teardown as the FileSave End branch: close button back, progress and
                     // busy dialog off, done action, pages reset, return to MainPage.
                     guiController_.Invoke("disableCloseButton", 0);
                     container_.ShowTaskBarProgress(false, -1);
                     container_.ShowBusyDialog(false, "");
                     HandleDoneAction(data);
                    guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.ResetScanPages", "");
                    container_.MovePreviousScreen("MainPage", "Done", "");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the done action is OPEN_EXPLORER in any letter case, after
        /// opening Explorer with data.
        /// </summary>
        private Boolean HandleDoneAction(string data)
        {
           if (this.doneAction_.Equals("OPEN_EXPLORER", StringComparison.InvariantCultureIgnoreCase))
            {
                Common.CommonUtility.OpenExplorer(data);
                return true;
            }
            return false;
        }
        private void UpdatePreviewList()
        {
            // Asks the framework for the thumbnail list; the reply is not read here.
            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetThumnailList", "");
        }

        /// <summary>
        /// The image size must be known before the crop handles are laid out. Size is fetched for
        /// pageNum_, swapped for rotation and fitted to the preview box, and only then is the image
        /// assigned.
        /// </summary>
        public void SetPreviewImage(String filePath, String uniquename)
        {
            using (new Common.Log())
            {
                RetrieveImageWidthAndHeight(false);
                CalculateRotatedImageWidthAndHeight();
                sytatiaCropRect.InitCropHandles(relativePrevWidth, relativePrevHeight, actualImageWidth_, actualImageHeight_, bIsMetricCountry);
                this.sytatiaCropRect.Visibility = System.Windows.Visibility.Visible;
                sytatiaCropRect.ImagePreview = filePath;
                sytatiaCropRect.ImageName = uniquename;
            }
        }

        /// <summary>
        /// Swaps image width and height for quarter turns, then fits the device preview's aspect
        /// ratio into the PrevWidth by PrevHeight box. For example, an 800x1000 preview (ratio 0.8)
        /// is narrower than the box (about 0.958), so height stays 215 and width becomes 172. A
        /// 1000x800 preview gives width 206 and height 164.8. The device preview size itself is not
        /// swapped.
        /// </summary>
        private void CalculateRotatedImageWidthAndHeight()
        {
            double rotation = rotationControl.CurrentRotationValue;
            double temp;
            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                temp = actualImageWidth_;
                actualImageWidth_ = actualImageHeight_;
                actualImageHeight_ = temp;
            }
            double actualAspectRatio = actualPrevWidth / actualPrevHeight;
            double previewAspectRatio = PrevWidth / PrevHeight;

            if (previewAspectRatio > actualAspectRatio)
            {
                relativePrevHeight = PrevHeight;
                relativePrevWidth = relativePrevHeight * actualPrevWidth / actualPrevHeight;
            }
            else
            {
                relativePrevWidth = PrevWidth;
                relativePrevHeight = relativePrevWidth * actualPrevHeight / actualPrevWidth;
            }
        }

        /// <summary>
        /// Works in two steps. First it finds the papersize property's select value in screenData_.
        /// Then it asks the framework for a dimension: the paper's when bIsPaperSize is true,
        /// otherwise the current page image's. Any exception in either step is swallowed; fields
        /// assigned before the failure keep their new values and the rest keep their old ones.
        /// </summary>
        private void RetrieveImageWidthAndHeight(bool bIsPaperSize = true)
        {
            String paperSize = "";
            try
            {
                XDocument masterData = XDocument.Load(new StringReader(screenData_));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        // Only direct children of the root are scanned. A papersize element
                        // without a select attribute throws, which ends the scan with paperSize as
                        // found so far.
                        XElement current = root.FirstNode as XElement;
                        while (current != null)
                        {
                            XAttribute nameAttr = current.Attribute(XName.Get("name"));
                            if (nameAttr != null)
                            {
                                if (nameAttr.Value.Equals("papersize"))
                                {
                                    XAttribute attr = current.Attribute(XName.Get("select"));
                                    paperSize = attr.Value;
                                }
                            }
                            current = current.NextNode as XElement;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }

            string dimension = "";
            // cmd names pageNum_, so this must run after the new page's number has been parsed.
            string cmd = "<pagenumber>" + pageNum_.ToString() + "</pagenumber>";
            if (bIsPaperSize)
            {
                dimension = guiController_.Invoke("invokeFwApi", "MODULE_SCAN.GetDimension", paperSize) as string;
            }
            else
            {
                dimension = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetCurrentImageDimension", cmd) as string;
            }
            try
            {
                XDocument masterData = XDocument.Load(new StringReader(dimension));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        // Only the first child of the reply's root is read. Height and Width are
                        // parsed as invariant doubles, PrevWidth and PrevHeight as whole 16-bit
                        // numbers, so a fractional preview size throws and leaves the preview
                        // fields unchanged.
                        XElement current = root.FirstNode as XElement;
                        if (current != null)
                        {
                            XAttribute heightAttr = current.Attribute(XName.Get("Height"));
                            XAttribute widthAttr = current.Attribute(XName.Get("Width"));
                            XAttribute sytatiaUnit = current.Attribute(XName.Get("Unit"));
                            XAttribute prevWidth = current.Attribute(XName.Get("PrevWidth"));
                            XAttribute prevHeight = current.Attribute(XName.Get("PrevHeight"));
                            actualImageHeight_ = Convert.ToDouble(heightAttr.Value, System.Globalization.CultureInfo.InvariantCulture);
                            actualImageWidth_ = Convert.ToDouble(widthAttr.Value, System.Globalization.CultureInfo.InvariantCulture);
                            actualPrevWidth = Convert.ToInt16(prevWidth.Value, System.Globalization.CultureInfo.InvariantCulture);
                            actualPrevHeight = Convert.ToInt16(prevHeight.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Walks the direct children of the page XML root in document order. validpage,
        /// previewfile, uniquename, ignorepreview, pagenumber, autocrop and totalpagecount are
        /// always read; navigation, crop, rotation, slider and limit elements are read only while
        /// no scan runs. After the walk, the preview is redrawn, thumbnails are optionally
        /// requested, and the page counter and taskbar thumbnail are refreshed. A malformed
        /// document is swallowed, and whatever was parsed before the error still drives those final
        /// steps.
        /// </summary>
        private void UpdatePageInformation(String pageXml, bool updateThumbnail = true)
        {
            String previewImageUri = "";
            String uniquename = "";
            String cropbox = "";
            bool showPreview = true;
            // Reset so that a reply without pagenumber shows no page counter.
            pageNum_ = 0;
            double maxCropImageWidth = 0;
            double maxCropImageHeight = 0;
            try
            {
                XDocument masterData = XDocument.Load(new StringReader(pageXml));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        XElement current = root.FirstNode as XElement;
                        while (current != null)
                        {
                            String name = current.Name.ToString();
                            String val = current.Value;
                            if (name.Equals("validpage"))
                            {
                                isValidPage_ = true;
                                // validpage "0" returns the screen to its placeholder state and
                                // stops the walk, so elements after it are ignored while elements
                                // before it still apply.
                                if (val.Equals("0"))
                                {
                                    isValidPage_ = false;
                                    EnableNavControls(false);
                                    LoadDummyPreview();
                                    this.rotationControl.CurrentRotationValue = 0;
                                    this.EnableImageProcessors(false);
                                    this.ResetImageProcessors(true);
                                    this.button_autocrop.IsEnabled = false;
                                    pageNum_ = 0;
                                    break;
                                }
                                else if (val.Equals("1") && !isScanning)
                                {
                                    this.button_delete.IsEnabled = true;
                                    this.EnableImageProcessors(true);
                                }
                            }
                            else if (name.Equals("previewfile"))
                            {
                                // reset the relative width and height
                                relativePrevWidth = PrevWidth;   
                                relativePrevHeight = PrevHeight;
                                // The Windows path is turned into a URI for the crop rectangle's
                                // image source.
                                previewImageUri = Common.Property.SytatiaPropertyManager.getUriFromWindowsPath(val);
                            }
                            else if (name.Equals("uniquename"))
                            {
                                uniquename = val;
                            }
                            else if (name.Equals("ignorepreview"))
                            {
                                // ignorepreview "1" skips the preview redraw and the thumbnail
                                // request, but not the page counter.
                                showPreview = !(val.Equals("1"));
                            }
                            else if (name.Equals("pagenumber"))
                            {
                                // Convert.ToInt16 limits the value to the 16-bit range; a
                                // non-numeric value throws and ends the walk through the outer
                                // catch.
                                pageNum_ = Convert.ToInt16(val);
                            }
                            else if (name.Equals("autocrop"))
                            {
                                if (val.Equals("1"))
                                {
                                    this.button_autocrop.IsButtonPressed = true;
                                }
                                else
                                {
                                    button_autocrop.IsButtonPressed = false;
                                }
                            }
                            else if (name.Equals("totalpagecount"))
                            {
                                // A count of 0 disables Finish; a positive count does not
                                // re-enable it here.
                                pageCount_ = Convert.ToInt16(val);
                                if (pageCount_ == 0)
                                {
                                    this.button_finish.IsEnabled = false;
                                }
                            }
                            // While scanning, the controls a user could edit or navigate with are
                            // left untouched, and cropbox stays empty.
                            if (!isScanning)
                            {
                                if (name.Equals("enablenext"))
                                {
                                    // Next and last move together, as do previous and first; the
                                    // taskbar copies follow through IsEnabledChanged.
                                    button_move_next.IsEnabled = val.Equals("1");
                                    button_move_last.IsEnabled = val.Equals("1");
                                }
                                else if (name.Equals("enableprevious"))
                                {
                                    button_move_prev.IsEnabled = val.Equals("1");
                                    button_move_first.IsEnabled = val.Equals("1");
                                }
                                else if (name.Equals("croprect"))
                                {
                                    cropbox = val;
                                }
                                else if (name.Equals("rotation"))
                                {
                                    // Written only on a real change, so an unchanged rotation is
                                    // not reassigned.
                                    if (rotationControl.CurrentRotationValue != Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture))
                                    {
                                        rotationControl.CurrentRotationValue = Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }
                                else if (name.Equals("brightness"))
                                {
                                    // Sliders are likewise written only when the converted value
                                    // differs from the current one.
                                    if (slider_brightness.Value != Convert.ToInt16(val))
                                    {
                                        slider_brightness.Value = Convert.ToInt16(val);
                                    }
                                }
                                else if (name.Equals("contrast"))
                                {
                                    if (slider_contrast.Value != Convert.ToInt16(val))
                                    {
                                        slider_contrast.Value = Convert.ToInt16(val);
                                    }
                                }
                                else if (name.Equals("enablereset"))
                                {
                                    this.button_reset.IsEnabled = val.Equals("1");
                                }
                                else if (name.Equals("disableautocrop"))
                                {
                                    // The flag is inverted: "0" enables auto-crop and anything
                                    // else disables it.
                                    this.button_autocrop.IsEnabled = val.Equals("0");
                                }
                                else if (name.Equals("maxcropwidth"))
                                {
                                    // An unparseable limit falls back to 0 instead of ending the
                                    // walk; other exception types still reach the outer catch.
                                    try
                                    {
                                        maxCropImageWidth = Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    catch (System.FormatException)
                                    {
                                        maxCropImageWidth = 0;
                                    }
                                }
                                else if (name.Equals("maxcropheight"))
                                {
                                    try
                                    {
                                        maxCropImageHeight = Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    catch (System.FormatException)
                                    {
                                        maxCropImageHeight = 0;
                                    }
                                }
                            }
                            current = current.NextNode as XElement;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
            // cropbox and the crop limits are applied after SetPreviewImage has laid out the crop
            // handles for the new image size.
            if (showPreview)
            {
                if (previewImageUri.Length > 0)
                {
                    SetPreviewImage(previewImageUri, uniquename);
                    sytatiaCropRect.CurrentPropertyValue = cropbox;
                    sytatiaCropRect.UpdateMaxCrop(maxCropImageWidth, maxCropImageHeight);
                }
                if (updateThumbnail)
                {
                    UpdatePreviewList();
                }
            }
            ShowPageNumber();

            // Preview clipping is on only for a valid page with no scan running.
            if (isValidPage_ && !isScanning)
            {
                ShowTaskbarThumbnail(true);
            }
            else
            {
                ShowTaskbarThumbnail(false);
            }
            
        }

        /// <summary>
        /// Shows "page/total", for example "2/5". A page number below 1 blanks the text but leaves
        /// the panel's visibility as it was.
        /// </summary>
        private void ShowPageNumber()
        {
            if (pageNum_ < 1)
            {
                pageNumberTextBlock.Text = "";
                return;
            }
            pageNumberTextBlock.Text = pageNum_ + "/" + pageCount_.ToString();
            PageNumber_Stack_Review.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Append mode is recorded before scanning so an offline retry can rebuild the same
        /// request. The relative preview size and rotation are reset for the pages to come.
        /// </summary>
        void onAddPageAfter(object sender, RoutedEventArgs e)
        {
            using (new Common.Log())
            {
                SetProperty(screenData_);
                isAppendMode_ = true;
                String data = "<mode>1</mode>";
                data += "<isreview>1</isreview>";
                data += "<isappend>1</isappend>";
                DoScan(data);
                relativePrevHeight = PrevHeight;
                relativePrevWidth = PrevWidth;
                rotationControl.CurrentRotationValue = 0;
            }
        }

        /// <summary>
        /// Same as appending, except that isinsert goes into the request and insert mode is
        /// recorded.
        /// </summary>
        void onInsertPageInCurrent(object sender, RoutedEventArgs e)
        {
            using (new Common.Log())
            {
                SetProperty(screenData_);
                isInsertMode_ = true;
                String data = "<mode>1</mode>";
                data += "<isreview>1</isreview>";
                data += "<isinsert>1</isinsert>";
                DoScan(data);
                relativePrevHeight = PrevHeight;
                relativePrevWidth = PrevWidth;
                rotationControl.CurrentRotationValue = 0;
            }
        }

        /// <summary>
        /// The autocrop button's toggle state, read inside ApplyImageAutoCrop, decides whether
        /// auto-crop is applied or undone.
        /// </summary>
        void onImageAutoCrop(object sender, RoutedEventArgs e)
        {
            using (new Common.Log())
            {
                ApplyImageAutoCrop();
            }
        }

        /// <summary>
        /// When the button is pressed, the remembered crop is zeroed and saved, then the
        /// framework's auto-crop rectangle for the current rotation is requested. When released,
        /// the remembered crop is fetched back; if it equals the auto-crop result, it is reset and
        /// saved. Either way, a non-empty reply is parsed as XML, its root text becomes the crop
        /// rectangle's value, and the whole fragment is sent as an image edit for the current page.
        /// </summary>
        private void ApplyImageAutoCrop()
        {
            String cropdim = "";
            if (this.button_autocrop.IsButtonPressed)
            {
                sytatiaCropRect.PrevCropDimension = "<croprect>0,0,0,0</croprect>";
                guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.SaveCurrentCropDimension", sytatiaCropRect.PrevCropDimension);
                String currentRotation = "<rotation>";
                // The double is appended with the current culture's formatting, giving for example
                // "<rotation>90</rotation><autocrop>1</autocrop>".
                currentRotation += rotationControl.CurrentRotationValue;
                currentRotation += "</rotation>";
                currentRotation += "<autocrop>1</autocrop>";
                cropdim = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetAutoCropInfo", currentRotation) as string;
            }
            else
            {
                String currentRotation = "<rotation>";
                currentRotation += rotationControl.CurrentRotationValue;
                currentRotation += "</rotation>";
                currentRotation += "<autocrop>0</autocrop>";
                
                sytatiaCropRect.PrevCropDimension = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetPreviousCropDimension", "") as string;
                cropdim = sytatiaCropRect.PrevCropDimension.ToString(System.Globalization.CultureInfo.InvariantCulture);
                
                String cropdim2 = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetAutoCropInfo", currentRotation) as string;
                if (sytatiaCropRect.CheckCroprectEqual(cropdim, cropdim2))
                {
                    sytatiaCropRect.ResetPrevCropDimension(false);
                    guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.SaveCurrentCropDimension", sytatiaCropRect.PrevCropDimension);
                    cropdim = sytatiaCropRect.PrevCropDimension.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            if (cropdim.Length > 0)
            {
                XDocument masterData = XDocument.Load(new StringReader(cropdim));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        sytatiaCropRect.CurrentPropertyValue = root.Value;
                        ExecuteImageEditingOperation(cropdim);
                    }
                }
            }
        }

        /// <summary>
        /// Sends rotation 0 with autocrop value 2 to GetAutoCropInfo and discards the reply.
        /// NotifyFinalCropRect calls this before applying a manual crop.
        /// </summary>
        private void ResetAutocropState()
        {
            String dataString = "<rotation>";
                dataString += 0;
                dataString += "</rotation>";
                dataString += "<autocrop>2</autocrop>";

                guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetAutoCropInfo", dataString);
        }

        /// <summary>
        /// Background variant used as pages arrive and when a scan ends. It acts only while the
        /// autocrop button is pressed: it saves a reset crop tagged with the page number, requests
        /// the auto-crop rectangle for that page, and sends it with the background-process flag. A
        /// page number of 0 also disables the autocrop button, pressed or not.
        /// </summary>
        private void ApplyImageAutoCrop(int pageNumber)
        {
            String cropdim = "";
            if (this.button_autocrop.IsButtonPressed)
            {
                sytatiaCropRect.ResetPrevCropDimension(false);
                String data = "<pagenumber>" + pageNumber + "</pagenumber>";
                // The payload has the form "<pagenumber>2</pagenumber><cropdim>...</cropdim>",
                // with the crop rectangle's reset PrevCropDimension inside.
                data = data + "<cropdim>" + sytatiaCropRect.PrevCropDimension + "</cropdim>";
                guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.SaveCurrentCropDimension", data);
                String currentRotation = "<rotation>";
                if (rotationControl.CurrentRotationValue.ToString().Equals(""))
                {
                    currentRotation += "0";
                }
                else
                {
                    currentRotation += rotationControl.CurrentRotationValue;
                }
                currentRotation += "</rotation>";
                currentRotation += "<autocrop>1</autocrop>";
                currentRotation += "<pagenumber>" + pageNumber + "</pagenumber>";
                cropdim = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetAutoCropInfo", currentRotation) as string;
                if (cropdim.Length > 0)
                {
                    XDocument masterData = XDocument.Load(new StringReader(cropdim));
                    if (masterData != null)
                    {
                        XElement root = masterData.Root;
                        if (root != null)
                        {
                            sytatiaCropRect.CurrentPropertyValue = root.Value;
                            ExecuteImageEditingOperation(cropdim, pageNumber, true);
                        }
                    }
                }
            }
            if (pageNumber == 0)
            {
                this.button_autocrop.IsEnabled = false;
            }
        }

        /// <summary>
        /// Empty settings are not sent, so the framework keeps whatever configuration it had.
        /// </summary>
        private void SetProperty(String property)
        {
            if (property.Length > 0)
            {
                // we launch scan with device settings first.
                guiController_.Invoke("invokeFwApi", "MODULE_SCAN.SetScanConfigInfo", property);
            }
        }
        /// <summary>
        /// Starts a scan unless one is already running. Success is judged by getLastErrorCode right
        /// after StartScan. A code of 0 locks every editing, navigation and job control, disables
        /// the close button, shows busy text and taskbar progress, and sets isScanning. Any other
        /// code puts the job controls, help button and autocrop button back.
        /// </summary>
        private void DoScan(String data)
        {
            if (isScanning)
            {
                return;
            }
            guiController_.Invoke("invokeFwApi", "MODULE_SCAN.StartScan", data);
            int errorCode = Convert.ToInt32(guiController_.Invoke("getLastErrorCode"));
            if (errorCode == 0)
            {
                EnableScanJobControls(false);
                EnableImageProcessors(false);
                EnableNavControls(false);
                EnableContainersControls(false);
                this.button_autocrop.IsEnabled = false;
                guiController_.Invoke("disableCloseButton", 1);
                
                container_.ShowBusyText(true, "LBL_FILE_GENERIC_WAIT");
                container_.ShowTaskBarProgress(true, -1);
                isScanning = true;
                ShowTaskbarThumbnail(false);
            }
            else
            {
                EnableScanJobControls(true);
                EnableContainersControls(true);
                button_autocrop.IsEnabled = true;
            }
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {            
            // The cancel flag is cleared first so a fresh confirmation decides whether
            // CancelImages later skips its own prompt.
            isImagesCancelled_ = false;
            onCancelImages();
        }

        void btnUndo_BtnClickHandler(object sender, EventArgs e)
        {
            // undo the review operation
            string resultData = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.UndoScanSettings", "") as string;
            if (resultData.Length > 0)
            {
                UpdatePageInformation(resultData,true);
            }
        }

        /// <summary>
        /// Builds "&lt;PresetConfig&gt;&lt;MainPage&gt;screen
        /// data&lt;/MainPage&gt;&lt;ReviewPage&gt;scan config with
        /// rotation&lt;/ReviewPage&gt;&lt;/PresetConfig&gt;". It then appends a ':' and a
        /// CurrentPresetInfo block, and opens the save-preset dialog with the result; the reply
        /// comes back through container_PopupClosed.
        /// </summary>
        void btnSave_BtnClickHandler(object sender, EventArgs e)
        {
            String deviceSettings = "<" + ScreenName + ">";
            if (dataManager_ != null)
            {
                String scanConfigData = dataManager_.GetScanPropertyData(false);
                // The rotation element is inserted just before the closing ScanConfigData tag. If
                // that tag is absent, IndexOf gives -1 and Insert throws.
                int idx = scanConfigData.IndexOf("</ScanConfigData>");
                scanConfigData = scanConfigData.Insert(idx, rotationControl.getCurrentRotation());
                deviceSettings = deviceSettings + scanConfigData;
            }
            deviceSettings = deviceSettings + "</" + ScreenName + ">";
            String dataString = "<MainPage>";
            dataString += screenData_;
            dataString += "</MainPage>";
            String presetXml = "<CurrentPresetInfo>";
            presetXml += string.Format("<presetimage>{0}</presetimage>", Common.IconIdPath.EncodeForXml(currentPresetIcon_));
            // Factory presets send only the icon.
            if (!isFactoryPreset)
            {
                presetXml += string.Format("<presetname>{0}</presetname>", Common.IconIdPath.EncodeForXml(currentPresetName_));
                presetXml += string.Format("<presetid>{0}</presetid>", Common.IconIdPath.EncodeForXml(currentPresetId));
            }
            presetXml += "</CurrentPresetInfo>";
            String saveXml = "<PresetConfig>" + dataString + deviceSettings + "</PresetConfig>";
            saveXml = saveXml + ":" + presetXml;
            container_.ShowPopupDialog("SAVE_PRESET_DIALOG", true, saveXml, "LBL_PRESET_WINDOW");
        }

        /// <summary>
        /// Does nothing while scanning or before Initialize. With a valid page, the user must
        /// confirm (a return of 6) before the screen goes back to MainPage with Cancel; without a
        /// valid page, it leaves at once.
        /// </summary>
        void onCancelImages()
        {
            if (container_ == null) return;
            if (!isScanning)
            {
                bool confirmedToExit = false;
                if (isValidPage_)
                {
                    object m = guiController_.Invoke("showMsgBox", "MSGTITLE_CONFIRM_MOVE_PRE_SCREEN", "MSGSTRING_CONFIRM_MOVE_PRE_SCREEN", 36);
                    int mVal = Convert.ToInt32(m);
                    if (mVal == 6)
                    {
                        isImagesCancelled_ = true;
                        confirmedToExit = true;
                    }
                }
                else
                {
                    confirmedToExit = true;
                }

                if (confirmedToExit)
                {
                    container_.MovePreviousScreen("MainPage", "Cancel", "");
                    this.sytatiaCropRect.Visibility = Visibility.Hidden;
                }
            }                     
        }

        /// <summary>
        /// Same confirmation rules as onCancelImages, but it only reports whether leaving is
        /// allowed and does not navigate. A prior confirmed cancel returns true without asking
        /// again, and a running scan always returns false.
        /// </summary>
        public bool CancelImages()
        {
            if (container_ == null)
                return false;

            if (isImagesCancelled_)
                return true;

            if (!isScanning)
            {
                if (isValidPage_)
                {
                    object m = guiController_.Invoke("showMsgBox", "MSGTITLE_CONFIRM_MOVE_PRE_SCREEN", "MSGSTRING_CONFIRM_MOVE_PRE_SCREEN", 36);
                    int mVal = Convert.ToInt32(m);
                    if (mVal == 6)
                    {
                        return true;
                    }
                }
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// PopupClosed is subscribed on load and unsubscribed in OnScreenHide. Removing it with a
        /// new delegate works because delegates for the same method and target compare equal.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            container_.PopupClosed += new Common.FWEventHandler(container_PopupClosed);
        }
        #region IScreenActivity

        /// <summary>
        /// Must run before any method that touches the container.
        /// </summary>
        public void Initialize(Common.IActivityContainer container)
        {
            container_ = container;
        }

        public String ScreenName
        {
            get
            {
                return screenName_;
            }
        }

        public Control ControlObject
        {
            get
            {
                return this;
            }
        }

        public void OnScreenShown(String data)
        {
        }

        /// <summary>
        /// Runs each time the screen is shown. It first resets the page to the placeholder state,
        /// then reads data as up to three '~'-separated parts: scan settings, a mode XML fragment
        /// and preset properties. It then applies the preset properties, pushes the settings,
        /// starts the review scan and attaches the taskbar buttons. data must not be null.
        /// </summary>
        public void OnBackToScreen(String data)
        {
            container_.ShowContainerControl("DEVICE_LIST_COMBO", false);
            container_.SetCurrentHelpContext(ScreenName);
            if (guiController_ != null)
            {
                String currDeviceName = guiController_.Invoke("getDeviceDisplayName") as String;
                container_.UpdateContainerControl("DEVICE_TEXTBLOCK", currDeviceName);
            }
            this.relativePrevHeight = PrevHeight;
            this.relativePrevWidth = PrevWidth;

            SetCropUnit();
            LoadDummyPreview();
            this.rotationControl.CurrentRotationValue = 0;
            sytatiaCropRect.Visibility = Visibility.Visible;
            this.button_delete.IsEnabled = false;
            this.button_autocrop.IsEnabled = false;
            this.button_reset.IsEnabled = false;
            this.button_finish.IsEnabled = false;
            this.EnableNavControls(false);

            //init properties here
            String[] parts = data.Split(new Char[] { '~' });
            // Split always returns at least one part, so screenData_ is always replaced, with ""
            // when data is empty.
            if (parts.Length > 0)
            {
                screenData_ = parts[0];
            }
            String xmlString = "";
            if (parts.Length > 1)
            {
                xmlString = parts[1];
            }
            // Read before the default mode is filled in, so an empty mode part leaves file save
            // off.
            String strVal = fromXml(xmlString, "showFileSave");
            isFileSaveLaunchPostScan_ = strVal.Equals("True") ? true : false;
            if (xmlString.Length < 1)
            {
                xmlString = "<mode>1</mode>";
            }
            this.ResetReviewModes();
            // Reset to true before the properties are read, so only a COLORDEPTH_BW in this call
            // disables the sliders.
            enableBrighnessContrast_ = true;
            if (parts.Length > 2)
            {
                String propertyXml = parts[2];
                UpdateControlOnProperties(propertyXml);
            }
            // These run after the property read, so the slider enable state honours the colour
            // depth just loaded.
            EnableImageProcessors(false);
            ResetImageProcessors(true);

            if (dataManager_ != null)
            {
                dataManager_.PopulatePresetData();
            }

            // show the scan preview by default.
            xmlString += "<isreview>1</isreview>";
            // Settings go out before StartScan so the scan uses them.
            SetProperty(screenData_);
            DoScan(xmlString);
            button_cancel.DisableAcceleration = false;
            button_finish.DisableAcceleration = false;
            ShowTaskbarThumbButtons(true);
        }

        /// <summary>
        /// Ignores data and only disables finish, reset, auto-crop and navigation.
        /// </summary>
        public void OnResetScreen(String data)
        {
            this.button_autocrop.IsEnabled = false;
            this.button_reset.IsEnabled = false;
            this.button_finish.IsEnabled = false;
            this.EnableNavControls(false);
        }

        /// <summary>
        /// Returns the page to an empty state, detaches the popup handler and taskbar items, and
        /// always allows hiding.
        /// </summary>
        public Boolean OnScreenHide()
        {
            button_cancel.DisableAcceleration = true;
            button_finish.DisableAcceleration = true;
            LoadDummyPreview();
            this.sytatiaCropRect.Visibility = Visibility.Hidden;
            this.imageThumbViewer.ClearAllImages();
            this.rotationControl.CurrentRotationValue = 0;
            this.EnableImageProcessors(false);
            this.EnableNavControls(false);
            this.cropleft.IsEnabled = false;
            this.croptop.IsEnabled = false;
            this.cropright.IsEnabled = false;
            this.cropbottom.IsEnabled = false;
            pageCount_ = 0;
            isValidPage_ = false;
            this.button_autocrop.IsEnabled = false;
            this.PageNumber_Stack_Review.Visibility = Visibility.Hidden;
            // The framework drops its scanned pages whenever the screen hides, whether the user
            // finished or cancelled.
            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.ResetScanPages", "");
            container_.PopupClosed -= new Common.FWEventHandler(container_PopupClosed);
            ShowTaskbarThumbButtons(false);
            ShowTaskbarThumbnail(false);
            return true;
        }

        /// <summary>
        /// Releases the data manager when the screen is destroyed.
        /// </summary>
        public void OnScreenDestroy()
        {
            if (dataManager_ != null)
            {
                dataManager_.Uninitilize();
            }
        }

        #endregion

        /// <summary>
        /// Wraps the fragment in a root element so sibling tags parse as one document, then returns
        /// the text of the first direct child named nodeName. For example,
        /// fromXml("&lt;mode&gt;1&lt;/mode&gt;&lt;showFileSave&gt;True&lt;/showFileSave&gt;",
        /// "showFileSave") gives "True". A missing name or malformed XML gives "".
        /// </summary>
        private String fromXml(String xml, String nodeName)
        {
            String retVal = "";
            String xmlString = "<root>" + xml + "</root>";
            try
            {
                XDocument masterData = XDocument.Load(new StringReader(xmlString));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        XElement nodeProperty = root.FirstNode as XElement;
                        while (nodeProperty != null)
                        {
                            String tagStr = nodeProperty.Name.ToString();
                            if (tagStr.Equals(nodeName))
                            {
                                retVal = nodeProperty.Value;
                                return retVal;
                            }
                            nodeProperty = nodeProperty.NextNode as XElement;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
            return retVal;
        }

        /// <summary>
        /// Reads preset properties from the root's direct children. A Property element named
        /// colordepth decides whether brightness and contrast are allowed; the other elements
        /// update the preset label, icon, type, id, flags and done action. A bad boolean in
        /// presetchanged or isfactory throws a FormatException that ends the walk, so later
        /// elements are skipped.
        /// </summary>
        private void UpdateControlOnProperties(String propertyXml)
        {
            // Cleared first so a property set without an action element leaves no done action.
            doneAction_ = "";
            try
            {
                XDocument masterData = XDocument.Load(new StringReader(propertyXml));
                if (masterData != null)
                {
                    XElement root = masterData.Root;
                    if (root != null)
                    {
                        XElement nodeProperty = root.FirstNode as XElement;
                        while (nodeProperty != null)
                        {
                            String tagStr = nodeProperty.Name.ToString();
                            if (tagStr.Equals("Property"))
                            {
                                XAttribute nameAttr = nodeProperty.Attribute(XName.Get("name"));
                                XAttribute selectAttr = nodeProperty.Attribute(XName.Get("select"));
                                if (nameAttr != null)
                                {
                                    String identifier = nameAttr.Value;
                                    if (identifier.Equals("colordepth"))
                                    {
                                        if (selectAttr != null)
                                        {
                                            enableBrighnessContrast_ = selectAttr.Value.Equals("COLORDEPTH_BW", StringComparison.InvariantCultureIgnoreCase) ? false : true;
                                        }
                                    }
                                }
                            }
                            else if (tagStr.Equals("presetimage"))
                            {
                                currentPresetIcon_ = nodeProperty.Value;
                                presetImage.SourceImage = currentPresetIcon_;
                            }
                            else if (tagStr.Equals("presetname"))
                            {
                                currentPresetName_ = nodeProperty.Value;
                                label_Preset.Text = currentPresetName_;
                            }
                            else if (tagStr.Equals("presetType"))
                            {
                                presetType_ = nodeProperty.Value;
                            }
                            else if (tagStr.Equals("presetid"))
                            {
                                currentPresetId = nodeProperty.Value;
                            }
                            else if (tagStr.Equals("presetchanged"))
                            {
                                // Convert.ToBoolean accepts "True" or "False" in any letter case.
                                Boolean flag = Convert.ToBoolean(nodeProperty.Value);
                                isPresetSettingsChanged = flag;
                            }
                            else if (tagStr.Equals("isfactory"))
                            {
                                Boolean flag = Convert.ToBoolean(nodeProperty.Value);
                                isFactoryPreset = flag;
                            }
                            else if (tagStr.Equals("action"))
                            {
                                doneAction_ = nodeProperty.Value;
                            }

                            nodeProperty = nodeProperty.NextNode as XElement;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Handles only the save-preset dialog reply. The text before the first ':' is parsed, and
        /// the first child of its root may carry icon and name attributes that replace the preset
        /// on show. Empty or missing attributes leave the current values, and a malformed reply is
        /// ignored.
        /// </summary>
        void container_PopupClosed(object sender, Common.FWEventArgs e)
        {
            if (e.EventId.Equals("SAVE_PRESET_DIALOG"))
            {
                if (e.EventData.Length > 0)
                {
                    try
                    {
                        String strVal = e.EventData;
                        String[] parts = strVal.Split(new Char[] { ':' });
                        XDocument masterData = XDocument.Load(new StringReader(parts[0]));
                        if (masterData != null)
                        {
                            if (masterData.Root != null)
                            {
                                XElement current = masterData.Root.FirstNode as XElement;
                                if (current != null)
                                {
                                    XAttribute attrIcon = current.Attribute(XName.Get("icon"));
                                    XAttribute attrName = current.Attribute(XName.Get("name"));
                                    if (attrIcon != null && attrIcon.Value.Length > 0)
                                    {
                                        // The icon id is mapped to a file path before it is shown.
                                        String iconpath = Common.IconIdPath.getIconPath(attrIcon.Value);
                                        currentPresetIcon_ = iconpath;
                                        presetImage.SourceImage = currentPresetIcon_;

                                    }
                                    if (attrName != null && attrName.Value.Length > 0)
                                    {
                                        currentPresetName_ = attrName.Value;
                                        label_Preset.Text = currentPresetName_;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }
            }
        }

        /// <summary>
        /// The sliders follow enable only when brightness and contrast are allowed, and timed
        /// changes are on only when they are both allowed and enabled. The crop spinners, rotation
        /// control and crop rectangle follow enable alone.
        /// </summary>
        private void EnableImageProcessors(bool enable)
        {
            if (enableBrighnessContrast_)
            {
                slider_brightness.IsEnabled = enable;
                slider_contrast.IsEnabled = enable;
            }
            else
            {
                slider_brightness.IsEnabled = false;
                slider_contrast.IsEnabled = false;
            }
            if (!enableBrighnessContrast_ || !enable)
            {
                slider_brightness.TimedChange = false;
                slider_contrast.TimedChange = false;
            }
            else
            {
                slider_brightness.TimedChange = true;
                slider_contrast.TimedChange = true;
            }
            this.cropleft.IsEnabled = enable;
            this.croptop.IsEnabled = enable;
            this.cropright.IsEnabled = enable;
            this.cropbottom.IsEnabled = enable;
            this.rotationControl.IsEnabled = enable;
            this.sytatiaCropRect.IsEnabled = enable;
        }

        /// <summary>
        /// Delete is grouped with navigation, so disabling navigation also prevents deleting.
        /// </summary>
        private void EnableNavControls(bool enable)
        {
            this.button_move_first.IsEnabled = enable;
            this.button_move_prev.IsEnabled = enable;
            this.button_delete.IsEnabled = enable;
            this.button_move_next.IsEnabled = enable;
            this.button_move_last.IsEnabled = enable;
        }

        /// <summary>
        /// Finish, cancel, insert and append are switched together and stay disabled while a scan
        /// or commit runs.
        /// </summary>
        private void EnableScanJobControls(bool enable)
        {
            this.button_finish.IsEnabled = enable;
            this.button_cancel.IsEnabled = enable;
            this.button_insertnew.IsEnabled = enable;
            this.button_addtoend.IsEnabled = enable;
        }

        /// <summary>
        /// Only the help button on the container is affected.
        /// </summary>
        private void EnableContainersControls(bool enable)
        {
            container_.EnableContainerControl("HELP_BUTTON", enable);
        }

        /// <summary>
        /// Set by the insert and append handlers, read when an offline scan is retried, and cleared
        /// by ResetReviewModes.
        /// </summary>
        private bool isAppendMode_ = false;
        private bool isInsertMode_ = false;
        private bool IsAppendMode()
        {
            return isAppendMode_;
        }

        private bool IsInsertMode()
        {
            return isInsertMode_;
        }

        private void ResetReviewModes()
        {
            isInsertMode_ = false;
            isAppendMode_ = false;
        }

        /// <summary>
        /// Puts both sliders back to 50 with timed changes off during the assignment, then switches
        /// timed changes on, leaving them on whatever their earlier state. Passing false does
        /// nothing.
        /// </summary>
        private void ResetImageProcessors(bool reset)
        {
            if (reset)
            {
                slider_brightness.TimedChange = false;
                slider_contrast.TimedChange = false;
                slider_brightness.Value = 50;
                slider_contrast.Value = 50;
                slider_brightness.TimedChange = true;
                slider_contrast.TimedChange = true;
            }
        }

        void onMovePreviousClick(object sender, RoutedEventArgs e)
        {
            ExecuteNavigationOperation("MODULE_REVIEW.MovePreviousPage", "");            
        }

        void onMoveNextClick(object sender, RoutedEventArgs e)
        {
            ExecuteNavigationOperation("MODULE_REVIEW.MoveNextPage", "");            
        }

        /// <summary>
        /// Rotation, change flags and sliders are reset before the new page's XML is applied, so
        /// the page starts neutral and takes its own rotation, brightness and contrast from the
        /// reply. A null reply leaves the reset controls showing on the old page.
        /// </summary>
        private void ExecuteNavigationOperation(string cmd, string arg)
        {
            string resultData = guiController_.Invoke("invokeFwApi", cmd, arg) as string;
            rotationControl.CurrentRotationValue = 0;
            rotationControl.SetRotationChangeFlag(false);
            sytatiaCropRect.SetCropChangeFlag(false);
            ResetImageProcessors(true);
            if (resultData != null)
            {
                UpdatePageInformation(resultData,true);
            }
        }

        /// <summary>
        /// Prefixes the edit with the page number, falling back to pageNum_ for values below 1. For
        /// example, pageNum_ 3 with "&lt;brightness&gt;60&lt;/brightness&gt;" sends
        /// "&lt;pagenumber&gt;3&lt;/pagenumber&gt;&lt;brightness&gt;60&lt;/brightness&gt;" to
        /// ApplyImageProcessing. With isBgProcess, the isbgprocess element goes between them.
        /// </summary>
        private void ExecuteImageEditingOperation(string arg, int pageNumber = 0, bool isBgProcess = false)
        {
            if (pageNumber < 1)
            {
                pageNumber = pageNum_;
            }

            string data = string.Format("<pagenumber>{0}</pagenumber>", pageNumber);
            if (isBgProcess)
            {
                data += "<isbgprocess>1</isbgprocess>";
            }
            data += arg;
            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.ApplyImageProcessing", data);
        }

        /// <summary>
        /// True when either the rotation control or the crop rectangle reports a change from its
        /// initial value.
        /// </summary>
        private bool IsCurrentImageEdited()
        {
            return (rotationControl.IsIntialControlValueChanged() || sytatiaCropRect.IsIntialControlValueChanged());
        }

        /// <summary>
        /// Unlike ExecuteNavigationOperation, only rotation is reset here; the sliders and change
        /// flags are left as they are when the reply is applied.
        /// </summary>
        void onMoveFirstClick(object sender, RoutedEventArgs e)
        {
            string resultData = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.MoveFirstPage", "") as string;
            rotationControl.CurrentRotationValue = 0;
            if (resultData != null)
            {
                UpdatePageInformation(resultData,true);
            }
        }

        void onMoveLastClick(object sender, RoutedEventArgs e)
        {
            string resultData = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.MoveLastPage", "") as string;
            rotationControl.CurrentRotationValue = 0;
            if (resultData != null)
            {
                UpdatePageInformation(resultData,true);
            }
        }

        void onDeleteCurrentClick(object sender, RoutedEventArgs e)
        {
            // The reply is not read; the Delete Success callback is where this class refreshes
            // page info after a deletion.
            guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.DeletePage", "");            
        }

        /// <summary>
        /// Locks the job controls, shows progress, then either commits the pages or abandons them.
        /// With file save on, the save-location dialog opens (except for email presets) and the
        /// save settings are read back; empty settings reset the pages and return to MainPage as
        /// Done without saving. Otherwise CommitReviewImages runs with the settings, which are ""
        /// when file save is off, and the FileSave or EmailScan End callback finishes the screen.
        /// </summary>
        private void onDoneClick(object sender, RoutedEventArgs e)
        {
            EnableScanJobControls(false);
            EnableContainersControls(false);
            this.button_autocrop.IsEnabled = false;
            guiController_.Invoke("disableCloseButton", 1);
            container_.ShowTaskBarProgress(true, -1);
            string data = "";

	    if (isFileSaveLaunchPostScan_ && presetType_ != "EMAIL")
	    {
	        container_.ShowPopupDialog("SAVE_LOCATION_SELECT", true, "", "LBL_FILESAVE_WINDOW");
	    }

            if (isFileSaveLaunchPostScan_)
            {
                data = guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as string;
                // A null reply is treated like empty settings.
                if (data == null)
                {
                    data = "";
                }
            }

            if (data.Length == 0 && isFileSaveLaunchPostScan_)
            {
                guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.ResetScanPages", "");
                guiController_.Invoke("disableCloseButton", 0);
                container_.MovePreviousScreen("MainPage", "Done", "");
            }
            else
            {
                // Save the images
                container_.ShowBusyDialog(true, "LBL_FILE_SAVING_WAIT");
                guiController_.Invoke("invokeFwApi", "MODULE_REVIEW.CommitReviewImages", data);
            }
        }

        #region IActivityScreen
        /// <summary>
        /// Taskbar clicks reuse the on-screen handlers with fresh event args; sender is the taskbar
        /// button.
        /// </summary>
        void firstPageThumbButton_Click(object sender, EventArgs e)
        {
            onMoveFirstClick(sender, new RoutedEventArgs());
        }
        void previousPageThumbButton_Click(object sender, EventArgs e)
        {
            onMovePreviousClick(sender, new RoutedEventArgs());
        }
        void nextPageThumbButton_Click(object sender, EventArgs e)
        {
            onMoveNextClick(sender, new RoutedEventArgs());
        }
        void lastPageThumbButton_Click(object sender, EventArgs e)
        {
            onMoveLastClick(sender, new RoutedEventArgs());
        }
        #endregion

        #region IEffectOwner Members

        /// <summary>
        /// Sends brightness, contrast and crop together as one edit for the current page, wrapped
        /// in the ReviewSettings element.
        /// </summary>
        public void OnApplyReviewSettings(bool bIsScanDone = false)
        {
            StringBuilder sb = new StringBuilder();
            //build xml string
            sb.Append(string.Format("{0}{1}{2}", "<", reviewSettingsRootNode, ">"));
            sb.Append(slider_brightness.CurrentPropertyValue);
            sb.Append(slider_contrast.CurrentPropertyValue);
            sb.Append(sytatiaCropRect.CurrentPropertyValue);
            sb.Append(string.Format("{0}{1}{2}", "</", reviewSettingsRootNode, ">"));

            ExecuteImageEditingOperation(sb.ToString());
        }

        /// <summary>
        /// Sends the slider's new value, formatted with the current culture, as a brightness edit
        /// for the current page.
        /// </summary>
        private void slider_brightness_TimedValueChange(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string data = string.Format("{0}{1}{2}", "<brightness>", e.NewValue.ToString(), "</brightness>");
            ExecuteImageEditingOperation(data);
        }

        /// <summary>
        /// Sends the slider's new value, formatted with the current culture, as a contrast edit for
        /// the current page.
        /// </summary>
        private void slider_contrast_TimedValueChange(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            string data = string.Format("{0}{1}{2}", "<contrast>", e.NewValue.ToString(), "</contrast>");
            ExecuteImageEditingOperation(data);
        }
        #endregion

        #region IPageActivity
        /// <summary>
        /// Hidden counts as visible; only Collapsed reads false, and setting false collapses the
        /// page.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.Visibility != Visibility.Collapsed ? true : false;
            }
            set
            {
                this.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Always returns null; this page answers no such requests.
        /// </summary>
        public Object InvokeBL(String msg, params object[] args)
        {
            return null;
        }

        public void AddPresetToTheScroller(String presetXml)
        {
            // do nothing
        }

        #endregion

    }
}
