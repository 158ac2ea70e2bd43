using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Calterel.App;
using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui
{
    /// <summary>
    /// Message box of the host window: Win32 MB_* type (buttons and icon) in, Win32 ID* code out,
    /// title and message given as string ids, with an optional picture.
    /// </summary>
    public class MessageBox : Window
    {
        private const int MB_TYPEMASK = 0x0F;
        private const int MB_ICONMASK = 0xF0;

        // Buttons per MB_OK, MB_OKCANCEL, MB_ABORTRETRYIGNORE, MB_YESNOCANCEL, MB_YESNO, MB_RETRYCANCEL
        private static readonly int[][] buttonCodes_ = new int[][] {
            new int[] { 1 }, new int[] { 1, 2 }, new int[] { 3, 4, 5 },
            new int[] { 6, 7, 2 }, new int[] { 6, 7 }, new int[] { 4, 2 } };

        // Texts of the ID* codes 1 (IDOK) .. 7 (IDNO)
        private static readonly string[] buttonTexts_ = new string[] {
            "", "OK", "Cancel", "_Abort", "_Retry", "_Ignore", "_Yes", "_No" };

        private int returnCode_;

        [DllImport("user32.dll")]
        private static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr lpIconName);

        /// <param name="clientLeftTop">Screen position of the host window's client area.</param>
        /// <param name="controller">Controller giving the texts of the string ids.</param>
        /// <param name="title">String id of the title.</param>
        /// <param name="message">String id of the message.</param>
        /// <param name="type">Win32 MB_* flags: buttons and icon.</param>
        /// <param name="imagePath">Optional picture (localized image path) shown with the message.</param>
        public MessageBox(Point clientLeftTop, IController controller, string title, string message, int type, string imagePath)
        {
            Title = LocalText(controller, title);
            WindowStyle = WindowStyle.SingleBorderWindow;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.Manual;
            // Centred only once loaded, when the size taken from the content is known.
            Loaded += delegate { Win32Helper.CenterOnClient(this, clientLeftTop); };

            int buttonType = type & MB_TYPEMASK;
            // Button types 6 to 15 have no row in the table and show OK only.
            int[] codes = buttonCodes_[buttonType < buttonCodes_.Length ? buttonType : 0];
            // Closing the box answers like its last button (IDOK, IDCANCEL, IDNO...)
            returnCode_ = codes[codes.Length - 1];

            // The order of adding decides the layout. The buttons dock to the bottom first and the
            // picture docks above them. The icon docks at the left, and the message, added last,
            // fills what is left.
            DockPanel body = new DockPanel();
            body.Margin = new Thickness(12);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 12, 0, 0);
            DockPanel.SetDock(buttons, Dock.Bottom);
            foreach (int code in codes)
            {
                Button button = new Button();
                // Codes 1 to 7 index the texts directly. The underscore marks the access key, e.g.
                // Alt+A for Abort.
                button.Content = buttonTexts_[code];
                button.MinWidth = 75;
                button.Margin = new Thickness(6, 0, 0, 0);
                // Enter presses the first button, e.g. Yes in MB_YESNOCANCEL.
                button.IsDefault = (code == codes[0]);
                // Escape presses the Cancel button. A box without one has no Escape answer, and
                // only closing it gives the last button's code.
                button.IsCancel = (code == 2);
                int result = code;
                button.Click += delegate { returnCode_ = result; Close(); };
                buttons.Children.Add(button);
            }
            body.Children.Add(buttons);

            // No picture is shown for a null or empty path, or when no image comes back for it.
            if (imagePath != null && imagePath.Length > 0)
            {
                ImageSource picture = SytatiaPropertyManager.Instance.GetLocalizedImage(imagePath);
                if (picture != null)
                {
                    Image image = new Image();
                    image.Source = picture;
                    image.Stretch = Stretch.None;
                    image.Margin = new Thickness(0, 12, 0, 0);
                    DockPanel.SetDock(image, Dock.Bottom);
                    body.Children.Add(image);
                }
            }

            // The icon is the upper nibble: 0x10 gives 1 and 0x40 gives 4. Any other value, 0
            // included, shows no icon.
            int icon = (type & MB_ICONMASK) >> 4;
            if (icon >= 1 && icon <= 4)
            {
                // IDI_HAND, IDI_QUESTION, IDI_EXCLAMATION, IDI_ASTERISK
                Image iconImage = new Image();
                // Icons 1 to 4 map to the system icon ids 32513 to 32516. For example,
                // MB_ICONQUESTION 0x20 gives icon 2 and IDI_QUESTION 32514. A null instance handle
                // asks for a system icon.
                iconImage.Source = Imaging.CreateBitmapSourceFromHIcon(LoadIcon(IntPtr.Zero, new IntPtr(32512 + icon)),
                    Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                iconImage.Width = 32;
                iconImage.Height = 32;
                iconImage.VerticalAlignment = VerticalAlignment.Top;
                iconImage.Margin = new Thickness(0, 0, 12, 0);
                DockPanel.SetDock(iconImage, Dock.Left);
                body.Children.Add(iconImage);
            }

            TextBlock text = new TextBlock();
            text.Text = LocalText(controller, message);
            text.TextWrapping = TextWrapping.Wrap;
            // Long messages wrap at 360 units, which bounds the box's width.
            text.MaxWidth = 360;
            text.VerticalAlignment = VerticalAlignment.Center;
            body.Children.Add(text);
            Content = body;
        }

        /// <summary>
        /// Win32 ID* code of the button chosen (IDOK 1, IDCANCEL 2, IDABORT 3, IDRETRY 4, IDIGNORE 5, IDYES 6, IDNO 7).
        /// </summary>
        public int ReturnCode
        {
            get { return returnCode_; }
        }

        private static string LocalText(IController controller, string id)
        {
            // A null id gives an empty text. An id whose text is missing or empty shows the id
            // itself.
            if (id == null)
            {
                return "";
            }
            string text = controller.Invoke("getGuiString", id) as string;
            return (text != null && text.Length > 0) ? text : id;
        }
    }
}
