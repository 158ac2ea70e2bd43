using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Calterel.Gui.Common;
using System.Xml.Linq;
using System.Globalization;
namespace Calterel.Gui
{
    /// <summary>
    /// A page used to prompt user to scan another page.
    /// </summary>
    public partial class ScanAnotherPage : UserControl, IPopupDialog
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

        //The data to send to event handler when page closed.
        private string dialogData_ = "";

        //Variable to handle the scaling of the Dialog window.
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(ScanAnotherPage), new PropertyMetadata(new PropertyChangedCallback(OnScaleChange)));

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
                // txtTitle may not exist yet when Title is set before InitializeComponent;
                // titleString_ keeps the value either way.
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
                return this.scaleTransform_.ScaleX;
            }

            set
            {
                // The same ScaleTransform is also the RenderTransform set in the constructor, so
                // both follow the same scale.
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
        /// Initialize the ScanAnotherPage.
        /// </summary>
        /// <param name="mainContainer">The IPopupContainer interface of the Main window.</param>
        /// <param name="controller">The IController interface for sendfing command to Core.</param>
        /// <param name="eventId">The id of the event to trigger while user interaction happened on this page.</param>
        /// <param name="extraData">The preview image information of the scanned file.</param>
        public ScanAnotherPage(IPopupContainer mainContainer, IController controller,
            string eventId, string extraData)
        {
            InitializeComponent();

            this.activityContainer_ = mainContainer as IActivityContainer;
            this.mainContainer_ = mainContainer;
            this.eventId_ = eventId;
            this.controller_ = controller;

            // Scale starts at 0 so the page stays hidden until Scale is animated; centering on
            // LayoutRoot makes it grow from its middle.
            this.scaleTransform_.ScaleX = 0;
            this.scaleTransform_.ScaleY = 0;
            this.scaleTransform_.CenterX = LayoutRoot.Width / 2;
            this.scaleTransform_.CenterY = LayoutRoot.Height / 2;

            this.RenderTransform = this.scaleTransform_;

            //Update preview image.
            UpdatePreviewImage(extraData);

            //Set the default clicked button.
            this.dialogData_ = "ScanComplete";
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
            // Animated changes of ScaleProperty are routed into the Scale setter; senders of any
            // other type are ignored.
            ScanAnotherPage me = sender as ScanAnotherPage;

            if (me != null)
                me.Scale = Convert.ToDouble(e.NewValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Update the display of the preview image.
        /// </summary>
        /// <param name="extraData">The path of the preview image file.</param>
        private void UpdatePreviewImage(string extraData)
        {
            XDocument xmlDoc;
            XElement imagePath;

            string url = String.Empty;

            // extraData must be well-formed XML; XDocument.Parse throws on null or malformed
            // input, and the exception leaves the constructor. Only the root's first child element
            // is read, so <r><p>C:\scan.png</p></r> yields C:\scan.png.
            xmlDoc = XDocument.Parse(extraData);
            if (xmlDoc != null)
            {
                // If the first child node is text or a comment rather than an element, url stays
                // empty and no preview is shown.
                imagePath = xmlDoc.Root.FirstNode as XElement;
                if (imagePath != null)
                {
                    url = imagePath.Value;
                }
            }

            // An empty path leaves image_preview as defined in the markup.
            if (url.Length < 1)
                return;

            BitmapImage imageBitmap = new BitmapImage();

            imageBitmap.BeginInit();
            // IgnoreImageCache re-reads the file even if this URI was loaded before, so a file
            // rewritten at the same path shows its current content. OnLoad reads the file fully at
            // EndInit and does not keep it open afterwards.
            imageBitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            imageBitmap.CacheOption = BitmapCacheOption.OnLoad;

            // RelativeOrAbsolute accepts both a full path or URI and a relative one.
            imageBitmap.UriSource = new Uri(url, UriKind.RelativeOrAbsolute);
            imageBitmap.EndInit();

            if (imageBitmap != null)
            {
                double imgH = imageBitmap.PixelHeight;
                double imgW = imageBitmap.PixelWidth;

                // The preview is fitted to a height of 60 with the aspect ratio kept. A 2550 x
                // 3300 pixel scan gives a ratio of 0.773 and a width of about 46.4.
                double imageRatio=imgW/imgH;
                double imgWNew = 60 * imageRatio;
                image_preview.Width = imgWNew;

                image_preview.Source = imageBitmap;
            }
        }
        #endregion

        #region Event Triggers 
        /// <summary>
        /// The handler function of rescan button click event.
        /// </summary>
        /// <param name="sender">The sender argument.</param>
        /// <param name="e">Event arguments.</param>
        private void button_scanAgain_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainContainer_ != null)
            {
                // dialogData_ is set before closing so TriggerCallback reports this button;
                // without a container the click changes nothing.
                this.dialogData_ = "ScanAgain";
                mainContainer_.CloseContainer();
            }
        }
       
        /// <summary>
        /// The handler function of "No thanks" button click event.
        /// </summary>
        /// <param name="sender">The sender argument.</param>
        /// <param name="e">Event arguments.</param>
        private void scan_anonther_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainContainer_ != null)
            {
                this.dialogData_ = "ScanComplete";
                mainContainer_.CloseContainer();
            }
        }

        /// <summary>
        /// The handler function of "Scan another page" button click event.
        /// </summary>
        /// <param name="sender">The sender argument.</param>
        /// <param name="e">Event arguments.</param>
        private void scan_another_ok_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainContainer_ != null)
            {
                this.dialogData_ = "ScanAnother";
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
            // Reports "ScanAgain", "ScanAnother" or "ScanComplete". The last is also the value
            // when the page closes without any button, as set in the constructor.
            this.mainContainer_.OnClosePopup(this.eventId_, dialogData_, "");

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
