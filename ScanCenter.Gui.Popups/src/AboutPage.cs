using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using Calterel.Gui.Common;
using System.Globalization;

namespace Calterel.Gui
{
    /// <summary>
    /// A page used to show the product name, version and copyright.
    /// </summary>
    public partial class AboutPage : UserControl, IPopupDialog
    {
        #region Fields

        //The IController interface for sendfing command to Core.
        private IController controller_;

        //The IPopupContainer interface for actions about popup window.
        private IPopupContainer mainContainer_;

        //The IActivityContainer interface for actions about activity window.
        private IActivityContainer activityContainer_;

        //The title string of this page
        private string titleString_ = "";

        //The event id of this page
        private string eventId_ = "";

        //Variable to handle the scaling of the Dialog window.
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(AboutPage), new PropertyMetadata(new PropertyChangedCallback(OnScaleChange)));

        //Transform for scaling intro animation.
        ScaleTransform scaleTransform_ = new ScaleTransform();
        #endregion

        #region Properties 

        /// <summary>
        /// Get or set tile string of page.
        /// </summary>
        public string Title
        {
            get
            {
                return this.titleString_;
            }
            set
            {
                this.titleString_ = value;
                // Title may be set before InitializeComponent has created txtTitle; titleString_
                // keeps the value either way.
                if (txtTitle != null)
                    txtTitle.Content = this.titleString_;
            }
        }

        /// <summary>
        /// Get or set the scale of page.
        /// </summary>
        public double Scale
        {
            get
            {
                // ScaleX and ScaleY are always set together by the setter, so ScaleX alone stands
                // for the scale.
                return this.scaleTransform_.ScaleX;
            }

            set
            {
                // This is the same ScaleTransform used as RenderTransform since the constructor,
                // and as LayoutTransform once a container exists, so one assignment moves both.
                this.scaleTransform_.ScaleX = value;
                this.scaleTransform_.ScaleY = value;

                // Set the layout transfrom to the intro animation(scale transform).
                if (this.mainContainer_ != null)
                    this.LayoutTransform = this.scaleTransform_;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize the AboutPage.
        /// </summary>
        /// <param name="mainContainer">The IPopupContainer interface of the Main window.</param>
        /// <param name="controller">The IController interface for sendfing command to Core.</param>
        /// <param name="eventId">The id of the event to trigger while user interaction happened on this page.</param>
        /// <param name="extraData">The version string to be show.</param>
        public AboutPage(IPopupContainer mainContainer, IController controller,
            string eventId, string extraData)
        {
            InitializeComponent();

            // Null when the container does not also implement IActivityContainer.
            this.activityContainer_ = mainContainer as IActivityContainer;
            this.mainContainer_ = mainContainer;
            this.eventId_ = eventId;
            this.controller_ = controller;

            // Scale starts at 0 so the page is invisible until Scale is animated up. Centering on
            // LayoutRoot makes it grow from its middle; for example, a root 400 wide gives CenterX
            // 200.
            this.scaleTransform_.ScaleX = 0;
            this.scaleTransform_.ScaleY = 0;
            this.scaleTransform_.CenterX = LayoutRoot.Width / 2;
            this.scaleTransform_.CenterY = LayoutRoot.Height / 2;

            this.RenderTransform = this.scaleTransform_;

            // Must run after controller_ and mainContainer_ are assigned, since it uses both.
            UpdateAboutInfo(extraData);
        }
        #endregion 

        #region Implementation Details
        /// <summary>
        /// Handle the Scale change event of the Dialog window.
        /// </summary>
        /// <param name="sender">The dependency object which trigger the property change event.</param>
        /// <param name="e">Property change event arguments.</param>
        private static void OnScaleChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Animations of ScaleProperty arrive here and are forwarded to the Scale setter;
            // senders of any other type are ignored.
            AboutPage me = sender as AboutPage;

            if (me != null)
                me.Scale = Convert.ToDouble(e.NewValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void UpdateAboutInfo(string extraData)
        {
            // A null or non-string reply leaves the text from the markup in place. The name goes
            // straight to txtTitle, so the Title property still returns an empty string.
            string productName = controller_.Invoke("getOemString", "ApplicationName") as string;
            if(productName!=null)
            {
                txtTitle.Content = productName;
                mainContainer_.PopupWindow.Title = productName;
            }

            string copyright = controller_.Invoke("getOemString", "CopyrightText") as string;
            if (copyright != null)
            {
                this.textBlock_copyright.Text = copyright;
            }

            string version = controller_.Invoke("getOemString", "ProductVersion") as string;
            if (version != null)
            {
                this.textBlock_version.Content = version;
            }
            
        }


        #endregion

        #region Event Triggers 
        private void about_ok_Click(object sender, RoutedEventArgs e)
        {
            // Without a container there is nothing to close, so the click does nothing.
            if (this.mainContainer_ != null)
            {
                mainContainer_.CloseContainer();
            }
        }
        #endregion 

        #region IPopupDialog interface
        /// <summary>
        /// Triger when Core side sends back the reply.
        /// </summary>
        /// <param name="cmdId">The id of the reply command.</param>
        /// <param name="data">The data of the reply command.</param>
        public void OnFrameworkCallback(string cmdId, string data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set the parent window.
        /// </summary>
        /// <param name="parent">The parent Window of this page.</param>
        public void SetParent(Window parent)
        {
        }

        /// <summary>
        /// Get the name of dialog.
        /// </summary>
        public string DialogName
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Triger when this page is closed.
        /// </summary>
        /// <returns>It's always true.</returns>
        public bool TriggerCallback()
        {
            // The page has a single outcome, so "CloseAbout" is always reported, with no extra
            // data.
            this.mainContainer_.OnClosePopup(this.eventId_, "CloseAbout", "");

            return true;
        }

        /// <summary>
        /// Triger when this page is loaded.
        /// </summary>
        /// <returns>It's always true.</returns>
        public bool OnPopupLoaded()
        {
            return true;
        }

        public void ShowHelp()
        {
        }
        #endregion
    }
}
