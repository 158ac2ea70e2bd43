namespace Calterel.Gui.Common
{
    /// <summary>
    /// The logging level.
    /// </summary>
    public enum LoggingLevel
    {
        /// <summary>
        /// Members keep the default values 0 to 3, in rising severity.
        /// </summary>
        Info,
        Warn,
        Error,
        Fatal
    }
}
