using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI.UICommands;
using RedBudWPF.Utility;

namespace RedBudWPF.RedBudUI
{
    /// <summary>
    /// Interaction logic for RedBudSupplyEmailWindow.xaml
    /// </summary>
    public partial class RedBudSupplyEmailWindow : RedbudWindow
    {
        /// <summary>
        /// Registers before InitializeComponent, so the handler can reach this window while it is
        /// being built.
        /// </summary>
        public RedBudSupplyEmailWindow(RBWindowHandler rbWndHandler, string suniqueID)
        {
            // Flag must be initialized to false.
            m_closed = false;

            m_rbWindowHandler = rbWndHandler;
            m_sUniqueID = suniqueID;

            // Register to self
            RegisterWindow(m_sUniqueID);

            InitializeComponent();
        }

        #region Public methods

        /*! \brief Removes the window from the window handler table and marks it closed,
         *  so the next e-mail document for the printer opens a new window.
         */
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            UnRegisterWindow(m_sUniqueID);
            m_closed = true;
        }

        /*! \brief Fills the dialog from the data store and shows it modally.
         \param[in] bWndStateMaximized - maximized flag (not used in this dialog).
         * \param[in] bIsTesting - For testing purpose.
         * \return void
         */
        public override void ShowRBDialog(
        bool bWndStateMaximized,
        bool bIsTesting = false)
        {
            // Test runs skip filling and showing the dialog.
            if (bIsTesting)
            {
                return;
            }

            // The data is filled in before ShowDialog, which blocks until the dialog closes.
            SetDialogInfo();

            // For some reason, the Dialog needs to be active state by default. using "Show()",
            // the dialog does not come up as the forefront, unless you click on it. But this
            // kind of defeats the purpose of "Popup" where you need immediate attention on
            // the dialog. 
            this.Topmost = true;
            this.Activate();
            this.Topmost = false;

            this.ShowDialog();
        }

        /*! \brief Button event handler. Closes the dialog.
         *  \param[in] sender - button object which raised the event.
         *  \param[in] e - event data.
         * \return void
         */
        public override void ButtonEventHandler(object sender,
RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Private methods

        private void SetDialogInfo()
        {
            // Without a data store or e-mail node, the fields keep their XAML defaults, but the
            // labels are still localized.
            if (m_datastore != null)
            {
                SupplyEmailNode sNode =
                    (SupplyEmailNode)m_datastore.GetElement(DataElementName.RBEmailSupplyDetailsTagName);
                if (sNode != null)
                {
                    this.Title = sNode.GetEmailSubject();
                    textEmailAddress.Text = sNode.GetEmailAddress();
                    textEmailSub.Text = sNode.GetEmailSubject();
                    textEmailBody.Text = sNode.GetEmailBody();
                }
            }
            
            // Setup layout UI
            string sTagValue = m_rbWindowHandler.GetLocalizedString(emailAddress.Tag.ToString());
            emailAddress.Text = sTagValue;

            sTagValue = "";
            sTagValue = m_rbWindowHandler.GetLocalizedString(emailSubject.Tag.ToString());
            emailSubject.Text = sTagValue; 

            sTagValue = "";
            sTagValue = m_rbWindowHandler.GetLocalizedString(emailBody.Tag.ToString());
            emailBody.Text = sTagValue;

            sTagValue = "";
            sTagValue = m_rbWindowHandler.GetLocalizedString(instruction.Tag.ToString());
            instruction.Text = sTagValue;

            string sButtonText = m_rbWindowHandler.GetLocalizedString(closeButton.Tag.ToString());
            closeButton.Content = sButtonText;

            // AccessText parses the underscore access key marker. For example, "_Close" gives the
            // accelerator key "C".
            AccessText closeText = new AccessText();
            closeText.Text = sButtonText;
            string accessKey = closeText.AccessKey + "";

            AutomationProperties.SetName(closeButton, sButtonText);
            AutomationProperties.SetAcceleratorKey(closeButton, accessKey);
        }

        #endregion
    }

}
