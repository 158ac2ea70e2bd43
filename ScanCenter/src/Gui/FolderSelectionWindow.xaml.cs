using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Win32;
using Calterel.Gui.Common;

namespace Calterel.Gui
{
    /// <summary>
    /// Save-location dialog: edits the folder and the show-before-saving choice of the
    /// framework's save settings (MODULE_REVIEW.GetSaveSettings) and stores them back; a cancel
    /// stores "", so that the next GetSaveSettings answers "".
    /// </summary>
    public partial class FolderSelectionWindow : UserControl, IPopupDialog
    {
        #region Fields

        //The IController interface for sending commands to Core.
        private IController controller_;

        //The IPopupContainer interface for actions about popup window.
        private IPopupContainer mainContainer_;

        //The event id of this page
        private string eventId_ = "";

        //The save settings handed back when the page closes ("" = cancelled).
        private string dialogData_ = "";

        //The save settings as read from Core, wrapped in <root>.
        private XElement settings_;

        #endregion

        /// <summary>
        /// Initialize the FolderSelectionWindow.
        /// </summary>
        /// <param name="mainContainer">The IPopupContainer interface of the Main window.</param>
        /// <param name="controller">The IController interface for sending commands to Core.</param>
        /// <param name="eventId">The id of the event to trigger when the page closes.</param>
        /// <param name="extraData">Not used.</param>
        public FolderSelectionWindow(IPopupContainer mainContainer, IController controller,
            string eventId, string extraData)
        {
            InitializeComponent();
            mainContainer_ = mainContainer;
            controller_ = controller;
            eventId_ = eventId;

            string saveSettings = controller_.Invoke("invokeFwApi", "MODULE_REVIEW.GetSaveSettings", "") as string;
            // Wrapping in <root> lets a settings string of several sibling elements, or an empty
            // or null one, parse as one document. Malformed text throws here.
            settings_ = XElement.Parse("<root>" + (saveSettings ?? "") + "</root>");
            // A missing element reads as an empty folder.
            directory_Textbox.Text = (string)settings_.Element("directory") ?? "";
            // Only the exact text True checks the box. ok_Click writes bool.ToString(), which
            // gives True, so the value round-trips.
            showFileSave_Checkbox.IsChecked = ((string)settings_.Element("showFileSave") ?? "").Equals("True");
        }

        /// <summary>
        /// Set the title of the page.
        /// </summary>
        public string Title
        {
            set { txtTitle.Content = value; }
        }

        private void browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFolderDialog dialog = new OpenFolderDialog();
            // The dialog starts in the typed folder only if that folder exists.
            if (Directory.Exists(directory_Textbox.Text))
            {
                dialog.InitialDirectory = directory_Textbox.Text;
            }
            if (dialog.ShowDialog(mainContainer_.PopupWindow) == true)
            {
                directory_Textbox.Text = dialog.FolderName;
            }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            settings_.SetElementValue("directory", directory_Textbox.Text);
            settings_.SetElementValue("showFileSave", (showFileSave_Checkbox.IsChecked == true).ToString());
            // Concatenating the child nodes drops the <root> wrapper again. Elements other than
            // these two are handed back unchanged.
            dialogData_ = string.Concat(settings_.Nodes());
            controller_.Invoke("invokeFwApi", "MODULE_REVIEW.SetSaveSettings", dialogData_);
            mainContainer_.CloseContainer();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            // An empty dialogData_ marks the cancel for TriggerCallback.
            dialogData_ = "";
            mainContainer_.CloseContainer();
        }

        #region IPopupDialog interface

        public void OnFrameworkCallback(string cmdId, string data)
        {
        }

        public void SetParent(Window parent)
        {
        }

        public string DialogName
        {
            get { return eventId_; }
        }

        public bool TriggerCallback()
        {
            // The OK path already stored the settings in ok_Click, so only a cancel needs storing
            // here.
            if (dialogData_.Length == 0)
            {
                // cancelled: the framework answers the next GetSaveSettings with ""
                controller_.Invoke("invokeFwApi", "MODULE_REVIEW.SetSaveSettings", "");
            }
            // eventId_ is also the DialogName, the key under which the host may keep this popup.
            mainContainer_.OnClosePopup(eventId_, dialogData_, "");
            return true;
        }

        public bool OnPopupLoaded()
        {
            directory_Textbox.Focus();
            return true;
        }

        public void ShowHelp()
        {
        }

        #endregion
    }
}
