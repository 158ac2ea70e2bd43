/*
 * Slider that debounces value changes: each change restarts a 500 ms timer. Only when the timer
 * fires with a value different from the last settled one does TimedValueChange fire, and, if the
 * slider is bound to a scan property, the selection is sent to the property manager. Its range
 * comes either from min/max attributes or from a list of item ids, in which case the value is an
 * index into that list. Values set while populating, or while TimedChange is off, settle at once
 * without any event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Slider (0-100, whole steps) raising TimedValueChange once the value has settled; as a scan property
    /// control (ScreenPropertyId) it reads &lt;Property name="id" select="50" min="0" max="100" /&gt; or a list
    /// &lt;Property name="id" select="B"&gt;&lt;item id="A"/&gt;&lt;item id="B"/&gt;...&lt;/Property&gt; (one step per item)
    /// and writes &lt;Property name="id" select="50|B" /&gt;.
    /// </summary>
    public class SytatiaSlider : Slider, IScanPropertyControl
    {
        private DispatcherTimer timer_;
        /// <summary>
        /// Last value reported or set silently; used as oldValue in the event and to skip ticks
        /// where nothing changed.
        /// </summary>
        private double settledValue_;
        private string screenId_ = "";
        private string screenPropertyId_ = "";
        private string propertyId_ = "";
        /// <summary>
        /// True while code sets the range or value, so those changes settle directly instead of
        /// starting the timer.
        /// </summary>
        private bool populating_;
        private bool isDirty_;
        /// <summary>
        /// Empty means numeric mode; otherwise the value is the index of the selected id.
        /// </summary>
        private List<string> itemIds_ = new List<string>();

        public event RoutedPropertyChangedEventHandler<double> TimedValueChange;

        public SytatiaSlider()
        {
            this.Minimum = 0;
            this.Maximum = 100;
            this.Value = 50;
            this.TickFrequency = 1;
            this.IsSnapToTickEnabled = true;
            settledValue_ = this.Value;
            TimedChange = true;
            timer_ = new DispatcherTimer();
            timer_.Interval = TimeSpan.FromMilliseconds(500);
            timer_.Tick += new EventHandler(onTimerTick);
        }

        public bool TimedChange { get; set; }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            // Setting Value in the constructor calls this before the timer exists.
            if (timer_ == null)
                return;
            // Each change restarts the wait: dragging 50→51→52 within 500 ms gives one event, from
            // 50 to 52.
            timer_.Stop();
            if (populating_ || !TimedChange)
            {
                settledValue_ = newValue;
                return;
            }
            timer_.Start();
        }

        private void onTimerTick(object sender, EventArgs e)
        {
            timer_.Stop();
            double oldValue = settledValue_;
            settledValue_ = this.Value;
            // A round trip such as 50→60→50 before the tick reports nothing.
            if (oldValue == settledValue_)
                return;
            if (TimedValueChange != null)
            {
                TimedValueChange(this, new RoutedPropertyChangedEventArgs<double>(oldValue, settledValue_));
            }
            if (propertyId_.Length > 0)
            {
                // TimedValueChange has already fired at this point; the flag only suppresses one
                // manager notification and the dirty mark, then clears itself.
                if (IsInternalEvent)
                {
                    IsInternalEvent = false;
                    return;
                }
                isDirty_ = true;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The "default" key matches the one UpdateSynchData reads.
                dic.Add("default", SelectValue);
                SytatiaPropertyManager.Instance.OnPropertyControlValueChanged(this, dic);
            }
        }

        private string SelectValue
        {
            get
            {
                // With ids A, B, C and value 1 this yields "B".
                if (itemIds_.Count > 0)
                    return itemIds_[(int)this.Value];
                return this.Value.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                populating_ = true;
                // An unknown id gives IndexOf -1, which Max turns into 0, the first item; numeric
                // text is parsed with the invariant culture.
                this.Value = itemIds_.Count > 0 ? Math.Max(0, itemIds_.IndexOf(value)) : double.Parse(value, CultureInfo.InvariantCulture);
                populating_ = false;
            }
        }

        #region IScanPropertyControl Members

        public string UniqueId
        {
            get { return this.Name; }
        }

        public string ScreenPropertyId
        {
            get { return screenPropertyId_; }
            set
            {
                screenPropertyId_ = value;
                // Register fills screenId_ and propertyId_ through the ref parameters; a non-empty
                // propertyId_ is what lets onTimerTick notify the manager.
                ScreenProperty.Register(this, value, ref screenId_, ref propertyId_);
            }
        }

        public string ScreenId
        {
            get { return screenId_; }
        }

        public string ProperyId
        {
            get { return propertyId_; }
        }

        public string CurrentPropertyValue
        {
            get
            {
                // A disabled slider contributes an empty string instead of a Property element.
                if (!this.IsEnabled)
                    return "";
                // For example, property "id" at value 50 gives <Property name="id" select="50" />.
                return string.Format("<Property name=\"{0}\" select=\"{1}\" />", ProperyId, SelectValue);
            }
            set
            {
                // Only select is read here; the range attributes are handled in
                // PopulateControlData.
                XAttribute attrib = XDocument.Parse(value).Root.Attribute("select");
                if (attrib != null)
                    SelectValue = attrib.Value;
            }
        }

        public string ControlLabel { get; set; }

        public bool IsValidPropertyData { get; set; }

        public bool IsInternalEvent { get; set; }

        public bool LateValidate { get; set; }

        public bool InErrorState
        {
            get { return false; }
        }

        public bool PopulateControlData(string xmlData)
        {
            XElement root = XDocument.Parse(xmlData).Root;
            // Child elements without an id attribute are skipped.
            itemIds_ = root.Elements().Select(item => (string)item.Attribute("id")).Where(id => id != null).ToList();
            XAttribute min = root.Attribute("min");
            XAttribute max = root.Attribute("max");
            populating_ = true;
            // In list mode the range is 0 to count−1, e.g. three items give 0..2; numeric mode
            // defaults to 0..100 when attributes are absent.
            this.Minimum = itemIds_.Count > 0 ? 0 : (min != null ? double.Parse(min.Value, CultureInfo.InvariantCulture) : 0);
            this.Maximum = itemIds_.Count > 0 ? itemIds_.Count - 1 : (max != null ? double.Parse(max.Value, CultureInfo.InvariantCulture) : 100);
            populating_ = false;
            // Runs after the range is set, so the selection is applied within the new bounds.
            CurrentPropertyValue = xmlData;
            IsInternalEvent = false;
            IsValidPropertyData = true;
            return true;
        }

        public void UpdateSynchData(Dictionary<string, string> values)
        {
            string value;
            // A missing key leaves the value unchanged, but the internal-event flag is still
            // cleared.
            if (values != null && values.TryGetValue("default", out value))
                SelectValue = value;
            IsInternalEvent = false;
        }

        public bool IsDirty()
        {
            return isDirty_;
        }

        public void ResetDirtyFlag()
        {
            isDirty_ = false;
        }

        public void EnableControl(bool enable)
        {
            this.IsEnabled = enable;
        }

        public void ShowControl(bool show)
        {
            this.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetContent(string content)
        {
            // SetContent treats its text as a string id and localizes it; SetControlMessage below
            // shows its text as given.
            this.ToolTip = SytatiaPropertyManager.Instance.GetLocalString(content);
        }

        public void SetControlMessage(string content)
        {
            this.ToolTip = content;
        }

        public string BackgroundImage { get; set; }

        [DefaultValue(false)]
        public bool IsAutoDisabledControl { get; set; }

        #endregion
    }
}
