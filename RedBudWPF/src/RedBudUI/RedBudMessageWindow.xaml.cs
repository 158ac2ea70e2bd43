using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RedBudWPF.RBDataStore;
using System.Windows.Interop;
using RedBudWPF.RedBudUI.UICommands;

namespace RedBudWPF.RedBudUI
{
    /// <summary>
    /// Interaction logic for RedBudMessageWindow.xaml
    /// </summary>
    public partial class RedBudMessageWindow : RedbudWindow
    {
        public RedBudMessageWindow(RBWindowHandler rbWndHandler, String sUniqueId)
        {
            m_closed = false;
            // Store the UICallback, this window object will use
            // it later to talk to the managed side of the
            // win32 bridge.
            m_rbWindowHandler = rbWndHandler;
            m_sUniqueID = sUniqueId;

            //Register the window to the Window Manager
            RegisterWindow(m_sUniqueID);

            InitializeComponent();
        }

        // If the CardService wishes to close (cancel) the dialog
        // then it will post a message to the managed code. The
        // managed code will close this form manually.
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {            
            //Unregister the window from the Window Manager
            UnRegisterWindow(m_sUniqueID);            
        }


        // Must be overridden by child in order to display window properly.
        public override void
            ShowRBDialog(Boolean bWndStateMaximized, Boolean bIsTesting = false)
        {
            if (bIsTesting) return;
            // Check what needs to be shown in the dialog
            SetDialogInfo();

            // Steal the focus and show
            this.Activate();
            // Modal: ShowDialog blocks until one of the buttons closes the window.
            this.ShowDialog();                         
        }


        // Set up the title, image, text, etc, of the dialog for us to display
        private void SetDialogInfo()
        {
            if (m_datastore != null)
            {
                RBMessageNode confirmationMessageDetails =
                    (RBMessageNode)m_datastore.GetElement(DataElementName.RBMessageDetailsTagName);
                MessageTitle.Text = confirmationMessageDetails.GetMessageTitle();
                MessageDetails.Text = confirmationMessageDetails.GetMessageDetails();
            }
            // Each button's Tag holds the string ID of its caption. An ID missing from the table
            // gives an empty caption.
            String CancelText = m_rbWindowHandler.GetLocalizedString(CancelButton.Tag.ToString());
            CancelButton.Content = CancelText;
            String RetryText = m_rbWindowHandler.GetLocalizedString(RetryButton.Tag.ToString());
            RetryButton.Content = RetryText;
        }
        
        // Handler for clicking the Cancel button
        void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {          
            // OnClosing unregisters the same key again during Close. Removing an absent key does
            // nothing, so the repeat is harmless.
            UnRegisterWindow(m_sUniqueID);  
            Close();
            
            RBMessageNode confirmationMessageDetails =
                (RBMessageNode)m_datastore.GetElement(DataElementName.RBMessageDetailsTagName);
                // Cancel sends the "BlankMtmnUrl" entry of the message node. Retry sends its
                // "ActionString" entry. Either is sent after the window has closed.
                String sActionString = confirmationMessageDetails.GetMessageData("BlankMtmnUrl");

                TakeAction(sActionString);            

        }       

        // Handler for clicking the Retry button
        void OnRetryButtonClick(object sender, RoutedEventArgs e)
        {          
            UnRegisterWindow(m_sUniqueID);  
            Close();

            RBMessageNode confirmationMessageDetails =
                (RBMessageNode)m_datastore.GetElement(DataElementName.RBMessageDetailsTagName);
                // Closing from the title bar runs only OnClosing, which sends neither of these
                // actions.
                String sActionString = confirmationMessageDetails.GetMessageData("ActionString");

                TakeAction(sActionString);            

        }
    }
}
