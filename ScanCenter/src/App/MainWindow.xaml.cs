/*
 * Main WPF window whose constructor only loads its XAML-defined layout.
 */
using System.Windows;

namespace Calterel.App {

    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window {

        public MainWindow() {
            // Named XAML elements are only usable after this call.
            InitializeComponent();
        }
    }
}
