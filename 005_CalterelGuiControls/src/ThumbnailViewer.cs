using System;
using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Scrolling column of image buttons (page thumbnails, icon drawer).
    /// </summary>
    public class ThumbnailViewer : UserControl
    {
        public event EventHandler SelectionChanged;
        public event EventHandler ButtonClicked;

        public string CurrentSelectedImage { get; set; }

        public string CurrentSelectedImageId { get; private set; }

        public void SetFocusOnFirst()
        {
        }

        public void UpdateThumbnails(string xml)
        {
        }

        public void ClearAllImages()
        {
        }
    }
}
