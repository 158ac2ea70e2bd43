/*
 * A TextBox that resolves a tooltip, an initial text and a placeholder from keys through
 * SytatiaPropertyManager, and takes its background from a localized image. With Clickable set it
 * also behaves like a button: it raises BtnClickEventHandler on left mouse release, on a Space
 * press followed by release, or on its access key, and arrow keys move focus to neighbouring
 * controls. LabelElement and BackgroundImage are also registered as dependency properties, and
 * their change callbacks feed the plain CLR properties.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Calterel.Gui.Common.Property;
using System.Windows.Automation.Peers;
using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// SytatiaTextbox
    /// </summary>

    public class SytatiaTextbox : TextBox
    {
        public static readonly DependencyProperty LabelElementProperty;
        private SytatiaStaticLabel labelCtrl_;
        /// <summary>
        /// Raised with the textbox as sender and null event arguments each time a click is
        /// recognised in Clickable mode.
        /// </summary>
        public event EventHandler BtnClickEventHandler;
        string sytatiaTooltip_ = "";
        string initialString_ = "";
        string backgroundImage_="";
        string PlaceholderString_="";
        private bool Clickable_;
        /// <summary>
        /// Armed when Space goes down in Clickable mode and cleared when the click fires, so a
        /// Space release counts only if the press also happened here.
        /// </summary>
        private bool ButtonState_;
        public string SytatiaTooltip
        {
            get { return sytatiaTooltip_; }
            set
            {
                sytatiaTooltip_ = value;
                SetTooltipContent();
            }
        }

        /// <summary>
        /// Write-only. A non-empty key is localized and replaces the current Text; an empty key is
        /// ignored and Text is kept.
        /// </summary>
        public string InitialDisplayString
        {
            set
            {
                if(value.Length>0)
                {
                    initialString_ = SytatiaPropertyManager.Instance.GetLocalString(value);
                    this.Text = initialString_;
                }
            }
        }
        /// <summary>
        /// Only stored here; the localized text reaches Tag when the control loads, and an empty
        /// key keeps any earlier value.
        /// </summary>
        public string PlaceholderText
        {
            set
            {
                if (value.Length > 0)
                {
                    PlaceholderString_ = SytatiaPropertyManager.Instance.GetLocalString(value);
                }
            }
        }


        /// <summary>
        /// NameReferenceConverter lets XAML set this by the name of a label element in the same
        /// namescope.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.Windows.Markup.NameReferenceConverter))]
        public SytatiaStaticLabel LabelElement
        {
            get
            {
                return labelCtrl_;
            }
            set
            {
                labelCtrl_ = value;
            }
        }

        public string BackgroundImage
        {
            get { return backgroundImage_; }
            set
            {
                backgroundImage_=value;
                SetButtonBackground();
            }
        }

      
        public bool Clickable
        {
            get { return this.Clickable_; }
            set { this.Clickable_ = value; }
        }
        public static readonly DependencyProperty BackgroundImageProperty;


       

        static SytatiaTextbox()
        {

            // The callbacks copy each new dependency property value into the CLR property, so
            // setting the dependency property runs the same code as assigning the property
            // directly.
            LabelElementProperty = DependencyProperty.Register("LabelElement", typeof(SytatiaStaticLabel), typeof(SytatiaTextbox), new PropertyMetadata(new PropertyChangedCallback(OnLabelElementChange)));
            BackgroundImageProperty = DependencyProperty.Register("BackgroundImage", typeof(string), typeof(SytatiaTextbox), new PropertyMetadata(new PropertyChangedCallback(OnBackgroundImageChange)));


        }

        private static void OnLabelElementChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SytatiaTextbox te = sender as SytatiaTextbox;

            if (te != null)
            {
                te.LabelElement = e.NewValue as SytatiaStaticLabel;

            }

        }
        private static void OnBackgroundImageChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SytatiaTextbox te = sender as SytatiaTextbox;

            // A null new value is ignored, so clearing the dependency property keeps the current
            // background.
            if (te != null && e.NewValue != null)
            {
                te.BackgroundImage = e.NewValue as string;

            }
        }
        public SytatiaTextbox()
        {
            
            this.Loaded += new RoutedEventHandler(onControlLoaded);
            this.KeyDown += new KeyEventHandler(onKeyDown);
            this.KeyUp += new KeyEventHandler(onKeyUp);
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(OnMouseLButtonUp);
            this.PreviewKeyDown += new KeyEventHandler(onKeyDown);
            this.PreviewKeyUp += new KeyEventHandler(onKeyUp);
        }

        private void onTextboxClick()
        {
            if (BtnClickEventHandler != null)
            {
                BtnClickEventHandler(this, null);
            }
        }
        void OnMouseLButtonDown(object sender, RoutedEventArgs e)
        {
            // In Clickable mode a press only focuses the box; the click itself is raised on
            // release in OnMouseLButtonUp.
            if (Clickable_)
            {
                this.Focus();
            }

           
        }

        void OnMouseLButtonUp(object sender, RoutedEventArgs e)
        {
            if (Clickable_)
            {
                onTextboxClick();
            }
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (Clickable_)
            {
                // Space only arms the click, which fires on key release in onKeyUp. The arrow keys
                // ask WPF to move focus to the neighbouring element in that direction.
                if (e.Key == Key.Space)
                {
                    ButtonState_ = true;
                }
                if (e.Key == Key.Down)
                {
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                }
                if (e.Key == Key.Up)
                {
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                }
                if (e.Key == Key.Right)
                {
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                }
                if (e.Key == Key.Left)
                {
                    this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
                }
            }
        }

        private void onKeyUp(object sender, KeyEventArgs e)
        {
            // Clickable_ is not checked here, but ButtonState_ can only be armed in Clickable
            // mode.
            if (e.Key == Key.Space && ButtonState_)
            {
                onTextboxClick();
                ButtonState_ = false;
            }
        }



        private void onControlLoaded(object sender, RoutedEventArgs e)
        {
            if (PlaceholderString_.Length > 0)
            {
                // The placeholder is kept in Tag; an empty placeholder leaves Tag unchanged.
                this.Tag= PlaceholderString_;
            }
        

        }

        private void SetTooltipContent()
        {
            // An empty key clears the tooltip, but a key whose localized text is empty leaves any
            // earlier tooltip in place.
            if (sytatiaTooltip_.Length < 1)
            {
                ToolTipService.SetToolTip(this, null);
            }
            string strTooltip = SytatiaPropertyManager.Instance.GetLocalString(sytatiaTooltip_);
            if (strTooltip.Length > 0)
            {
                SytatiaToolTip toolTip = new SytatiaToolTip();
                toolTip.TipContent = strTooltip;
                ToolTipService.SetToolTip(this, toolTip);

            }
        }
        private void SetButtonBackground()
        {
            Brush brush;
            // The literal string "null" selects a transparent background without any image lookup,
            // and an image that cannot be found also falls back to transparent.
            if (backgroundImage_ == "null")
            {
                brush = new SolidColorBrush(Colors.Transparent);
                this.Background = brush;
                return;
            }
            ImageSource imgSource = SytatiaPropertyManager.Instance.GetLocalizedImage(backgroundImage_);
            if (imgSource != null)
            {
                brush = new ImageBrush(imgSource);
            }
            else
            {
                brush = new SolidColorBrush(Colors.Transparent);
            }
            this.Background = brush;


        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaTextboxAutomationPeer(this);
        }

        protected override void OnAccessKey(AccessKeyEventArgs e)
        {
            base.OnAccessKey(e);
            // The access key raises the click at once and disarms any pending Space press, so a
            // later Space release does not fire a second click.
            if (Clickable_)
            {
                onTextboxClick();
                ButtonState_ = false;
            }
        }
    }
}
