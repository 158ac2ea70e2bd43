/*
 * Offers two buttons that rotate a page by quarter turns and keeps the accumulated angle in
 * degrees. Each click updates the angle, marks it as changed and raises RotationChanged with the
 * direction. The angle is read back as XML fragments, and callers read and reset the changed flag
 * through IsIntialControlValueChanged and SetRotationChangeFlag.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Arguments of RotationControl.RotationChanged.
    /// </summary>
    public class RotationArgs : EventArgs
    {
        public RotationArgs(bool isClockWiseRotation)
        {
            IsClockWiseRotation = isClockWiseRotation;
        }

        public bool IsClockWiseRotation { get; private set; }
    }

    /// <summary>
    /// Two buttons turning the page by 90 degrees left or right; CurrentRotationValue in (-360, 360).
    /// </summary>
    public class RotationControl : UserControl
    {
        public delegate void RotationEventHandler(object sender, RotationArgs e);

        public event RotationEventHandler RotationChanged;

        private double rotation_;
        private bool rotationChanged_;

        public RotationControl()
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            // The first button turns counterclockwise (clockwise = false) and the second turns
            // clockwise.
            panel.Children.Add(CreateButton("\u21BA", false));
            panel.Children.Add(CreateButton("\u21BB", true));
            this.Content = panel;
        }

        private Button CreateButton(string text, bool clockwise)
        {
            Button button = new Button();
            button.Content = text;
            button.MinWidth = 32;
            button.Margin = new Thickness(2);
            button.Click += delegate { Rotate(clockwise); };
            return button;
        }

        private void Rotate(bool clockwise)
        {
            // C# % keeps the sign of the dividend, so the angle stays within (-360, 360): three
            // left turns from 0 give -270, a fourth gives zero, and 270 plus one right turn also
            // gives zero.
            rotation_ = (rotation_ + (clockwise ? 90 : -90)) % 360;
            rotationChanged_ = true;
            if (RotationChanged != null)
            {
                RotationChanged(this, new RotationArgs(clockwise));
            }
        }

        public double CurrentRotationValue
        {
            get { return rotation_; }
            // Values are reduced the same way, so 450 becomes 90 and -450 becomes -90; setting the
            // value neither marks it changed nor raises an event.
            set { rotation_ = value % 360; }
        }

        public string CurrentPropertyValue
        {
            get { return string.Format("<rotation>{0}</rotation>", rotation_.ToString(CultureInfo.InvariantCulture)); }
        }

        public string getCurrentRotation()
        {
            return string.Format("<Property name=\"rotation\" select=\"{0}\" />", rotation_.ToString(CultureInfo.InvariantCulture));
        }

        public void SetRotationChangeFlag(bool changed)
        {
            rotationChanged_ = changed;
        }

        public bool IsIntialControlValueChanged()
        {
            return rotationChanged_;
        }
    }
}
