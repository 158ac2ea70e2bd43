/*
 * Shows a command-line help window with an OK button that closes it, titled from the controller's
 * OEM application name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Calterel.Gui.Common;

namespace Calterel.Gui
{
    public partial class CommandLineHelp : Window
    {
        private IController GuiController_;

        public CommandLineHelp(IController controller)
        {
            InitializeComponent();
            GuiController_ = controller;
            // The as-cast gives null both for a null result and for a non-string result, and
            // either case falls back to the fixed title.
            string WindowName = GuiController_.Invoke("getOemString", new object[] { "ApplicationName" }) as string;
            if (WindowName == null) 
            {
                WindowName = "Scan Center";
            }
            Title = WindowName;
        }
                
        private void onOkButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }            
    }
}
