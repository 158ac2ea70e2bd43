/*
 * Extends the standard button with three layouts: plain text content, an image plus a label inside
 * a horizontal StackPanel, or an image alone. In the image-plus-label layout the label can sit
 * before or after the image. Text, label key, tooltip key and image path are kept in fields and
 * pushed into the visual children by the Set helpers. Changing Type or TextAlignment rebuilds
 * those children and reapplies every stored value. The Loaded handler picks a style resource,
 * applies all content, and lowers the font size to 9 when the current language code appears in
 * SmallTextLanguages. Setting ScreenPropertyId registers the button with the shared property
 * manager under its screen id.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    public class SytatiaButton : Button, IScanPropertyControl
    {
        /// <summary>
        /// These are built by AddImageButtonContent only for the image layouts and set to null by
        /// RemoveImageButtonContent; after a Type change, buttonLabel_ exists only for ImageText.
        /// </summary>
        private StackPanel stackPanel_;
        private Image buttonImage_;
        private Label buttonLabel_;

        /// <summary>
        /// These hold lookup keys, not display text: SetLocalContent and SetTooltipContent resolve
        /// them through GetLocalString.
        /// </summary>
        private string sytatiaLabel_ = "";
        private string sytatiaTooltip_ = "";

        /// <summary>
        /// Starts as Normal, the first enum value, so a new button shows textContent_ directly as
        /// Content with no StackPanel.
        /// </summary>
        private SytatiaButtonType buttonType_;
        private SytatiaButtonStyle buttonStyle_;
        private SytatiaButtonTextAlignment textAlignment_ = SytatiaButtonTextAlignment.Left;

        private string screenId_ = "";
        private string screenPropertyId_ = "";
        private string propertyId_ = "";

        /// <summary>
        /// Path passed to GetLocalizedImage; the ImageSource getter returns the localized form of
        /// this path rather than the stored value.
        /// </summary>
        private string imageContent_ = "";
        private string textContent_ = "";

        /// <summary>
        /// Matched against the current language code with IndexOf, so a substring match counts and
        /// one string can list several codes.
        /// </summary>
        private string smallTextLanguages_ = "";

        /// <summary>
        /// Both custom events are raised before the base button handles the left button.
        /// </summary>
        public event MouseButtonEventHandler CustomMouseLeftButtonUp;
        public event MouseButtonEventHandler CustomMouseLeftButtonDown;

        public string SytatiaLabel
        {
            get { return sytatiaLabel_; }
            set
            {
                sytatiaLabel_ = value;
                // A localized label replaces Text only when the lookup returns a non-empty string.
                SetLocalContent();
            }
        }

        public string SytatiaTooltip
        {
            get { return sytatiaTooltip_; }
            set
            {
                sytatiaTooltip_ = value;
                SetTooltipContent();
            }
        }

        public SytatiaButtonType Type
        {
            get { return buttonType_; }
            set
            {
                if (buttonType_ != value)
                {
                    // Leaving an image layout drops the StackPanel and its children and puts the
                    // raw text back as Content before the type switches.
                    if (buttonType_ == SytatiaButtonType.ImageText || buttonType_ == SytatiaButtonType.ImageOnly)
                    {
                        RemoveImageButtonContent();
                    }

                    buttonType_ = value;

                    if (buttonType_ == SytatiaButtonType.ImageText || buttonType_ == SytatiaButtonType.ImageOnly)
                    {
                        // The children are built before they are sized, because
                        // AdjustImageButtonContent dereferences them for the image layouts.
                        AddImageButtonContent();
                        AdjustImageButtonContent();
                    }

                    // Reapplies every stored value to the new layout; SetLocalContent runs last so
                    // a resolved label key overrides Text.
                    SetImageContent();
                    SetTextContent(textContent_);
                    SetLocalContent();
                }
            }
        }

        public SytatiaButtonTextAlignment TextAlignment
        {
            get { return textAlignment_; }
            set
            {
                if (textAlignment_ != value)
                {
                    textAlignment_ = value;

                    // Only the image layouts have children to rebuild; for Normal,
                    // AdjustImageButtonContent and SetImageContent do nothing.
                    if (buttonType_ == SytatiaButtonType.ImageText || buttonType_ == SytatiaButtonType.ImageOnly)
                    {
                        AddImageButtonContent();
                    }
                    AdjustImageButtonContent();

                    SetImageContent();
                    SetTextContent(textContent_);
                    SetLocalContent();
                }
            }
        }

        public string ImageSource
        {
            get
            {
                return SytatiaPropertyManager.Instance.GetLocalizedPath(imageContent_);
            }
            set
            {
                imageContent_ = value;
                SetImageContent();
            }
        }

        public string Text
        {
            get
            {
                return (textContent_);
            }
            set
            {
                textContent_ = value;
                SetTextContent(textContent_);
            }
        }

        /// <summary>
        /// Read only in onControlLoaded and AdjustImageButtonContent, so a change takes effect the
        /// next time one of them runs.
        /// </summary>
        public string SmallTextLanguages
        {
            get { return smallTextLanguages_; }
            set { smallTextLanguages_ = value; }
        }

        /// <summary>
        /// Read only in onControlLoaded, so it has to be set before the control loads to choose the
        /// style.
        /// </summary>
        public SytatiaButtonStyle ButtonStyle
        {
            get { return buttonStyle_; }
            set { buttonStyle_ = value; }
        }

        public enum SytatiaButtonType
        {
            Normal,
            ImageText,
            ImageOnly
        }

        public enum SytatiaButtonTextAlignment
        {
            Left,
            Right
        }

        public enum SytatiaButtonStyle
        {
            Normal,
            Shadowed,
            Main
        }

        public SytatiaButton()
        {
            // Content, style and tooltip are applied on Loaded, and image sizes are recomputed on
            // every size change.
            this.Loaded += new RoutedEventHandler(onControlLoaded);
            this.SizeChanged += new SizeChangedEventHandler(onSizeChanged);
        }

        /// <summary>
        /// Custom handlers run before the base button processes the release.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (CustomMouseLeftButtonUp != null)
            {
                CustomMouseLeftButtonUp(this, e);
            }
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (CustomMouseLeftButtonDown != null)
            {
                CustomMouseLeftButtonDown(this, e);
            }
            base.OnMouseLeftButtonDown(e);
        }

        private void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustImageButtonContent();
        }

        private void onControlLoaded(object sender, RoutedEventArgs e)
        {
            // Styles are bound by resource key, so the button follows later changes to the
            // resource with that key.
            if (ButtonStyle == SytatiaButtonStyle.Main)
            {
                this.SetResourceReference(StyleProperty, "MainButton");
            }
            else if (ButtonStyle == SytatiaButtonStyle.Shadowed)
            {
                this.SetResourceReference(StyleProperty, "ShadowedButton");
            }
            else
            {
                this.SetResourceReference(StyleProperty, "Button");
            }
            SetImageContent();
            AdjustImageButtonContent();
            SetTextContent(textContent_);
            SetLocalContent();
            SetTooltipContent();

            //Change font size when the lang code is matched.
            string currentLanguage = SytatiaPropertyManager.Instance.LangCode;
            // Example: when the current code appears in SmallTextLanguages, an ImageText button's
            // label and a Normal button's own font drop to 9; ImageOnly has no text to resize.
            if (smallTextLanguages_.IndexOf(currentLanguage) >= 0)
            {
                if (this.buttonType_ == SytatiaButtonType.ImageText)
                {
                    this.buttonLabel_.FontSize = 9.0;
                }
                else if (this.buttonType_ == SytatiaButtonType.Normal)
                {
                    this.FontSize = 9.0;
                }
            }
        }

        private void AddImageButtonContent()
        {
            // ImageOnly always builds a fresh panel that holds only the image.
            if (buttonType_ == SytatiaButtonType.ImageOnly)
            {
                stackPanel_ = new StackPanel();
                stackPanel_.HorizontalAlignment = HorizontalAlignment.Center;
                stackPanel_.VerticalAlignment = VerticalAlignment.Center;
                stackPanel_.Orientation = Orientation.Horizontal;
                buttonImage_ = new Image();
                buttonImage_.Stretch = Stretch.Fill;
                stackPanel_.Children.Add(buttonImage_);
            }
            else
            {
                // For ImageText, a new image-then-label panel is built for Left alignment, or for
                // Right when no panel exists yet; for Right, an existing panel is reused.
                if (textAlignment_ == SytatiaButtonTextAlignment.Left || stackPanel_ == null)
                {
                    stackPanel_ = new StackPanel();
                    stackPanel_.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel_.VerticalAlignment = VerticalAlignment.Center;
                    stackPanel_.Orientation = Orientation.Horizontal;
                    buttonImage_ = new Image();
                    buttonImage_.Margin = new Thickness(6, 0, 0, 0);
                    buttonImage_.Stretch = Stretch.Fill;
                    buttonLabel_ = new Label();
                    buttonLabel_.Margin = new Thickness(4, 0, 0, 0);
                    buttonLabel_.VerticalContentAlignment = VerticalAlignment.Center;
                    stackPanel_.Children.Add(buttonImage_);
                    stackPanel_.Children.Add(buttonLabel_);
                }
                if (textAlignment_ == SytatiaButtonTextAlignment.Right)
                {
                    // Right alignment clears the panel and re-adds the label before the image. The
                    // margins swap so that the first child always gets a left gap of 6 and the
                    // second a gap of 4.
                    stackPanel_.Children.Clear();
                    buttonImage_.Margin = new Thickness(4, 0, 0, 0);
                    buttonLabel_.Margin = new Thickness(6, 0, 0, 0);
                    buttonLabel_.VerticalContentAlignment = VerticalAlignment.Center;
                    stackPanel_.Children.Add(buttonLabel_);
                    stackPanel_.Children.Add(buttonImage_);
                }
            }

            // Replaces whatever Content the button had, including plain text.
            this.Content = stackPanel_;
        }

        private void RemoveImageButtonContent()
        {
            // Restores the raw Text rather than the localized label; the Type setter calls
            // SetLocalContent afterwards.
            this.Content = textContent_;
            stackPanel_ = null;
            buttonImage_ = null;
            buttonLabel_ = null;
        }

        private void AdjustImageButtonContent()
        {
            if (buttonType_ == SytatiaButtonType.ImageText)
            {
                // Sizes follow the button's Width and Height properties, not its rendered size.
                // Example: Height 30 gives a 24x24 image and a label 30 high.
                stackPanel_.Width = this.Width;
                stackPanel_.Height = this.Height;
                buttonImage_.Height = stackPanel_.Height - 6;
                buttonImage_.Width = buttonImage_.Height;
                buttonLabel_.Height = this.Height;
                // Font size is 9 for listed languages and 11 otherwise, and it is recomputed on
                // every size change.
                buttonLabel_.FontSize = (smallTextLanguages_.IndexOf(SytatiaPropertyManager.Instance.LangCode) >= 0) ? 9.0 : 11;
            }
            else if (buttonType_ == SytatiaButtonType.ImageOnly)
            {
                stackPanel_.Width = this.Width;
                stackPanel_.Height = this.Height;
                buttonImage_.Height = stackPanel_.Height - 6;
                buttonImage_.Width = buttonImage_.Height;
                try
                {
                    // Centers the image horizontally. Example: Width 100 and Height 30 give a
                    // 24-wide image with a left margin of (100 - 24) / 2 = 38. Exceptions from
                    // setting the margin are ignored.
                    buttonImage_.Margin = new Thickness((stackPanel_.Width - buttonImage_.Width) / 2, 0, 0, 0);
                }
                catch (Exception) { }
            }
        }

        private void SetImageContent()
        {
            // Only the image layouts have an Image to load into; if loading fails, the previous
            // source stays.
            if (buttonType_ == SytatiaButtonType.ImageText || buttonType_ == SytatiaButtonType.ImageOnly)
            {
                try
                {
                    buttonImage_.Source = SytatiaPropertyManager.Instance.GetLocalizedImage(imageContent_);

                }
                catch (Exception) { }
            }
        }

        private void SetTextContent(string textContent)
        {
            // ImageText writes into the label and Normal replaces the button's Content; ImageOnly
            // ignores text.
            if (buttonType_ == SytatiaButtonType.ImageText)
            {
                buttonLabel_.Content = textContent;
            }
            else if (buttonType_ == SytatiaButtonType.Normal)
            {
                this.Content = textContent;
            }
        }

        /// <summary>
        /// The resolved string is shown but not stored, so a later Type or TextAlignment change, or
        /// Loaded, puts back Text or the SytatiaLabel text.
        /// </summary>
        public void SetTextContentUsingGuid(string guid)
        { 
            string localString = SytatiaPropertyManager.Instance.GetLocalString(guid);
            if (buttonType_ == SytatiaButtonType.ImageText)
            {
                buttonLabel_.Content = localString;
            }
            else if (buttonType_ == SytatiaButtonType.Normal)
            {
                this.Content = localString;
            }
        }

        public void SetTooltipTextUsingGuid(string guid)
        {
            string localString = SytatiaPropertyManager.Instance.GetLocalString(guid);
            // An empty lookup result leaves any existing tooltip in place.
            if (localString.Length > 0)
            {
                ToolTipService.SetToolTip(this, localString);
            }
        }

        private void SetLocalContent()
        {
            // With no label key, whatever Text set is kept.
            if (sytatiaLabel_.Length < 1)
                return;
            string localString = SytatiaPropertyManager.Instance.GetLocalString(sytatiaLabel_);
            if (localString.Length > 0)
            {
                SetTextContent(localString);
            }
        }

        private void SetTooltipContent()
        {
            // An empty key clears the tooltip first; the lookup below still runs and sets a
            // tooltip only if it returns text.
            if (sytatiaTooltip_.Length < 1)
            {
                ToolTipService.SetToolTip(this, null);
            }
            string localString = SytatiaPropertyManager.Instance.GetLocalString(sytatiaTooltip_);
            if (localString.Length > 0)
            {
                // ImageOnly buttons get a SytatiaToolTip wrapper; the other layouts get the plain
                // string.
                if (this.buttonType_ == SytatiaButtonType.ImageOnly)
                {
                    SytatiaToolTip tip = new SytatiaToolTip();
                    tip.TipContent = localString;
                    ToolTipService.SetToolTip(this, tip);
                }
                else
                {
                    ToolTipService.SetToolTip(this, localString);
                }
            }
        }

        #region IScanPropertyControl Members

        public string UniqueId
        {
            get
            {
               // The element Name serves as the unique id.
               return this.Name;
            }
        }

        public string ScreenPropertyId
        {
            get
            { return screenPropertyId_; }
            set
            {
                string oldScreenId = screenId_;
                screenPropertyId_ = value;
                // Expects exactly two dot-separated parts, for example "Scan.Start", which gives
                // screen Scan and property Start. Any other count still stores the raw value but
                // leaves both ids and the registration unchanged.
                string[] ids = screenPropertyId_.Split(new char[] { '.' });
                if (ids.Length == 2)
                {
                    screenId_ = ids[0];
                    propertyId_ = ids[1];
                    // Registration changes only when the screen part changes; a new property id on
                    // the same screen keeps the existing registration.
                    if (!oldScreenId.Equals(screenId_))
                    {
                        //Is different from old screen id, so something changed
                        if (oldScreenId.Length > 0)
                        {
                            SytatiaPropertyManager.Instance.UnregisterProperyControl(oldScreenId, this);
                        }
                        SytatiaPropertyManager.Instance.RegisterPropertyControl(this.ScreenId, this);
                    }
                }

            }
        }

        public string ScreenId
        {
            get { return screenId_; }
        }

        public string ProperyId
        {
            get { return propertyId_; }
        }

        /// <summary>
        /// This button holds no property value: the remaining interface members return fixed values
        /// and discard writes.
        /// </summary>
        public string CurrentPropertyValue
        {
            get { return ""; }
            set { }
        }

        public bool IsValidPropertyData
        {
            get { return false; }
            set { }
        }


        public bool IsInternalEvent
        {
            get { return true; }
            set { }
        }

        public bool LateValidate
        {
            get { return false; }
            set { }
        }

        public bool InErrorState
        {
            get
            {
                return false;
            }
        }

        public bool PopulateControlData(string xmlData)
        {
            return true;
        }

        public void UpdateSynchData(System.Collections.Generic.Dictionary<string, string> values)
        {
        }

        public string ControlLabel
        {
            get { return ""; }
            set { }
        }

        public bool IsDirty()
        {
            return false;
        }

        public void ResetDirtyFlag()
        {
        }

        #endregion

        #region IScanSimpleControl Members

        public void EnableControl(bool enable)
        {
            this.IsEnabled = enable;
        }

        public void ShowControl(bool show)
        {
            this.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetContent(string content)
        {
            // Goes through SytatiaLabel, so the content is treated as a localization key and shown
            // only if it resolves to non-empty text.
            this.SytatiaLabel = content;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaButtonAutomationPeer(this);
        }


        #endregion

        public string BackgroundImage
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        [DefaultValue(false)]
        public bool IsAutoDisabledControl { get; set; }

        public void SetControlMessage(string content)
        {
        }
    }
}
