/*
 * Button whose content is a single Image. Its source comes from a localized image id and its size
 * from write-only properties; a click runs the normal Button click handling first and then raises
 * BtnClickHandler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Button showing one image (imageicon); raises BtnClickHandler on click.
    /// </summary>
    public class SytatiaImageButton : Button
    {
        /// <summary>
        /// Internal so a derived button can move it into its own layout, as the preset button does
        /// after replacing Content.
        /// </summary>
        internal Image imageicon;
        private string buttonImage_ = "";

        public event EventHandler BtnClickHandler;

        public SytatiaImageButton()
        {
            imageicon = new Image();
            ButtonId = "";
            this.Content = imageicon;
        }

        public int ImageWidth
        {
            set { imageicon.Width = value; }
        }

        public int ImageHeight
        {
            set { imageicon.Height = value; }
        }

        public string ButtonImage
        {
            get { return buttonImage_; }
            set
            {
                // Null becomes "", so the getter never returns null and the lookup always receives
                // a string.
                buttonImage_ = value ?? "";
                imageicon.Source = SytatiaPropertyManager.Instance.GetLocalizedImage(buttonImage_);
            }
        }

        public string ButtonId { get; set; }

        protected override void OnClick()
        {
            // The base call comes first, so Click subscribers run before BtnClickHandler.
            base.OnClick();
            if (BtnClickHandler != null)
            {
                BtnClickHandler(this, EventArgs.Empty);
            }
        }
    }
}
