namespace Calterel.Gui.Common
{
    /// <summary>
    /// The method invoker.
    /// </summary>
    public delegate void MethodInvoker();
}
