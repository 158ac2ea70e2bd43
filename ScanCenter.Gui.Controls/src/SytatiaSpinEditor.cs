/*
 * Numeric editor made of a text box with + and − repeat buttons stacked beside it. Every change
 * path goes through SetValue: the buttons, the Up/Down keys, Enter, and leaving the text box.
 * SetValue rounds to two decimals, clamps to the range and redisplays the value, then raises
 * ValueChanged only for user changes that altered it. The range setters and RawCurrentValue change
 * the value without raising the event.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Calterel.Gui.Controls.Automation;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Decimal up/down editor (two decimals, step 0.1) between MinValue and MaxValue; raises ValueChanged
    /// on user changes only (RawCurrentValue sets the value silently).
    /// </summary>
    public class SytatiaSpinEditor : UserControl
    {
        private const decimal step_ = 0.1m;
        private TextBox textBox_;
        private decimal value_;
        private decimal minValue_;
        /// <summary>
        /// The range defaults to 0–100.
        /// </summary>
        private decimal maxValue_ = 100;
        private string sytatiaTooltip_ = "";

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged;

        public SytatiaSpinEditor()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            textBox_ = new TextBox();
            textBox_.MinWidth = 48;
            textBox_.VerticalContentAlignment = VerticalAlignment.Center;
            // Typed text is committed when focus leaves, as well as on Enter.
            textBox_.LostKeyboardFocus += delegate { CommitText(); };
            textBox_.PreviewKeyDown += new KeyEventHandler(onTextKeyDown);
            Grid.SetRowSpan(textBox_, 2);
            grid.Children.Add(textBox_);
            grid.Children.Add(CreateButton("+", 0, step_));
            grid.Children.Add(CreateButton("-", 1, -step_));
            this.Content = grid;
            ShowValue();
        }

        private RepeatButton CreateButton(string text, int row, decimal delta)
        {
            RepeatButton button = new RepeatButton();
            button.Content = text;
            button.FontSize = 8;
            button.Padding = new Thickness(3, 0, 3, 0);
            // Clicking these buttons does not take keyboard focus from the text box.
            button.Focusable = false;
            // A held RepeatButton keeps clicking, moving 0.1 per click.
            button.Click += delegate { SetValue(value_ + delta, true); };
            Grid.SetColumn(button, 1);
            Grid.SetRow(button, row);
            return button;
        }

        private void onTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
            else if (e.Key == Key.Up)
                SetValue(value_ + step_, true);
            else if (e.Key == Key.Down)
                SetValue(value_ - step_, true);
        }

        private void CommitText()
        {
            decimal typed;
            // Parsed with the current culture; text that does not parse is replaced by the last
            // valid value.
            if (decimal.TryParse(textBox_.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out typed))
                SetValue(typed, true);
            else
                ShowValue();
        }

        private void SetValue(decimal newValue, bool notify)
        {
            // Rounding happens before clamping: with max 100, 123.456 becomes 123.46 and then 100.
            newValue = Math.Max(minValue_, Math.Min(maxValue_, decimal.Round(newValue, 2)));
            decimal oldValue = value_;
            value_ = newValue;
            ShowValue();
            // No event when the clamped result equals the old value, e.g. pressing + at the
            // maximum.
            if (notify && oldValue != newValue && ValueChanged != null)
            {
                ValueChanged(this, new RoutedPropertyChangedEventArgs<decimal>(oldValue, newValue));
            }
        }

        private void ShowValue()
        {
            // Always shows two decimals in the current culture, e.g. 1.5 as "1.50".
            textBox_.Text = value_.ToString("0.00", CultureInfo.CurrentCulture);
        }

        public decimal MinValue
        {
            get { return minValue_; }
            set
            {
                minValue_ = value;
                // Moving a bound pulls the value inside it without raising ValueChanged.
                if (value_ < minValue_)
                    SetValue(minValue_, false);
            }
        }

        public decimal MaxValue
        {
            get { return maxValue_; }
            set
            {
                maxValue_ = value;
                if (value_ > maxValue_)
                    SetValue(maxValue_, false);
            }
        }

        public decimal CurrentValue
        {
            get { return value_; }
        }

        public decimal RawCurrentValue
        {
            set
            {
                // Rounds to two decimals and displays the value, without clamping it and without
                // raising ValueChanged.
                value_ = decimal.Round(value, 2);
                ShowValue();
            }
        }

        public string SytatiaTooltip
        {
            get { return sytatiaTooltip_; }
            set { sytatiaTooltip_ = value ?? ""; }
        }

        /// <summary>
        /// Lets XAML refer to the label by its element name.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.Windows.Markup.NameReferenceConverter))]
        public SytatiaStaticLabel LabelElement { get; set; }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SytatiaSpinEditorAutomationPeer(this);
        }
    }
}
