using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;

namespace RedBudWPF.RedBudUI
{
    /// About dialog featured with XAML to design, C# to process the data only.
    /// There're three parts implemented for this dialog.
    /// 1) Constructor - we need introduce a dialog registration name and registerWindow().
    /// 2) SetDialogInfo - we need to get information from data carrier(DataStore) and setup the UI components(Labels/Combobox).
    /// 3) ButtonHandler - RBUI model comes with general ButtonHandler. But for complex dialog, dedicate handlers are necessary.
    public partial class RedBudAboutWindow : RedbudWindow
    {
        // Declearing dialog registration name.
        private string m_RegistrationString = "AboutDialog";

        /////////////////////////////
        //    Public methods.      //
        /// ////////////////////////
        public RedBudAboutWindow(RBWindowHandler rbWndHandler, string sRegistrationName)
        {
            // Flag must be initialized to false.
            m_closed = false;

            m_rbWindowHandler = rbWndHandler;
            m_RegistrationString = sRegistrationName;

            // Register to self
            RegisterWindow(m_RegistrationString);

            InitializeComponent();

            // Need to set this up in order to make screen reader say something more than app name.
            this.Title = "About Brivotix Status Center";
        }

        /*! \brief Calling UnRegisterWindow to remove the window from the window handler
         table.
         * \param[in] e - Cancel event data.
         * \return -void
         */
        protected override void OnClosing(CancelEventArgs e)
        {
            UnRegisterWindow(m_RegistrationString);
        }

        #region Private methods

        // Setup Layout UI (labels), and we need update global m_sDialogTitle to draw window tile.
        private void SetAboutDialogInfo()
        {
            RBAboutDataNode aboutNode;

            // Without a data store or an about node, the dialog keeps its XAML text and the title
            // set in the constructor.
            if (m_datastore != null )
            {
                // Get data from datastore and parse it to UI component.
                aboutNode = (RBAboutDataNode)m_datastore.GetElement(DataElementName.RBAboutDetailsTagName);
                if (aboutNode != null)
                {
                    // Show Window tilte first.
                    m_sDialogTitle = aboutNode.GetAboutDialogTitle();
                    // This replaces the fixed title the constructor set for screen readers.
                    this.Title = m_sDialogTitle;

                    // Get/Set main body
                    InfoAppName.Text = aboutNode.GetAboutApplicationName();
                    InfoAppVersion.Text = aboutNode.GetApplicationVersion();

                    string sCopyright = aboutNode.GetAboutApplicationCopyright();
                    if (sCopyright.Length > 0)
                    {
                        InfoCopyRight.Text = sCopyright;
                    // Since this messages doesn't come from Backend service. We hard
                    // code "Copyright Notice" with a tag/value in xaml
                        string sTagValue = m_rbWindowHandler.GetLocalizedString("AbtCopyrightNotice");
                        // An empty localized string leaves the XAML notice text in place.
                        if (sTagValue.Length > 0)
                            InfoCopyRightNotice.Text = sTagValue;
                    }
                    
                    // The close button's Tag holds the localization key for its label.
                    string sButtonText = m_rbWindowHandler.GetLocalizedString(closeButton.Tag.ToString());
                    closeButton.Content = sButtonText;

                    // AccessText is used only to parse the access key out of the localized label.
                    // For example, "_Close" yields 'C'.
                    AccessText closeText = new AccessText();
                    closeText.Text = sButtonText;
                    // Appending "" turns the AccessKey char into the string that SetAcceleratorKey
                    // takes.
                    string accessKey = closeText.AccessKey + "";

                    AutomationProperties.SetName(closeButton, sButtonText);
                    AutomationProperties.SetAcceleratorKey(closeButton, accessKey);
                }
            }
        }

        #endregion

        #region IDataUpdater Interface Virtual function Implementations

        /*! \brief Show the About dialog modally after filling it from the data store.
         * \param[in] bWndStateMaximized - maximized flag (not used in this dialog).
         * \param[in] bIsTesting - For testing purpose.
         * \return void
         */
        public override void ShowRBDialog(
        bool bWndStateMaximized,
        bool bIsTesting = false)
        {
            // In test mode the dialog is neither filled nor shown.
            if (bIsTesting)
            {
                return;
            }

            SetAboutDialogInfo();
            // For some reason, the Dialog needs to be active state by default. using "Show()",
            // the dialog does not come up as the forefront, unless you click on it. But this
            // kind of defeats the purpose of "Popup" where you need immediate attention on
            // the dialog. 
            this.Topmost = true;
            // Setting Topmost on and then off brings the dialog to the front without leaving it
            // always on top.
            this.Activate();
            this.Topmost = false;

            // ShowDialog blocks the caller until the dialog is closed.
            this.ShowDialog();

            
        }

        /*! \brief Button event handler. It can be overloaded from base class for window specified handling.
         * Closes the dialog.
         * \param[in] sender - button object which raised the event.
         * \param[in] e - event data.   
         * \return void
         */
        public override void ButtonEventHandler(object sender,
RoutedEventArgs e)
        {
            // Every button routed here closes the dialog, and closing runs OnClosing, which
            // unregisters the window.
            this.Close();
        }
        #endregion
    }

}
