/*
 * Closes the window stored in the command info and clears that reference, always returning
 * SUCCESS.
 */
using System;

namespace RedBudWPF.RedBudUI.UICommands 
{
    public class DisposeWindowCmd : IUICommand 
    {
        #region public

        public DisposeWindowCmd()
        {

        }

        #endregion
        #region IUICommand Members

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            if (cmdInfo != null)
            {
                RedbudWindow rbWindow = cmdInfo.GetRedudWindow();
                if (rbWindow != null)
                {
                    // Dispatcher.Invoke runs the close on the window's own thread and blocks until
                    // it finishes, so Execute may be called from another thread and the window is
                    // closed by the time it returns.
                    rbWindow.Dispatcher.Invoke((Action)delegate
                    {
                        rbWindow.Close();
                        rbWindow = null;
                        // Clearing the stored window makes later commands that read GetRedudWindow
                        // see none and skip their work.
                        cmdInfo.SetRedudWindow(null);
                    }
                    );
                }
            }
            return RedBudAPIConstants.SUCCESS;
        }

        #endregion
    }
}
