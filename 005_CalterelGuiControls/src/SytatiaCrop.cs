using System;
using System.Windows;
using System.Windows.Controls;

using Calterel.Gui.Common;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Arguments of the SytatiaCrop events: a rectangle in document units (inch or cm).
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
    /// Crop rectangle over the page preview.
    /// </summary>
    public class SytatiaCrop : UserControl
    {
        public delegate void CropEventHandler(object sender, CropRectArgs e);

        public event CropEventHandler CropRectChanged;
        public event CropEventHandler CropSpinnerInitializerValueChanged;
        public event CropEventHandler CropSpinnerMaxRectChanged;
        public event EventHandler NotifyFinalCropRect;

        public string CurrentPropertyValue { get; set; }

        public string PrevCropDimension { get; set; }

        public string ImagePreview { set { } }

        public string ImageName { set { } }

        public string CropUnit { set { } }

        public void ResetPrevCropDimension(bool rotated)
        {
        }

        public bool CheckCroprectEqual(string first, string second)
        {
            return first == second;
        }

        public void InitCropHandles(double previewWidth, double previewHeight, double imageWidth, double imageHeight, bool isMetric)
        {
        }

        public void LoadDummyPreview()
        {
        }

        public void UpdateMaxCrop(double maxWidth, double maxHeight)
        {
        }

        public void UpdateCropBoxForSpinners(double left, double top, double right, double bottom)
        {
        }

        public void SetCropChangeFlag(bool changed)
        {
        }

        public bool IsIntialControlValueChanged()
        {
            return false;
        }
    }
}
