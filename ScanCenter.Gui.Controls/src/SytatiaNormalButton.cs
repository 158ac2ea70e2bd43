using System;
using System.Windows;
using System.Windows.Input;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Text button (SytatiaLabel = string id); its access key is off while DisableAcceleration is set
    /// (screen off-stage). IsButtonPressed is the state of a toggle button (flips on each click once set).
    /// </summary>
    public class SytatiaNormalButton : SytatiaButton
    {
        private bool isToggle_;
        private bool isButtonPressed_;

        public bool DisableAcceleration { get; set; }

        public bool IsButtonPressed
        {
            get { return isButtonPressed_; }
            set
            {
                // Setting this even once turns the button into a toggle for good.
                isToggle_ = true;
                isButtonPressed_ = value;
                // The border is 2 while pressed and 1 otherwise.
                this.BorderThickness = new Thickness(value ? 2 : 1);
            }
        }

        /// keeps a Content given in XAML as the button text (SytatiaButton rewrites Content from Text when loaded)
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (this.Text.Length == 0 && this.Content is string)
            {
                this.Text = (string)this.Content;
            }
        }

        protected override void OnAccessKey(AccessKeyEventArgs e)
        {
            // While DisableAcceleration is set, the access key is ignored.
            if (!DisableAcceleration)
            {
                base.OnAccessKey(e);
            }
        }

        protected override void OnClick()
        {
            if (isToggle_)
            {
                // The state flips before base.OnClick, so Click handlers already see the new
                // state.
                IsButtonPressed = !isButtonPressed_;
            }
            base.OnClick();
        }
    }
}
