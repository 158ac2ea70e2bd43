/*
 * Draws a ring whose stroke fades to transparent and turns it endlessly while Spin is true. The
 * control starts collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Busy indicator: visible and turning while Spin is set, hidden otherwise.
    /// </summary>
    public class Spinner : UserControl
    {
        private RotateTransform rotation_;

        public Spinner()
        {
            Ellipse ring = new Ellipse();
            ring.Width = 32;
            ring.Height = 32;
            ring.StrokeThickness = 4;
            ring.Stroke = new LinearGradientBrush(Colors.SteelBlue, Colors.Transparent, 0);
            rotation_ = new RotateTransform();
            // Rotating around the center point (0.5, 0.5) keeps the ring turning in place instead
            // of swinging around its corner.
            ring.RenderTransformOrigin = new Point(0.5, 0.5);
            ring.RenderTransform = rotation_;
            this.Content = ring;
            this.Visibility = Visibility.Collapsed;
        }

        public bool Spin
        {
            set
            {
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                DoubleAnimation turn = null;
                if (value)
                {
                    turn = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));
                    turn.RepeatBehavior = RepeatBehavior.Forever;
                }
                // Passing a null animation removes the running one, so setting false stops the
                // turn; setting true again restarts the turn from 0 degrees.
                rotation_.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
        }
    }
}
