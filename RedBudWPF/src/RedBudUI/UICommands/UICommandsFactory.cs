/*
 * Builds the command table for each kind of window. Each table maps a UICommandID to a new command
 * object. The tables differ in which ids they contain. The status and message tables have all six
 * ids, settings and device language have no Destroy, email has no window position, and About has
 * only Create, VisitDataStore and Update. The status table alone uses status-specific Find, Create
 * and Update commands. The resource manager is used only to construct VisitDataStoreCmd.
 */
using System.Collections.Generic;
using RedBudWPF.Utility;

namespace RedBudWPF
{
    namespace RedBudUI
    {
        namespace UICommands
        {
            /// <summary>
            /// Every member is static and the class keeps no state, so each call returns a new
            /// dictionary with its own command instances, shared with no other call.
            /// </summary>
            class UICommandsFactory
            {
                // This is intended to be a factory class not a singleton so the constructor has to be public

                /// <summary>
                /// Method for retrieving status window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>
                public static Dictionary<UICommandID, IUICommand> GetStatusWindowCommands(ResourceManager resManager)
                {
                    // These are the only status-specific Find and Update commands. The other
                    // tables use FindRBWindowCmd and UpdateRedbudWindowCmd.
                    FindStatusWindowCmd findStatusWndCmd = new FindStatusWindowCmd();
                    CreateStatusWindowCmd createStatusWindowCmd = new CreateStatusWindowCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    UpdateStatusWindowCmd updateStatusWindowCmd = new UpdateStatusWindowCmd();
                    SetWindowPositionCmd setWindowPositionCmd = new SetWindowPositionCmd();
                    DisposeWindowCmd disposeWindowCmd = new DisposeWindowCmd();

                    // The dictionary is built with a collection initializer, so a repeated id
                    // would throw ArgumentException when the table is built.
                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UIFindCommand, findStatusWndCmd}, {UICommandID.UICreateCommand, createStatusWindowCmd}, 
                        {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, {UICommandID.UISetWndPositionCommand, setWindowPositionCmd}, 
                        {UICommandID.UIUpdateWindowCommand, updateStatusWindowCmd}, {UICommandID.UIDestroyCommand, disposeWindowCmd}
                    };
                    return commands;
                }

                /// <summary>
                /// Method for retrieving device settings window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>

                public static Dictionary<UICommandID, IUICommand> GetSettingsWindowCommands(ResourceManager resManager)
                {
                    // The settings table has no UIDestroyCommand entry, so asking it for that id
                    // finds nothing.
                    FindRBWindowCmd findRBWndCmd = new FindRBWindowCmd();
                    CreateSettingsWindowCmd createSettingsWindowCmd = new CreateSettingsWindowCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    SetWindowPositionCmd setWindowPositionCmd = new SetWindowPositionCmd();
                    UpdateRedbudWindowCmd updateRBWindowCmd = new UpdateRedbudWindowCmd();

                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UIFindCommand, findRBWndCmd}, {UICommandID.UICreateCommand, createSettingsWindowCmd}, 
                        {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, {UICommandID.UISetWndPositionCommand, setWindowPositionCmd}, 
                        {UICommandID.UIUpdateWindowCommand, updateRBWindowCmd}
                    };
                    return commands;
                }

                /// <summary>
                /// Method for retrieving the about window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>
                public static Dictionary<UICommandID, IUICommand> GetAboutWindowCommands(ResourceManager resManager)
                {
                    // The About table has no Find or SetWndPosition entry, only the create, visit
                    // and update steps.
                    CreateAboutWindowCmd createAboutWindowCmd = new CreateAboutWindowCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    UpdateRedbudWindowCmd updateRBWindowCmd = new UpdateRedbudWindowCmd();

                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UICreateCommand, createAboutWindowCmd}, 
                        {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, {UICommandID.UIUpdateWindowCommand, updateRBWindowCmd}
                    };

                    return commands;
                }

                /// <summary>
                /// Method for retrieving the message window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>
                public static Dictionary<UICommandID, IUICommand> GetMessageWindowCommands(ResourceManager resManager)
                {
                    // The message table has the same six ids as the status table, but its Find and
                    // Update commands are the generic ones.
                    FindRBWindowCmd findRBWndCmd = new FindRBWindowCmd();
                    DisposeWindowCmd disposeWindowCmd = new DisposeWindowCmd();
                    CreateMessageWindowCmd createMessageWindowCmd = new CreateMessageWindowCmd();
                    SetWindowPositionCmd setWindowPositionCmd = new SetWindowPositionCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    UpdateRedbudWindowCmd updateRBWindowCmd = new UpdateRedbudWindowCmd();

                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UIFindCommand, findRBWndCmd}, {UICommandID.UIDestroyCommand, disposeWindowCmd}, 
                        {UICommandID.UICreateCommand, createMessageWindowCmd}, {UICommandID.UISetWndPositionCommand, setWindowPositionCmd}, 
                        {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, {UICommandID.UIUpdateWindowCommand, updateRBWindowCmd}
                    };

                    return commands;
                }

                /// <summary>
                /// Method for retrieving the email window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>

                public static Dictionary<UICommandID, IUICommand> GetEmailSupplyWindowCommands(ResourceManager resManager)
                {
                    // The email table has no UISetWndPositionCommand entry, so the window position
                    // command is not applied for this window.
                    FindRBWindowCmd findRBWndCmd = new FindRBWindowCmd();
                    DisposeWindowCmd disposeWindowCmd = new DisposeWindowCmd();
                    CreateEmailWindowCmd createEmailWindowCmd = new CreateEmailWindowCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    UpdateRedbudWindowCmd updateRBWindowCmd = new UpdateRedbudWindowCmd();

                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UIFindCommand, findRBWndCmd}, {UICommandID.UIDestroyCommand, disposeWindowCmd}, 
                        {UICommandID.UICreateCommand, createEmailWindowCmd}, {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, 
                        {UICommandID.UIUpdateWindowCommand, updateRBWindowCmd}
                    };

                    return commands;
                }

                /// <summary>
                /// Method for retrieving supply lang dev window commands
                /// </summary>
                /// <param name="resManager">the application's resource manager</param>
                /// <returns>Dictionary containing the commands</returns>

                public static Dictionary<UICommandID, IUICommand> GetDevSuppLangWindowCommands(ResourceManager resManager)
                {
                    // The device language table has the same ids as the settings table. Only the
                    // Create command differs.
                    FindRBWindowCmd findRBWndCmd = new FindRBWindowCmd();
                    CreateDevSuppLangWindowCmd createDevSuppLangWindowCmd = new CreateDevSuppLangWindowCmd();
                    VisitDataStoreCmd visitDataStoreCmd = new VisitDataStoreCmd(resManager);
                    SetWindowPositionCmd setWindowPositionCmd = new SetWindowPositionCmd();
                    UpdateRedbudWindowCmd updateRBWindowCmd = new UpdateRedbudWindowCmd();

                    Dictionary<UICommandID, IUICommand> commands = new Dictionary<UICommandID, IUICommand>()
                    {
                        {UICommandID.UIFindCommand, findRBWndCmd}, {UICommandID.UICreateCommand, createDevSuppLangWindowCmd}, 
                        {UICommandID.UIVisitDataStoreCommand, visitDataStoreCmd}, {UICommandID.UISetWndPositionCommand, setWindowPositionCmd}, 
                        {UICommandID.UIUpdateWindowCommand, updateRBWindowCmd}
                    };

                    return commands;
                }
            }
        }
    }
}
