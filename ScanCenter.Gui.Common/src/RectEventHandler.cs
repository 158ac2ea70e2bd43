namespace Calterel.Gui.Common
{
    using System.Windows;

    /// <summary>
    /// The rect event handler.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    /// <typeparam name="T">
    /// </typeparam>
    public delegate void RectEventHandler<T>(object sender, RectEventArgs<T> e);
}
