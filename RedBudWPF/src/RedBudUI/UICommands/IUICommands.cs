/*
 * Defines a command contract that runs with per-call info against a window handler, and the IDs
 * that name each command kind.
 */
using System.Windows;
using RedBudWPF.UIWriter;
using RedBudWPF.RedBudUI;

namespace RedBudWPF.RedBudUI.UICommands
{
    public interface IUICommand
    {

        int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler);

    }

    /// <summary>
    /// Values run from UIFindCommand 0 to UIUnknownCommand 7, which comes after the seven named
    /// commands.
    /// </summary>
    public enum UICommandID
    {
        UIFindCommand,
        UICreateCommand,
        UIVisitDataStoreCommand,
        UIUpdateWindowCommand,
        UISetWndPositionCommand,
        UIDestroyCommand,
        UISearchCommand, 
        UIUnknownCommand
    };
}
