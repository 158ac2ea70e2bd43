using RedBudWPF.RedBudUI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RedBudWPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private RedBudUIEntry m_redBudUI = new RedBudUIEntry();

        private bool m_bOfflineUI;

        public MainWindow()
        {
            InitializeComponent();

            // Hide the main window at launch.
            this.Hide();

            // Default is always online UI.
            m_bOfflineUI = false;

            string commandlineStr = PrepareCommandLine();
            // PrepareCommandLine must run before Start, because it is what sets m_bOfflineUI from
            // the arguments.
            m_redBudUI.Start(commandlineStr, "", m_bOfflineUI);
        }

        private string PrepareCommandLine()
        {
            string commandlineStr = "";
            // With no arguments the command line stays empty and the online UI is used.
            if (App.m_strArgument.Length > 0)
            {
                bool bFirst = true;
                foreach (string str in App.m_strArgument)
                {
                    if (str == "-offline")
                    {
                        m_bOfflineUI = true;
                    }

                    // We process each argument w/ " " witihin each argument.
                    if (bFirst == false)
                    {
                        commandlineStr += " ";
                        // For OfflineUI, we add the "|" as the empty offline key. The parser would
                        // not be able to treat this offline label as number when process starts.
                        if (m_bOfflineUI == true)
                        {
                            // The flag is checked after the current argument has set it, so the
                            // separator before "-offline" also gets "|". For example, {"a",
                            // "-offline", "5"} gives "a |-offline |5".
                            commandlineStr += "|";
                        }
                    }
                    bFirst = false;

                    int iFound = str.IndexOf(' ');
                    // Only a space after the first character causes quoting. An argument whose
                    // only space is at index 0 stays unquoted.
                    if (iFound > 0)
                    {
                        commandlineStr += "\"";
                        commandlineStr += str;
                        commandlineStr += "\"";
                    }
                    else
                    {
                        commandlineStr += str;
                    }
                }
            }

            return commandlineStr;
        }
    }
}
