using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

using Calterel.Gui.Common;
using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Preset button: icon above its name; a click goes to the control adapter (OnBeforeClick, then OnItemClick)
    /// and marks the button as selected.
    /// </summary>
    public class SytatiaPresetButton : SytatiaImageButton
    {
        private TextBlock textBlock_;
        private IControlAdapter adapter_;
        private bool isSelected_;

        /// <summary>
        /// The image moves from the button's own content into a panel above the name.
        /// </summary>
        public SytatiaPresetButton()
        {
            StackPanel panel = new StackPanel();
            this.Content = panel;
            panel.Children.Add(imageicon);
            textBlock_ = new TextBlock();
            textBlock_.HorizontalAlignment = HorizontalAlignment.Center;
            textBlock_.TextWrapping = TextWrapping.Wrap;
            panel.Children.Add(textBlock_);
        }

        public string ButtonText
        {
            get { return textBlock_.Text; }
            set { textBlock_.Text = value; }
        }

        public bool IsSelected
        {
            get { return isSelected_; }
            set
            {
                isSelected_ = value;
                // An unselected preset has no border.
                this.BorderThickness = new Thickness(value ? 2 : 0);
                textBlock_.FontWeight = value ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        public void SetControlAdapter(IControlAdapter adapter)
        {
            adapter_ = adapter;
        }

        protected override void OnClick()
        {
            // Click and BtnClickHandler fire even when the adapter cancels.
            base.OnClick();
            // If OnBeforeClick returns true, the click is cancelled: no OnItemClick and no
            // selection. Without an adapter nothing is selected.
            if (adapter_ != null && !adapter_.OnBeforeClick(this, EventArgs.Empty))
            {
                adapter_.OnItemClick(this, EventArgs.Empty);
                // the adapter unmarks the preset chosen before; the clicked one is the chosen preset now
                IsSelected = true;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaPresetButtonAutomationPeer(this);
        }
    }
}
