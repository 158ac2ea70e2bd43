/*
 * Pairs a preview button (sytatiaImageSelection) with a drawer (iconViewer) that fades and widens
 * in or out through four storyboards read from LayoutRoot's resources. A click on the preview or
 * the control's access key toggles the drawer, a button click inside the drawer closes it, and a
 * selection change in the drawer updates the preview image. The isdrwaerOpen flag is the one
 * record of drawer state that opening and closing check. Drawer size and placement are computed
 * once, on Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Interop;


namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Interaction logic for IconPicker.xaml
    /// </summary>
    public partial class IconPicker : UserControl
    {
        /// <summary>
        /// Read only in UserControl_Loaded, so it must be set before the control loads.
        /// </summary>
        public enum DrawerPosition
        {
            TopRight,
            BottomRight,
            Right
        }
        Storyboard OpacityInAnimation;
        Storyboard widthInAnimation;
        Storyboard OpacityOutAnimation;
        Storyboard widthOutAnimation;
        /// <summary>
        /// Preview icon size; it sizes the preview image and is subtracted from the control size to
        /// give the drawer size.
        /// </summary>
        double prevIconWidth_ = 50;
        double prevIconHeight_ = 50;
        /// <summary>
        /// True between a completed OpenIconViewer and the next completed CloseIconViewer; it stops
        /// repeated calls from restarting the storyboards.
        /// </summary>
        bool isdrwaerOpen = false;
        DrawerPosition drawerPosition_;
        public DrawerPosition DrawerPlacement
        {
            get { return drawerPosition_; }
            set { drawerPosition_ = value; }
        }
        public double PrevIconWidth
        {
            get
            {
                return prevIconWidth_;
            }
            set
            {
                prevIconWidth_ = value;
                // The image size is truncated to an integer, so 50.7 becomes 50; the drawer layout
                // computed at load is not recalculated here.
                sytatiaImageSelection.ImageWidth = (int)prevIconWidth_;
            }
        }
        public double PrevIconHeight
        {
            get
            {
                return prevIconHeight_;
            }
            set
            {
                prevIconHeight_ = value;
                sytatiaImageSelection.ImageHeight = (int)prevIconHeight_;
            }
        }
        public string SelectedIcon
        {
            get { return this.iconViewer.CurrentSelectedImage; }
            set
            {
                sytatiaImageSelection.ButtonImage = value;
                this.iconViewer.CurrentSelectedImage = value;
            }
        }

        public string SelectedIconId
        {
            get { return this.iconViewer.CurrentSelectedImageId; }
            set
            {
                // When the id lookup returns an empty path, the current selection stays unchanged
                // rather than being cleared.
                String imagePath = Calterel.Gui.Common.IconIdPath.getIconPath(value, "");
                if (imagePath.Length > 0)
                {
                    sytatiaImageSelection.ButtonImage = imagePath;
                    this.iconViewer.CurrentSelectedImage = imagePath;
                }
            }

        }


        public IconPicker()
        {
            InitializeComponent();
            this.sytatiaImageSelection.BtnClickHandler += new EventHandler(sytatiaImageSelection_BtnClickHandler);
            this.iconViewer.SelectionChanged += new EventHandler(iconViewer_SelectionChanged);
            this.iconViewer.ButtonClicked += new EventHandler(iconViewer_ButtonClicked);
            OpacityInAnimation = LayoutRoot.Resources["OpacityInAnimation"] as Storyboard;
            widthInAnimation = LayoutRoot.Resources["WidthInAnimation"] as Storyboard;

            OpacityOutAnimation = LayoutRoot.Resources["OpacityOutAnimation"] as Storyboard;
            widthOutAnimation = LayoutRoot.Resources["WidthOutAnimation"] as Storyboard;
            // Applies the default 50 by 50 size, because the property setters do not run for the
            // initial field values.
            sytatiaImageSelection.ImageWidth = (int)prevIconWidth_;
            sytatiaImageSelection.ImageHeight = (int)prevIconHeight_;
        }

        void iconViewer_ButtonClicked(object sender, EventArgs e)
        {
            CloseIconViewer();
        }

        void iconViewer_SelectionChanged(object sender, EventArgs e)
        {
            // Rebuilds the preview image straight from the viewer's path, read as relative or
            // absolute; the SelectedIcon setter goes through ButtonImage instead.
            this.sytatiaImageSelection.imageicon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(this.iconViewer.CurrentSelectedImage, UriKind.RelativeOrAbsolute));

        }

        void sytatiaImageSelection_BtnClickHandler(object sender, EventArgs e)
        {

            if (!isdrwaerOpen)
            {
                OpenIconViewer();
            }
            else
            {
                CloseIconViewer();
            }
        }

        public void CloseDrawer()
        {
            CloseIconViewer();
        }
        void CloseIconViewer()
        {
            if (isdrwaerOpen)
            {
                try
                {
                    // Closing only runs the out storyboards and leaves the viewer's Visibility as
                    // it is. If Begin throws, the flag stays true.
                    OpacityOutAnimation.Begin();
                    widthOutAnimation.Begin();

                    isdrwaerOpen = false;
                }
                catch (Exception)
                {
                }
            }

        }
        void OpenIconViewer()
        {
            if (!isdrwaerOpen)
            {
                try
                {
                    // The viewer is made visible before the storyboards start, and the flag is set
                    // last, so if any step throws the drawer still counts as closed.
                    iconViewer.Visibility = System.Windows.Visibility.Visible;
                    OpacityInAnimation.Begin();
                    widthInAnimation.Begin();
                    iconViewer.SetFocusOnFirst();
                    isdrwaerOpen = true;
                }
                catch (Exception)
                {
                }
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With Height 300, Width 250 and a 50 by 50 preview, the drawer becomes 200 wide and
            // 250 high. For TopRight its margin is (50, 0, 0, 50) and the preview's is (5, 250,
            // 195, 0), which puts the preview at bottom left with the drawer above and to its
            // right. Height and Width must be set explicitly, because unset sizes are NaN.
            iconViewer.Height = this.Height - prevIconHeight_;
            iconViewer.Width = this.Width - prevIconWidth_;
            if (drawerPosition_ == DrawerPosition.TopRight)
            {
                iconViewer.Margin = new Thickness(prevIconWidth_, 0, 0, prevIconHeight_);
                sytatiaImageSelection.Margin = new Thickness(5, iconViewer.Height, iconViewer.Width - 5, 0);
            }

            else if (drawerPosition_ == DrawerPosition.BottomRight)
            {
                // BottomRight offsets the drawer by the preview size from the top-left corner, so
                // the drawer sits below and to the right of the preview.
                iconViewer.Margin = new Thickness(prevIconWidth_, prevIconHeight_, 0, 0);
                sytatiaImageSelection.Margin = new Thickness(5, 5, iconViewer.Width - 5, iconViewer.Height - 5);
            }
            else if (drawerPosition_ == DrawerPosition.Right)
            {
                iconViewer.Margin = new Thickness(prevIconWidth_ + 8, 10, 0, 0);
                sytatiaImageSelection.Margin = new Thickness(5, 5, iconViewer.Width - 5, iconViewer.Height - 5);
            }
        }
        protected override void OnAccessKey(AccessKeyEventArgs e)
        {
            base.OnAccessKey(e);
            if (!isdrwaerOpen)
            {
                OpenIconViewer();
            }
            else
            {
                CloseIconViewer();

            }
        }
    }
}
