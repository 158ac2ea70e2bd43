/*
 * Refreshes an existing window from the data store. It applies the dialog language and direction,
 * sets the title from the display name, passes the whole data store to the window and shows it
 * using the maximized flag and the command's testing flag. It returns NO_STATUS without touching
 * the window when the data store, the window or the window settings node is missing.
 */
using System;
using System.Windows;
namespace RedBudWPF.RedBudUI.UICommands
{
    class UpdateRedbudWindowCmd : IUICommand
    {
        #region public

        public UpdateRedbudWindowCmd()
        {

        }

        #endregion
        #region IUICommand Members

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            int ret = RedBudAPIConstants.NO_STATUS;

            if (cmdInfo != null)
            {
                RBDataStore.IRBDataElement dataStore = cmdInfo.GetDataStore();
                RedbudWindow rbWnd = cmdInfo.GetRedudWindow();

                // if window is exist,just update the data;
                if (dataStore != null && rbWnd != null)
                {
                    RBDataStore.WindowSettingsNode dlgSettingsNode = (RBDataStore.WindowSettingsNode)dataStore.GetElement(RBDataStore.DataElementName.DialogSettingsTagName);
                    if (dlgSettingsNode != null)
                    {
                        rbWnd.SetDlgLanguage(dlgSettingsNode.GetLanguage(), dlgSettingsNode.IsRTL());
                        String strText = dlgSettingsNode.GetDisplayName();

                        // In right-to-left layouts a left-to-right mark goes after the first ')'
                        // of the display name, as StringTranslator does for alert text; for
                        // example, 'Printer (USB)' becomes 'Printer (USB)' + mark.
                        if (dlgSettingsNode.IsRTL())
                        {
                            int index = -1;
                            string strRTLCharacter = "\u200E";

                            index = strText.IndexOf(")");
                            if (index != -1)
                            {
                                strText = strText.Insert(index + 1, strRTLCharacter);
                            }
                        }
                        rbWnd.SetDialogTitle(strText);
                        // The full data store is handed to the window, which reads whatever nodes
                        // it displays from it.
                        rbWnd.SetRBDialogData(dataStore);
                        // Showing comes last, after the language, title and data are set; the
                        // testing flag comes from the command info rather than the settings node.
                        rbWnd.ShowRBDialog(dlgSettingsNode.IsWindowMaximized(), cmdInfo.IsTesting());
                        ret = RedBudAPIConstants.SUCCESS;
                    }
                }
            }
            return ret;
        }

        #endregion
    }
}
