/*
 * Draws a numbered page bullet and raises BulletClicked when it is pressed and released with the
 * mouse or the Space key. When not selected it is a small plain dot; when selected it grows and
 * shows its number. The press handlers arm doFireClickEvent_, and the release handlers fire only
 * while it is still armed, so pressing and then leaving the control cancels the click. Hover and
 * focus both add a drop-shadow effect taken from the PageBulletDropShadow resource. In high
 * contrast mode, hover highlights the container background instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
namespace Calterel.Gui.Controls
{
    public partial class BulletControl : UserControl
    {
        /// <summary>
        /// Backing value for Selected; ChangeLayout reads it to choose between the large numbered
        /// bullet and the small plain one.
        /// </summary>
        private bool isSelected_ = false;
        private int bulletNumber_ = 0;
        /// <summary>
        /// Armed by a left button press or a Space key press, and cleared after each release and on
        /// mouse leave; a release raises BulletClicked only while this is true.
        /// </summary>
        private bool doFireClickEvent_ = false;
        private const string BULLET_IMAGE_PATH = "^[COLOR_MODE]^/filled_circle.png";

        private Thickness selecteImgMargin_ = new Thickness(0);
        /// <summary>
        /// Unselected image margin of 3 left and 3 top, used together with the 8x8 size set in
        /// ChangeLayout.
        /// </summary>
        private Thickness normalImgMargin_ = new Thickness(3, 3, 0, 0);

        public BulletControl()
        {
            InitializeComponent();
           
            // The image is loaded once here and never reloaded by this class.
            ReloadBitmapImage();
        }

        #region public properties
        public int BulletNumber
        {
            get
            {
                return bulletNumber_;
            }
            set
            {
                bulletNumber_ = value;
                // The text updates at once but is only visible while selected, because
                // ChangeLayout collapses txtNum otherwise.
                this.txtNum.Text = bulletNumber_.ToString();
            }
        }

        public bool Selected
        {
            get
            {
                return isSelected_;
            }
            set
            {
                isSelected_ = value;
                // Reapplies the layout on every set, even when the value is unchanged.
                ChangeLayout();
            }
        }
        #endregion

        #region public events

        //This event is to fire to higher level UIElement when the BulletControl is clicked.
        public event EventHandler BulletClicked;

        private void onMouseEnter(object sender, MouseEventArgs e)
        {
            if (SytatiaPropertyManager.Instance.IsHighContrast)
            {
                ControlContainer.Background = SystemColors.HighlightBrush;
            }
            else
            {
                //Show Drop Shadow
                this.imgButton.SetResourceReference(EffectProperty, "PageBulletDropShadow");
            }
        }

        private void onMouseLeave(object sender, MouseEventArgs e)
        {
            // Disarming here means a press inside followed by a release outside raises nothing.
            // Clearing the effect also removes a shadow added by onGetFocus.
            this.doFireClickEvent_ = false;
            this.imgButton.Effect = null;
            ControlContainer.Background = null;
        }

        private void onMouseLButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Taking focus also runs onGetFocus, which adds the shadow.
            this.Focus();
            this.doFireClickEvent_ = true;
        }

        private void onMouseLButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (doFireClickEvent_)
            {
                // Selected is set before handlers are notified, so they already see it as true;
                // this control never clears Selected itself.
                Selected = true;
                //The BulletClicked event will be received by higher level user interface element
                if (BulletClicked != null)
                {
                    BulletClicked(this, new EventArgs());
                }
            }
            // Always disarmed after a release, so a later release without a new press does
            // nothing.
            doFireClickEvent_ = false;
        }

        /// <summary>
        /// Change image size and number displaying
        /// </summary>
        private void ChangeLayout()
        {
            // Example: selected gives a 14x14 image with zero margin and the number shown;
            // unselected gives an 8x8 image offset by 3,3 with the number collapsed.
            if (isSelected_)
            {
                this.imgButton.Margin = selecteImgMargin_;
                this.imgButton.Height = 14;
                this.imgButton.Width = 14;
                this.txtNum.Visibility = Visibility.Visible;
            }
            else
            {
                this.imgButton.Height = 8;
                this.imgButton.Width = 8;
                this.imgButton.Margin = normalImgMargin_;
                this.txtNum.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Load the bullet bitmap image
        /// </summary>
        private void ReloadBitmapImage()
        {
            try
            {
                // If loading throws, the exception is ignored and the image keeps its current
                // source.
                imgButton.Source = SytatiaPropertyManager.Instance.GetLocalizedImage(BULLET_IMAGE_PATH);
            }
            catch (Exception) { }
        }
        #endregion

        private void onGetFocus(object sender, RoutedEventArgs e)
        {
            //Show Drop Shadow
            this.imgButton.SetResourceReference(EffectProperty, "PageBulletDropShadow");
        }

        private void onLostFocus(object sender, RoutedEventArgs e)
        {
            // Removes the shadow even while the mouse is still over the control.
            this.imgButton.Effect = null;
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            // Only Space arms the click, but any key release then fires it, since onKeyUp checks
            // only the flag.
            if (e.Key == Key.Space)
            {
                this.doFireClickEvent_ = true;
                this.Focus();
            }
        }

        private void onKeyUp(object sender, KeyEventArgs e)
        {
            if (doFireClickEvent_)
            {
                Selected = true;
                //The BulletClicked event will be received by higher level user interface element
                if (BulletClicked != null)
                {
                    BulletClicked(this, new EventArgs());
                }
            }
            doFireClickEvent_ = false;
        }
    }
}
