/*
 * Lets the user choose a crop rectangle over a page preview. Its left, top, right and bottom edges
 * are stored in inches and drawn on a canvas through two pixels-per-inch scales. InitCropHandles
 * must run first to set the preview size, page size and units; until then both scales are zero,
 * the box and handles stay hidden and drags are ignored. Drags, spinner margins, property strings
 * and maximum-size updates all pass through Clamp before ShowBox redraws, and the change flag plus
 * NotifyFinalCropRect mark when the user has finished an edit.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

using Calterel.Gui.Common;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Arguments of the SytatiaCrop events: a rectangle in document units.
    /// </summary>
    public class CropRectArgs : EventArgs
    {
        public CropRectArgs(decimal left, decimal top, decimal right, decimal bottom)
        {
            Rect = new RectEventArgs<decimal>(left, top, right, bottom);
        }

        public RectEventArgs<decimal> Rect { get; private set; }
    }

    /// <summary>
    /// Crop rectangle over the page preview, moved by its four corner handles or by the spinners.
    /// The rectangle is kept in inches as left, top, right, bottom coordinates of the page
    /// (CurrentPropertyValue "l,t,r,b"; "0,0,0,0" = the whole page).
    /// CropRectChanged: the rectangle in display units (cm when metric);
    /// CropSpinnerInitializerValueChanged: the largest margins, CropSpinnerMaxRectChanged: the smallest margins (inches).
    /// </summary>
    public class SytatiaCrop : UserControl
    {
        public delegate void CropEventHandler(object sender, CropRectArgs e);

        public event CropEventHandler CropRectChanged;
        public event CropEventHandler CropSpinnerInitializerValueChanged;
        public event CropEventHandler CropSpinnerMaxRectChanged;
        public event EventHandler NotifyFinalCropRect;

        private const string resetCropRect_ = "<croprect>0,0,0,0</croprect>";
        /// <summary>
        /// Smallest crop width and height in inches, reduced to the page size when the page is
        /// smaller.
        /// </summary>
        private const double minSize_ = 0.1;

        private Canvas canvas_;
        private Image preview_;
        private Rectangle box_;
        private Thumb[] handles_ = new Thumb[4];

        private double imageWidth_;
        private double imageHeight_;
        /// <summary>
        /// Reset to 0 by InitCropHandles, so a new page drops any earlier maximum.
        /// </summary>
        private double maxWidth_;
        private double maxHeight_;
        private bool isMetric_;
        /// <summary>
        /// Edges are absolute page coordinates in inches, not margins, so a full 8.5 by 11 inch
        /// page is 0, 0, 8.5, 11.
        /// </summary>
        private double left_, top_, right_, bottom_;
        /// <summary>
        /// Set when a drag ends or the spinners move the box; callers read and reset it through
        /// IsIntialControlValueChanged and SetCropChangeFlag.
        /// </summary>
        private bool cropChanged_;
        private string prevCropDimension_ = resetCropRect_;
        private string cropUnit_ = "";

        public SytatiaCrop()
        {
            canvas_ = new Canvas();
            canvas_.ClipToBounds = true;
            preview_ = new Image();
            preview_.Stretch = Stretch.Fill;
            canvas_.Children.Add(preview_);
            box_ = new Rectangle();
            box_.Stroke = Brushes.Red;
            box_.StrokeThickness = 1;
            canvas_.Children.Add(box_);
            for (int i = 0; i < 4; i++)
            {
                Thumb handle = new Thumb();
                handle.Width = 8;
                handle.Height = 8;
                handle.Cursor = (i == 0 || i == 3) ? System.Windows.Input.Cursors.SizeNWSE : System.Windows.Input.Cursors.SizeNESW;
                int corner = i;
                handle.DragDelta += delegate(object sender, DragDeltaEventArgs e) { onHandleDrag(corner, e); };
                handle.DragCompleted += delegate { onHandleDragCompleted(); };
                handles_[i] = handle;
                canvas_.Children.Add(handle);
            }
            this.Content = canvas_;
            // Scale is still zero here, so this call only hides the box and handles until
            // InitCropHandles runs.
            ShowBox();
        }

        private double Scale
        {
            // Horizontal pixels per inch; e.g. a 340 pixel preview of an 8.5 inch page gives 40.
            // The value is zero before a page size is known.
            get { return imageWidth_ > 0 ? this.Width / imageWidth_ : 0; }
        }

        /// vertical pixels per inch (the preview is stretched to the page on each axis)
        private double ScaleY
        {
            get { return imageHeight_ > 0 ? this.Height / imageHeight_ : 0; }
        }

        private decimal ToDisplay(double inches)
        {
            // Metric values are converted at 2.54 cm per inch and rounded to two decimals, e.g.
            // 8.5 inches becomes 21.59.
            return decimal.Round(Convert.ToDecimal(isMetric_ ? inches * 2.54 : inches), 2);
        }

        private double FromDisplay(double value)
        {
            return isMetric_ ? value / 2.54 : value;
        }

        /// corners: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right
        private void onHandleDrag(int corner, DragDeltaEventArgs e)
        {
            if (Scale <= 0 || ScaleY <= 0)
                return;
            // Pixel deltas become inches using each axis's own scale, e.g. 20 pixels at 40 pixels
            // per inch moves an edge by 0.5 inch.
            double dx = e.HorizontalChange / Scale;
            double dy = e.VerticalChange / ScaleY;
            // Each corner moves one horizontal and one vertical edge: left for corners 0 and 2,
            // top for corners 0 and 1.
            if (corner == 0 || corner == 2)
                left_ += dx;
            else
                right_ += dx;
            if (corner == 0 || corner == 1)
                top_ += dy;
            else
                bottom_ += dy;
            // Clamp is told which edges moved, so when a limit is hit those edges stop instead of
            // pushing the opposite ones.
            Clamp(corner == 0 || corner == 2, corner == 0 || corner == 1);
            ShowBox();
            // Drags report continuously through CropRectChanged, while the change flag waits for
            // DragCompleted.
            RaiseCropRectChanged();
        }

        private void onHandleDragCompleted()
        {
            cropChanged_ = true;
            if (NotifyFinalCropRect != null)
            {
                NotifyFinalCropRect(this, EventArgs.Empty);
            }
        }

        /// keeps the rectangle inside the page, at least minSize_ and at most the max crop size;
        /// the edges being moved give way.
        private void Clamp(bool movingLeft, bool movingTop)
        {
            // First each edge is pulled onto the page, e.g. a left of -0.3 becomes 0 and a right
            // of 9 on an 8.5 inch page becomes 8.5.
            left_ = Math.Max(0, Math.Min(left_, imageWidth_));
            right_ = Math.Max(0, Math.Min(right_, imageWidth_));
            top_ = Math.Max(0, Math.Min(top_, imageHeight_));
            bottom_ = Math.Max(0, Math.Min(bottom_, imageHeight_));
            double minWidth = Math.Min(minSize_, imageWidth_);
            double minHeight = Math.Min(minSize_, imageHeight_);
            // A maximum smaller than the minimum is raised to it, so the two limits cannot
            // conflict.
            double maxWidth = maxWidth_ > 0 ? Math.Max(maxWidth_, minWidth) : imageWidth_;
            double maxHeight = maxHeight_ > 0 ? Math.Max(maxHeight_, minHeight) : imageHeight_;
            // The moving edge gives way. With right 5, minWidth 0.1 and maxWidth 3, a left of 4.95
            // becomes 4.9 and a left of 1 becomes 2. Otherwise right is held between left +
            // minWidth and left + maxWidth.
            if (movingLeft)
                left_ = Math.Max(right_ - maxWidth, Math.Min(left_, right_ - minWidth));
            else
                right_ = Math.Min(left_ + maxWidth, Math.Max(right_, left_ + minWidth));
            // The same rule applies vertically, with top giving way when it is the moving edge.
            if (movingTop)
                top_ = Math.Max(bottom_ - maxHeight, Math.Min(top_, bottom_ - minHeight));
            else
                bottom_ = Math.Min(top_ + maxHeight, Math.Max(bottom_, top_ + minHeight));
        }

        private void ShowBox()
        {
            bool show = Scale > 0;
            box_.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            foreach (Thumb handle in handles_)
                handle.Visibility = box_.Visibility;
            if (!show)
                return;
            double x1 = left_ * Scale, y1 = top_ * ScaleY, x2 = right_ * Scale, y2 = bottom_ * ScaleY;
            Canvas.SetLeft(box_, x1);
            Canvas.SetTop(box_, y1);
            box_.Width = Math.Max(0, x2 - x1);
            box_.Height = Math.Max(0, y2 - y1);
            double[] xs = { x1, x2, x1, x2 };
            double[] ys = { y1, y1, y2, y2 };
            // Each handle is centered on its corner by offsetting it by half its size.
            for (int i = 0; i < 4; i++)
            {
                Canvas.SetLeft(handles_[i], xs[i] - handles_[i].Width / 2);
                Canvas.SetTop(handles_[i], ys[i] - handles_[i].Height / 2);
            }
        }

        private void RaiseCropRectChanged()
        {
            if (CropRectChanged != null)
            {
                CropRectChanged(this, new CropRectArgs(ToDisplay(left_), ToDisplay(top_), ToDisplay(right_), ToDisplay(bottom_)));
            }
        }

        private static double[] ParseRect(string text)
        {
            string[] parts = text.Split(',');
            // Anything other than four comma-separated parts yields null; a part that is not an
            // invariant-culture number throws, and both callers catch that.
            if (parts.Length != 4)
                return null;
            double[] values = new double[4];
            for (int i = 0; i < 4; i++)
                values[i] = double.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            return values;
        }

        private static double[] ParseCropRect(string xml)
        {
            try
            {
                // Reads the root element's text, so "<croprect>1,2,3,4</croprect>" yields 1, 2, 3,
                // 4; malformed XML or text gives null.
                return ParseRect(XElement.Parse(xml).Value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>"l,t,r,b" in inches to set; &lt;croprect&gt;l,t,r,b&lt;/croprect&gt; to get.</summary>
        public string CurrentPropertyValue
        {
            get
            {
                // Uses fixed two decimals in invariant culture whatever the UI culture, e.g.
                // <croprect>0.50,1.00,8.00,10.50</croprect>.
                return string.Format(CultureInfo.InvariantCulture, "<croprect>{0:0.00},{1:0.00},{2:0.00},{3:0.00}</croprect>", left_, top_, right_, bottom_);
            }
            set
            {
                double[] rect = null;
                try
                {
                    rect = ParseRect(value);
                }
                catch (Exception)
                {
                }
                // Unparsable text also selects the whole page; before InitCropHandles that page
                // has zero size.
                if (rect == null || (rect[0] == 0 && rect[1] == 0 && rect[2] == 0 && rect[3] == 0))
                {
                    rect = new double[] { 0, 0, imageWidth_, imageHeight_ };
                }
                left_ = rect[0];
                top_ = rect[1];
                right_ = rect[2];
                bottom_ = rect[3];
                // With both flags false, right and bottom give way, so left and top from the
                // string are kept within the page.
                Clamp(false, false);
                ShowBox();
                // Setting a value raises CropRectChanged but neither sets the change flag nor
                // raises NotifyFinalCropRect.
                RaiseCropRectChanged();
            }
        }

        public string PrevCropDimension
        {
            get { return prevCropDimension_; }
            set { prevCropDimension_ = value ?? resetCropRect_; }
        }

        /// <summary>Forgets the previous crop; with resetCropBox the rectangle goes back to the whole page too.</summary>
        public void ResetPrevCropDimension(bool resetCropBox)
        {
            prevCropDimension_ = resetCropRect_;
            if (resetCropBox)
            {
                CurrentPropertyValue = "0,0,0,0";
            }
        }

        public bool CheckCroprectEqual(string first, string second)
        {
            double[] a = ParseCropRect(first);
            double[] b = ParseCropRect(second);
            if (a == null || b == null)
                return false;
            for (int i = 0; i < 4; i++)
            {
                // Values within half a hundredth count as equal, matching the two-decimal text of
                // CurrentPropertyValue; e.g. 1.004 equals 1.00, but 1.01 does not. Unparsable
                // input on either side counts as different.
                if (Math.Abs(a[i] - b[i]) >= 0.005)
                    return false;
            }
            return true;
        }

        public string ImagePreview
        {
            set { preview_.Source = ThumbnailViewer.LoadFile(value); }
        }

        public string ImageName { get; set; }

        public string CropUnit
        {
            get { return cropUnit_; }
            set { cropUnit_ = value; }
        }

        /// <summary>Preview of previewWidth x previewHeight pixels for a page of imageWidth x imageHeight inches.</summary>
        public void InitCropHandles(double previewWidth, double previewHeight, double imageWidth, double imageHeight, bool isMetric)
        {
            this.Width = previewWidth;
            this.Height = previewHeight;
            preview_.Width = previewWidth;
            preview_.Height = previewHeight;
            imageWidth_ = imageWidth;
            imageHeight_ = imageHeight;
            isMetric_ = isMetric;
            maxWidth_ = 0;
            maxHeight_ = 0;
            left_ = 0;
            top_ = 0;
            right_ = imageWidth;
            bottom_ = imageHeight;
            ShowBox();
            // These limits are passed in inches even when isMetric is true, e.g. 8.5 and 11 for an
            // 8.5 by 11 inch page.
            decimal w = Convert.ToDecimal(imageWidth);
            decimal h = Convert.ToDecimal(imageHeight);
            if (CropSpinnerInitializerValueChanged != null)
            {
                CropSpinnerInitializerValueChanged(this, new CropRectArgs(w, h, w, h));
            }
            if (CropSpinnerMaxRectChanged != null)
            {
                CropSpinnerMaxRectChanged(this, new CropRectArgs(0, 0, 0, 0));
            }
        }

        public void LoadDummyPreview()
        {
            preview_.Source = null;
            ShowBox();
        }

        /// <summary>Largest crop size in inches (0 = the page).</summary>
        public void UpdateMaxCrop(double maxWidth, double maxHeight)
        {
            maxWidth_ = maxWidth;
            maxHeight_ = maxHeight;
            // Clamping with both flags false shrinks the box from the right and bottom when it
            // exceeds the new maximum.
            Clamp(false, false);
            ShowBox();
            if (CropSpinnerMaxRectChanged != null)
            {
                // The smallest allowed right and bottom margins follow from the maximum size; e.g.
                // an 8.5 inch page with maxWidth 6 gives 2.5, and without a maximum they are 0.
                decimal minRight = maxWidth > 0 ? Convert.ToDecimal(Math.Max(0, imageWidth_ - maxWidth)) : 0;
                decimal minBottom = maxHeight > 0 ? Convert.ToDecimal(Math.Max(0, imageHeight_ - maxHeight)) : 0;
                CropSpinnerMaxRectChanged(this, new CropRectArgs(0, 0, decimal.Round(minRight, 2), decimal.Round(minBottom, 2)));
            }
        }

        /// <summary>Margins from the spinners (display units): left, top, right, bottom.</summary>
        public void UpdateCropBoxForSpinners(double left, double top, double right, double bottom)
        {
            left_ = FromDisplay(left);
            top_ = FromDisplay(top);
            // Spinner values are margins, so right and bottom are measured back from the page
            // edges: a 2 cm right margin on an 8.5 inch page gives 8.5 - 0.787 ≈ 7.71 inches.
            right_ = imageWidth_ - FromDisplay(right);
            bottom_ = imageHeight_ - FromDisplay(bottom);
            Clamp(false, false);
            ShowBox();
            // A spinner edit counts as finished at once, whereas a drag marks the change only when
            // the drag completes.
            cropChanged_ = true;
            if (NotifyFinalCropRect != null)
            {
                NotifyFinalCropRect(this, EventArgs.Empty);
            }
        }

        public void SetCropChangeFlag(bool changed)
        {
            cropChanged_ = changed;
        }

        public bool IsIntialControlValueChanged()
        {
            return cropChanged_;
        }
    }
}
