/*
 * Contract that fetches application resources by name, exposes the RedbudWindow and draws a
 * control's properties for the element identified by pId.
 */
using System.Windows;
using RedBudWPF.RedBudUI;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.RedBudUI.UICommands;


namespace RedBudWPF.UIWriter
{
    public interface IRBUIWriter
    {
        object GetApplicationResource(string resourceName);
        RedbudWindow getWindow();
        int Draw(string pId, IRBUIControlsProp child);
    }

}
