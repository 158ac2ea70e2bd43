/*
 * Reads the command line before any window exists. If the arguments are rejected, it shows the
 * help dialog and shuts down. Otherwise it creates the host container, registers page types by
 * name, shows the window and hands its Win32 handle to the controller, then starts the first page.
 * Silent mode, set by /preset, decides whether the start page is MainPage mapped to SilentPage or
 * PresetPage with MainPage mapped to SettingsPage. The About box is queued on the dispatcher
 * rather than opened inline.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Calterel.Gui;
using Calterel.Gui.Controller;

namespace Calterel.App {

    /// <summary>
    /// Scan Center application: reads the command line and starts the host window.
    /// Options: /f name, /ip address (scanner), /preset id (desktop shortcut, silent scan),
    /// /icmd=ShowAbout (About box), /? (command-line help).
    /// </summary>
    public partial class App : Application {

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            GuiController controller = GuiController.Instance;
            bool showAbout = false;
            // A false result covers /?, unknown options, missing values and a device that fails
            // validation.
            if (!ReadCommandLine(e.Args, controller, ref showAbout)) {
                new CommandLineHelp(controller).ShowDialog();
                Shutdown();
                return;
            }

            // The start sequence of HostContainer.ReStartMain
            HostContainer hostWindow = new HostContainer();
            controller.SetContainer(hostWindow);
            hostWindow.RegisterType("PresetPage", "Calterel.Gui.PresetPage,ScanCenter.Gui.Preset");
            hostWindow.RegisterType("ReviewPage", "Calterel.Gui.ReviewPage,ScanCenter.Gui.Review");
            string id;
            // IsSilentMode is set only by /preset in ReadCommandLine.
            if (controller.ShortCutInfo.IsSilentMode) {
                id = "MainPage";
                hostWindow.RegisterType("MainPage", "Calterel.Gui.SilentPage,ScanCenter.Gui.Workflow");
            }
            else {
                id = "PresetPage";
                hostWindow.RegisterType("MainPage", "Calterel.Gui.SettingsPage,ScanCenter.Gui.Preset");
            }
            hostWindow.IsSilentMode = controller.ShortCutInfo.IsSilentMode;
            MainWindow = hostWindow;
            hostWindow.Show();
            // The interop handle is read after Show, once the window has a Win32 handle.
            controller.SetWin32Handle("HostContainer", (uint)new WindowInteropHelper(hostWindow).Handle.ToInt64());
            hostWindow.StartMain(id, "");
            if (showAbout) {
                // once the start screen is up
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new Func<Window, bool>(HostContainer.ShowAboutDialog), hostWindow);
            }
        }

        /// <summary>
        /// Hands the command-line options to the controller; false for /? or an invalid set.
        /// </summary>
        private static bool ReadCommandLine(string[] args, GuiController controller, ref bool showAbout) {
            for (int i = 0; i < args.Length; i++) {
                string option = args[i];
                if (option.Equals("/f", StringComparison.InvariantCultureIgnoreCase)
                    || option.Equals("/ip", StringComparison.InvariantCultureIgnoreCase)) {
                    // An option that needs a value but comes last, such as a trailing "/ip",
                    // rejects the whole command line.
                    if (++i >= args.Length) {
                        return false;
                    }
                    controller.DeviceInfo.FromCmdLine(option, args[i]);
                }
                else if (option.Equals("/preset", StringComparison.InvariantCultureIgnoreCase)) {
                    // /preset also rejects an empty value.
                    if (++i >= args.Length || args[i].Length == 0) {
                        return false;
                    }
                    controller.ShortCutInfo.PresetId = args[i];
                    controller.ShortCutInfo.IsSilentMode = true;
                }
                else if (option.Equals("/icmd=ShowAbout", StringComparison.InvariantCultureIgnoreCase)) {
                    showAbout = true;
                }
                else {
                    // "/?" and every unknown option
                    return false;
                }
            }
            // True when no device was given on the command line, or when one was given and
            // Validate passes. For example, "/preset 3" alone returns true without calling
            // Validate.
            return !controller.DeviceInfo.IsValidCommandLineDevice || controller.DeviceInfo.Validate();
        }
    }
}
