/*
 * Process-wide hub that links property controls, per-screen adapters and host services. The single
 * instance, built by the static constructor, receives a localization adapter, an activity
 * container and a controller through setters. Controls are kept in per-screen lists. Loading from
 * XML, saving back to XML and bulk enabling instead walk a separate map keyed by property name. A
 * control's value change is forwarded to the adapter registered for its screen. Image paths are
 * resolved under the assembly's res/images folder according to high-contrast mode and text
 * direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace Calterel.Gui.Common.Property
{
    public class SytatiaPropertyManager
    {
        private ILocalizeAdapter localizeAdapter_;
        private IActivityContainer activityContainer_;
        private IController guiController_;
        /// <summary>
        /// Keyed by property name and matched against the name attribute in
        /// PopulateProperyControls. This map is separate from the per-screen lists below.
        /// </summary>
        private Dictionary<string, IScanPropertyControl> propertyControlMap_;
        /// <summary>
        /// Holds one list per screen id, created the first time a control is registered for that
        /// screen.
        /// </summary>
        private Dictionary<string, List<IScanPropertyControl>> propertyControlScreenMap_;
        private Dictionary<string, IScanPropertyAdapter> propertyAdapterMap_;
        private Dictionary<string, Label> staticLabelMap_;
        private static SytatiaPropertyManager instance_;
        /// <summary>
        /// Root element name of the last XML loaded by PopulateProperyControls. GetScanPropertyData
        /// reuses it to wrap its output, and it stays empty until a document with a root has been
        /// loaded.
        /// </summary>
        private string scanConfigRootNodeName_ = "";

        private SytatiaPropertyManager()
        {
            propertyControlMap_ = new Dictionary<string, IScanPropertyControl>();
            propertyControlScreenMap_ = new Dictionary<string, List<IScanPropertyControl>>();
            propertyAdapterMap_ = new Dictionary<string, IScanPropertyAdapter>();
            staticLabelMap_ = new Dictionary<string, Label>();
        }

        public static SytatiaPropertyManager Instance
        {
            get { return instance_; }
        }

        /// <summary>
        /// The static constructor runs once before first use, so Instance is never null. The
        /// setters must still be called before the services they supply become available.
        /// </summary>
        static SytatiaPropertyManager()
        {
            instance_ = new SytatiaPropertyManager();
        }

        public void SetLocalizeAdapter(ILocalizeAdapter localizeAdapter)
        {
            localizeAdapter_ = localizeAdapter;
        }

        public void SetActivityContainer(IActivityContainer activityContainer)
        {
            activityContainer_ = activityContainer;
        }

        public void SetGuiController(IController controller)
        {
            guiController_ = controller;
        }

        public string GetLocalString(string guiId)
        {
            if (localizeAdapter_ != null)
            {
                return localizeAdapter_.getLocalString(guiId);
            }
            return "";
        }

        public string GetLocalString(string guiId, bool removeHotkey)
        {
            string localString = GetLocalString(guiId);
            if (localString.Length > 0)
            {
                if (removeHotkey)
                {
                    // Removes every underscore, the WPF access-key marker, so "_Save" becomes
                    // "Save". Literal underscores anywhere else in the text are removed too.
                    localString = localString.Replace("_", "");
                }
            }
            return localString;
        }

        public string invokeFW(string command, string data)
        {
            // Unlike most members, this does not check guiController_, so SetGuiController must be
            // called first. The result is null when the controller returns anything other than a
            // string.
            return guiController_.Invoke("invokeFwApi", command, data) as string;
        }

        public string LangCode
        {
            get
            {
                if (localizeAdapter_ != null)
                {
                    return localizeAdapter_.AppLangCode;
                }
                // English is the fallback when no localization adapter has been set.
                return "en";
            }
        }

        public bool IsRtl
        {
            get { return localizeAdapter_ != null && localizeAdapter_.IsRtl; }
        }

        public bool IsMetric
        {
            get { return localizeAdapter_ != null && localizeAdapter_.IsMetric; }
        }

        public bool IsHighContrast
        {
            get
            {
                // Besides the system high-contrast switch, a black control background with white
                // or green text also counts; for example, ControlColor "#FF000000" with
                // ControlTextColor "#FF00FF00" returns true.
                if (SystemParameters.HighContrast)
                {
                    return true;
                }

                bool result = false;
                if (SystemColors.ControlColor.ToString() == "#FF000000")
                {
                    if (SystemColors.ControlTextColor.ToString() == "#FFFFFFFF" ||
                        SystemColors.ControlTextColor.ToString() == "#FF00FF00")
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public bool IsHighContrastWhite
        {
            get
            {
                if (SystemParameters.HighContrast)
                {
                    // Needs the system switch plus a white background and black text. A
                    // high-contrast theme with any other pairing returns false.
                    if (SystemColors.ControlColor.ToString() == "#FFFFFFFF")
                    {
                        return SystemColors.ControlTextColor.ToString() == "#FF000000";
                    }
                }
                return false;
            }
        }

        public bool IsLargeStringLangCodeActive(string langList)
        {
            string langCode = LangCode;
            // Entries are not trimmed, so "en, de" matches "en" but not "de", because the second
            // entry is " de". The comparison ignores case.
            foreach (string lang in langList.Split(','))
            {
                if (langCode.Equals(lang, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowHelpError(FrameworkElement element, string message)
        {
            if (activityContainer_ != null)
            {
                activityContainer_.ShowToast(element, message);
            }
        }

        public object ControllerInvoke(string name, params object[] args)
        {
            if (guiController_ != null)
            {
                // The args array is passed on as the params array itself, so the controller
                // receives the same elements rather than one nested array. The result is null when
                // no controller has been set.
                return guiController_.Invoke(name, args);
            }
            return null;
        }

        public void RegisterPropertyAdapter(string screenId, IScanPropertyAdapter adapter)
        {
            // Indexer assignment replaces any adapter already registered for the screen.
            propertyAdapterMap_[screenId] = adapter;
        }

        public bool UnregisterPropertyAdapter(string screenId)
        {
            try
            {
                // Dictionary.Remove returns false rather than throwing for an unknown id, so this
                // reports true unless screenId is null.
                propertyAdapterMap_.Remove(screenId);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool RegisterPropertyControl(string screenId, IScanPropertyControl ctrl)
        {
            List<IScanPropertyControl> controls = null;
            try
            {
                // A missing screen throws KeyNotFoundException, and the catch creates and stores
                // an empty list for it. The same control can be added more than once.
                controls = propertyControlScreenMap_[screenId];
            }
            catch (Exception)
            {
                controls = new List<IScanPropertyControl>();
                propertyControlScreenMap_[screenId] = controls;
            }

            if (controls != null)
            {
                controls.Add(ctrl);
                return true;
            }
            return false;
        }

        public void RegisterPropertyControl(string labelId, Label label)
        {
            // Static labels live in their own map keyed by label id, and a repeated id replaces
            // the earlier label.
            staticLabelMap_[labelId] = label;
        }

        public bool UnregisterProperyControl(string screenId, IScanPropertyControl ctrl)
        {
            try
            {
                // Reports true whenever the screen has a list, even if ctrl was not in it, and
                // false for an unknown screen. Only the first occurrence of ctrl is removed.
                List<IScanPropertyControl> controls = propertyControlScreenMap_[screenId];
                if (controls != null)
                {
                    controls.Remove(ctrl);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public List<IScanPropertyControl> GetProperyControls(string screenId)
        {
            List<IScanPropertyControl> controls = null;
            try
            {
                // Returns the stored list itself, so a caller's changes affect the registry. The
                // result is null when the screen has no list.
                controls = propertyControlScreenMap_[screenId];
            }
            catch (Exception)
            {
            }
            return controls;
        }

        public Label GetStaticLabelCtrl(string labelId)
        {
            Label label = null;
            try
            {
                // Returns null for an unknown label id.
                label = staticLabelMap_[labelId];
            }
            catch (Exception)
            {
            }
            return label;
        }

        public bool ClearPropertyControls(string screenId)
        {
            try
            {
                List<IScanPropertyControl> controls = propertyControlScreenMap_[screenId];
                if (controls != null)
                {
                    // Clearing before removal empties the list for anyone still holding it from
                    // GetProperyControls. An unknown screen returns false.
                    controls.Clear();
                }
                propertyControlScreenMap_.Remove(screenId);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool OnPropertyControlValueChanged(IScanPropertyControl ctrl, Dictionary<string, string> values)
        {
            try
            {
                // Finds the adapter by the control's own ScreenId. A missing adapter, a null
                // control or an exception inside the adapter all give false.
                IScanPropertyAdapter adapter = propertyAdapterMap_[ctrl.ScreenId];
                if (adapter != null)
                {
                    return adapter.OnControlValueChange(ctrl, values);
                }
            }
            catch
            {
            }
            return false;
        }

        public bool PopulateProperyControls(string xmlData, bool enableValidControls)
        {
            bool result = false;
            try
            {
                XDocument doc = XDocument.Load(new StringReader(xmlData));
                if (doc != null)
                {
                    XElement root = doc.Root;
                    if (root != null)
                    {
                        // Remembered so that GetScanPropertyData wraps its output in an element
                        // with the same name.
                        scanConfigRootNodeName_ = root.Name.ToString();
                        XElement child = root.Elements().FirstOrDefault();
                        while (child != null)
                        {
                            // Turns true as soon as the root has any child element, whether or not
                            // a control accepts it. An empty root or unparsable XML leaves the
                            // result false.
                            result = true;
                            XAttribute nameAttr = child.Attribute(XName.Get("name"));
                            if (nameAttr != null)
                            {
                                string name = nameAttr.Value;
                                try
                                {
                                    // A name with no registered control throws here and is skipped
                                    // by the catch, as is any exception thrown by the control.
                                    // Each control receives its whole child element as an XML
                                    // string.
                                    IScanPropertyControl ctrl = propertyControlMap_[name];
                                    if (ctrl != null && ctrl.PopulateControlData(child.ToString()))
                                    {
                                        // Controls are only enabled here, never disabled, and a
                                        // control that rejects its data keeps its previous state.
                                        if (enableValidControls)
                                        {
                                            ctrl.EnableControl(true);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            child = child.ElementsAfterSelf().FirstOrDefault();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public string GetScanPropertyData()
        {
            StringBuilder builder = new StringBuilder();
            // Values are appended as they are, so each must already be an XML fragment. For
            // example, after loading <Cfg>…</Cfg>, two valid controls returning "<a/>" and "<b/>"
            // give "<Cfg><a/><b/></Cfg>" in the map's enumeration order. Before any load the
            // result is "<></>".
            builder.AppendFormat("<{0}>", scanConfigRootNodeName_);
            foreach (KeyValuePair<string, IScanPropertyControl> pair in propertyControlMap_)
            {
                if (pair.Value.IsValidPropertyData)
                {
                    string value = pair.Value.CurrentPropertyValue;
                    if (value.Length > 0)
                    {
                        builder.Append(value);
                    }
                }
            }
            builder.AppendFormat("</{0}>", scanConfigRootNodeName_);
            return builder.ToString();
        }

        public void EnableControls(bool enable)
        {
            foreach (KeyValuePair<string, IScanPropertyControl> pair in propertyControlMap_)
            {
                pair.Value.EnableControl(enable);
            }
        }

        public string GetLocalizedPath(string path)
        {
            string localizedPath = path;
            // Plain text substitution turns ^[COLOR_MODE]^ into hc or normal and ^[FLOW_DIR]^ into
            // rtl or ltr.
            localizedPath = localizedPath.Replace("^[COLOR_MODE]^", IsHighContrast ? "hc" : "normal");
            localizedPath = localizedPath.Replace("^[FLOW_DIR]^", IsRtl ? "rtl" : "ltr");
            string location = Assembly.GetExecutingAssembly().Location;
            int lastSlash = location.LastIndexOf("\\");
            string directory = location.Substring(0, lastSlash);
            string fullPath = directory + "/res/images/" + localizedPath;
            fullPath = getUriFromWindowsPath(fullPath);
            return fullPath;
        }

        public ImageSource GetLocalizedImage(string path)
        {
            return GetLocalizedImage(path, true);
        }

        public ImageSource GetLocalizedImage(string path, bool transform)
        {
            ImageSource image = null;
            string localizedPath = path;
            localizedPath = localizedPath.Replace("^[COLOR_MODE]^", IsHighContrast ? "hc" : "normal");
            localizedPath = localizedPath.Replace("^[FLOW_DIR]^", IsRtl ? "rtl" : "ltr");
            string location = Assembly.GetExecutingAssembly().Location;
            int lastSlash = location.LastIndexOf("\\");
            string directory = location.Substring(0, lastSlash);
            string fullPath = directory + "/res/images/" + localizedPath;
            fullPath = getUriFromWindowsPath(fullPath);
            try
            {
                // In right-to-left layouts the bitmap is mirrored horizontally by a scale of -1 on
                // X, unless transform is false.
                if (IsRtl && transform)
                {
                    image = new TransformedBitmap(new BitmapImage(new Uri(fullPath, UriKind.RelativeOrAbsolute)), new ScaleTransform(-1d, 1d));
                }
                else
                {
                    image = new BitmapImage(new Uri(fullPath, UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception)
            {
            }
            // Any failure while creating the bitmap leaves the result null, so callers must handle
            // a missing image.
            return image;
        }

        public static string getUriFromWindowsPath(string filePath)
        {
            // Only the separators are swapped, so "C:\a\b.png" becomes "C:/a/b.png".
            return filePath.Replace('\\', '/');
        }

        public void ShowControlError(FrameworkElement element, string message)
        {
            if (activityContainer_ != null)
            {
                // Makes the same toast call as ShowHelpError and shows nothing when no activity
                // container has been set.
                activityContainer_.ShowToast(element, message);
            }
        }
    }
}
