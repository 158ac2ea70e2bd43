namespace Calterel.Gui.Common
{
    using System.Windows.Controls;

    /// <summary>
    /// The ScreenActivity interface.
    /// </summary>
    public interface IScreenActivity
    {
        /// <summary>
        /// Hands the activity its IActivityContainer. ControlObject is a WPF Control from
        /// System.Windows.Controls. The lifecycle callbacks below (shown, back to screen, reset,
        /// hide, destroy) take their data as plain strings. Only OnScreenHide reports a result back
        /// to the caller, as a bool. InvokeBL accepts any number of arguments through params.
        /// </summary>
        void Initialize(IActivityContainer container);
        /// <summary>
        /// Gets the screen name.
        /// </summary>
        string ScreenName { get; }

        /// <summary>
        /// Gets the control object.
        /// </summary>
        Control ControlObject { get; }

        /// <summary>
        /// Gets or sets a value indicating whether is visible.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// The on screen shown.
        /// </summary>
        /// <param name="data"> The data.</param>
        void OnScreenShown(string data);

        /// <summary>
        /// The on back to screen.
        /// </summary>
        /// <param name="data"> The data.</param>
        void OnBackToScreen(string data);

        /// <summary>
        /// The on reset screen.
        /// </summary>
        /// <param name="data"> The data.</param>
        void OnResetScreen(string data);

        /// <summary>
        /// The on screen hide.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        bool OnScreenHide();

        /// <summary>
        /// The on screen destroy.
        /// </summary>
        void OnScreenDestroy();

        /// <summary>
        /// The on framework callback.
        /// </summary>
        /// <param name="cmdId"> The cmd Id.</param>
        /// <param name="data"> The data.</param>
        void OnFrameworkCallback(string cmdId, string data);

        /// <summary>
        /// The invoke bl.
        /// </summary>
        /// <param name="msg"> The msg.</param>
        /// <param name="args"> The args.</param>
        /// <returns>
        /// The System.Object.
        /// </returns>
        object InvokeBL(string msg, params object[] args);
    }
}
