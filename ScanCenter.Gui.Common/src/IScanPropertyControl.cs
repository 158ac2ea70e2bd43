namespace Calterel.Gui.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tagging interface for scan property controls.
    /// </summary>
    public interface IScanPropertyControl
    {
        /// <summary>
        /// Gets  a unique id for this control - static id
        /// </summary>
        string UniqueId { get; }

        /// <summary>
        /// Set or gets the active screen propertyid for this control - for dynamic mapping
        /// </summary>
        string ScreenPropertyId { get; set; }

        /// <summary>
        /// Gets the property id.
        /// </summary>
        string ProperyId { get; }

        /// <summary>
        /// Gets the screen id.
        /// </summary>
        string ScreenId { get; }

        /// <summary>
        /// Gets or sets the current property value for this control.
        /// </summary>
        string CurrentPropertyValue { get; set; }

        /// <summary>
        /// Gets or sets the control label. 
        /// </summary>
        string ControlLabel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this control has a valid value.
        /// </summary>
        bool IsValidPropertyData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is an internal event where we should ignore the sync.
        /// </summary>
        bool IsInternalEvent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this control needs to be late fed.
        /// </summary>
        bool LateValidate { get; set; }

        /// <summary>
        /// Gets  a value indicating whether this control is in error state.
        /// </summary>
        bool InErrorState { get; }

        /// <summary>
        /// The populate control data.
        /// </summary>
        /// <param name="xmlData">
        /// The xml data.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        bool PopulateControlData(string xmlData);

        /// <summary>
        /// The update synch data.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        void UpdateSynchData(Dictionary<string, string> values);

        /// <summary>
        /// The is dirty.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        bool IsDirty();

        /// <summary>
        /// The reset dirty flag.
        /// </summary>
        void ResetDirtyFlag();
        /// <summary>
        /// Enabling and showing are separate calls, so a control can be visible but disabled.
        /// </summary>
        void EnableControl(bool enable);
        void ShowControl(bool show);
        /// <summary>
        /// Content and message text are set through separate methods.
        /// </summary>
        void SetContent(string content);
        void SetControlMessage(string content);
        /// <summary>
        /// The background image is held as a string, not as an image object.
        /// </summary>
        String BackgroundImage { get; set; }

        /// <summary>
        /// This flag is separate from EnableControl; the interface does not tie the two together.
        /// </summary>
        bool IsAutoDisabledControl { get; set; }
    }
}
