namespace Calterel.Gui
{
    /// <summary>
    /// Holds one preset's flags and image strings as public fields. Nothing is validated, so null
    /// or empty strings are stored as given.
    /// </summary>
    public class PresetItem
    {
        /// <summary>
        /// Specfies Preset is selected or not
        /// </summary>
        public bool     isSelected_ = false;

        /// <summary>
        /// Specifies preset is default or not
        /// </summary>
        public bool     isDefault_ = false;

        /// <summary>
        /// Specifies preset has a desktop shortcut or not
        /// </summary>
        public bool hasDesktopShortcut_ = false;            

        /// <summary>
        /// Specifies preset has icon 
        /// </summary>
        public string presetIconId_ = string.Empty;                    

        /// <summary>
        /// Specifies preset has name 
        /// </summary>
        public string presetName_ = string.Empty;             

        /// <summary>
        ///  Specifies preset type
        /// </summary>
        public string presetType_ = string.Empty;

        /// <summary>
        /// Specifies preset has image
        /// </summary>
        public string presetImage_ = string.Empty;

       /// <summary>
        /// Specifies the preset image for the main page
        /// </summary>
        public string mainPageImage_ = string.Empty;

        /// <summary>
        /// Specifies the preset image for the review page
        /// </summary>
        public string reviewPageImage_ = string.Empty;
           
        /// <summary>
        /// Specifies the Desktop shortcut preset icon
        /// </summary>
        public string shortcutIcon = string.Empty;

        /// <summary>
        /// Specifies the Desktop shortcut preview icon
        /// </summary>
        public string shortcutPrevIcon = string.Empty;

        /// <summary>
        /// Starts as true, but the constructor always overwrites it, as it does hasPreview_.
        /// </summary>
        public bool isFactory_ = true;

        public bool hasPreview_ = true;

        /// <summary>
        /// keeps the index in the preset list, will be setting this value at the ScrollAdapter
        /// </summary>
        public int presetIndex_ = -1;

        /// <summary>
        /// Leaves presetIconId_ empty and presetIndex_ at -1, so callers must set those themselves.
        /// The five bool parameters share a type, so swapped arguments still compile. Keep call
        /// sites in this order: factory, default, selected, desktop shortcut, preview.
        /// </summary>
        public PresetItem(string name_,
                          string Type_,
                          string image_,
                          string mainImage_, 
                          string reviewImage_, 
                          string shortcut,
                          string shortcutPrev,
                          bool isFactory, 
                          bool isDefault, 
                          bool isSelected,
                          bool isDesktopShortcut,
                          bool isPreview)
        {
            presetName_ = name_;
            presetType_ = Type_;
            presetImage_ = image_;
            mainPageImage_ = mainImage_;
            reviewPageImage_ = reviewImage_;
            isFactory_ = isFactory;
            isDefault_ = isDefault;
            isSelected_ = isSelected;
            shortcutIcon = shortcut;
            shortcutPrevIcon = shortcutPrev;
            hasDesktopShortcut_ = isDesktopShortcut;
            hasPreview_ = isPreview;
         }
    }
}
