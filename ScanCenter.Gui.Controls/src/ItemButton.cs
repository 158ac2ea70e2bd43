/*
 * Builds a button that shows a 48 by 48 image above a centered text label. Write-only properties
 * set the image path, the label and a selected look.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Item of the IconListScroller: an image (full path) over a label; Selected draws a thicker border.
    /// </summary>
    public class ItemButton : Button
    {
        private Image image_;
        private TextBlock label_;

        public ItemButton()
        {
            StackPanel panel = new StackPanel();
            image_ = new Image();
            image_.Width = 48;
            image_.Height = 48;
            label_ = new TextBlock();
            label_.HorizontalAlignment = HorizontalAlignment.Center;
            panel.Children.Add(image_);
            panel.Children.Add(label_);
            this.Content = panel;
            this.Margin = new Thickness(2);
        }

        public string ImageSource
        {
            set
            {
                try
                {
                    // Relative and absolute paths are both accepted; if creating the bitmap fails,
                    // the button shows no image instead of throwing.
                    image_.Source = new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
                }
                catch (Exception)
                {
                    image_.Source = null;
                }
            }
        }

        public string LabelContent
        {
            set { label_.Text = value; }
        }

        public bool Selected
        {
            set
            {
                // Selection shows only as border thickness (3 versus 1) and a bold label; the
                // selected state itself is not stored.
                this.BorderThickness = new Thickness(value ? 3 : 1);
                label_.FontWeight = value ? FontWeights.Bold : FontWeights.Normal;
            }
        }
    }
}
