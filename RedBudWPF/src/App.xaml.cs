using System;
using System.Windows;

namespace RedBudWPF
{
    /// <summary>
    /// Interaction logic for App.xaml: keeps the command line and creates the hidden MainWindow,
    /// which starts the framework. The application ends only on an explicit Shutdown (exit menu).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Empty, not null, until OnStartup runs, so code reading the arguments early sees no
        /// arguments.
        /// </summary>
        public static string[] m_strArgument = new string[0];

        private MainWindow m_mainWindow;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Stored before MainWindow is created, so its constructor already sees them.
            m_strArgument = e.Args;
            m_mainWindow = new MainWindow();
        }
    }
}
