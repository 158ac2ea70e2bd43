/*
 * Builds a scrolling column of image buttons from an XML string and keeps one of them marked as
 * selected by a thicker border. UpdateThumbnails clears the column and rebuilds it. The XML's
 * selected flag, the CurrentSelectedImage setter and button clicks all go through Select, which is
 * the only place selected_ changes apart from ClearAllImages. Image paths are resolved one of two
 * ways: paths that look like files are used as they are, and all other paths go through
 * SytatiaPropertyManager's localized path lookup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Scrolling column of image buttons (page thumbnails, icon drawer), filled by UpdateThumbnails from
    /// &lt;Thumbnails&gt;&lt;Thumbnail id="1" image="path" selected="true|false"/&gt;...&lt;/Thumbnails&gt; (element names free;
    /// id = ButtonId, e.g. the page number; a path is a file path/URI or an image path relative to res/images).
    /// A click selects the button and raises SelectionChanged, then ButtonClicked, with the button as sender.
    /// </summary>
    public class ThumbnailViewer : UserControl
    {
        public event EventHandler SelectionChanged;
        public event EventHandler ButtonClicked;

        private StackPanel panel_;
        /// <summary>
        /// The button currently drawn with the thick border; null when the column is empty or
        /// nothing has been selected since the last clear.
        /// </summary>
        private SytatiaImageButton selected_;

        public ThumbnailViewer()
        {
            panel_ = new StackPanel();
            ScrollViewer viewer = new ScrollViewer();
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.Content = panel_;
            this.Content = viewer;
        }

        private static bool IsFilePath(string path)
        {
            // A colon (drive letter or URI scheme) or a leading slash or backslash marks a file
            // path. For example, "C:\scan\p1.png" is kept as given, while "page1.png" is sent to
            // GetLocalizedPath.
            return path.Contains(":") || path.StartsWith("\\") || path.StartsWith("/");
        }

        private static string FullPath(string path)
        {
            return IsFilePath(path) ? path : SytatiaPropertyManager.Instance.GetLocalizedPath(path);
        }

        public string CurrentSelectedImage
        {
            // Returns the resolved path rather than the raw attribute, and "" when nothing is
            // selected.
            get { return selected_ != null ? FullPath(selected_.ButtonImage) : ""; }
            set
            {
                foreach (SytatiaImageButton button in panel_.Children)
                {
                    // Matches either the raw attribute value or its resolved path. The first
                    // matching button wins, and a value with no match leaves the current selection
                    // as it is.
                    if (button.ButtonImage.Equals(value) || FullPath(button.ButtonImage).Equals(value))
                    {
                        Select(button);
                        return;
                    }
                }
            }
        }

        public string CurrentSelectedImageId
        {
            get { return selected_ != null ? selected_.ButtonId : ""; }
        }

        public void SetFocusOnFirst()
        {
            if (panel_.Children.Count > 0)
            {
                // Only moves keyboard focus; the selection and its border are left unchanged.
                panel_.Children[0].Focus();
            }
        }

        public void UpdateThumbnails(string xml)
        {
            // Clearing also resets selected_, so the old selection cannot outlive its button.
            ClearAllImages();
            // Parse throws on malformed XML, and by this point the old buttons are already gone.
            XElement root = XDocument.Parse(xml).Root;
            foreach (XElement item in root.Elements())
            {
                SytatiaImageButton button = new SytatiaImageButton();
                button.ButtonId = (string)item.Attribute("id") ?? "";
                string path = (string)item.Attribute("image") ?? "";
                button.ButtonImage = path;
                // Only file paths get a picture here; for a relative path this method only stores
                // the string, and no image source is set.
                if (IsFilePath(path))
                {
                    // LoadFile returns null on any failure, which leaves the button without a
                    // picture.
                    button.imageicon.Source = LoadFile(path);
                }
                button.ImageWidth = 60;
                button.ImageHeight = 78;
                button.imageicon.Stretch = Stretch.Uniform;
                button.Margin = new Thickness(2);
                button.BtnClickHandler += new EventHandler(onButtonClick);
                panel_.Children.Add(button);
                // If several items say selected="true", each Select moves the border, so the last
                // one wins.
                if (((string)item.Attribute("selected") ?? "").Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    Select(button);
                }
            }
        }

        internal static ImageSource LoadFile(string path)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole file during EndInit, so the file is not held open
                // afterwards. IgnoreImageCache makes a file rewritten at the same path load fresh.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                image.EndInit();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void ClearAllImages()
        {
            panel_.Children.Clear();
            selected_ = null;
        }

        private void Select(SytatiaImageButton button)
        {
            if (selected_ != null)
            {
                // Gives the previous selection back its normal one-pixel border before the new one
                // is marked.
                selected_.BorderThickness = new Thickness(1);
            }
            selected_ = button;
            selected_.BorderThickness = new Thickness(3);
            selected_.BringIntoView();
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            // Selection is updated before either event fires, so handlers reading
            // CurrentSelectedImageId see the clicked button.
            Select(sender as SytatiaImageButton);
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }
            if (ButtonClicked != null)
            {
                ButtonClicked(sender, e);
            }
        }
    }
}
