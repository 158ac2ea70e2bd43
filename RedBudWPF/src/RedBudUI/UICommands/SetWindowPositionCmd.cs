/*
 * Places the stored window inside the primary screen's work area at the corner or center named by
 * the dialog settings. It shifts the window by a free slot number from the window handler, one
 * margin step per slot. Right-to-left settings swap Left and Right before the position is
 * computed. The final coordinates and the slot go to the window's SetDialogPosition.
 */
using System;
using System.Linq;
using System.Windows;

namespace RedBudWPF.RedBudUI.UICommands
{
    class SetWindowPositionCmd : IUICommand
    {
        #region public
        
        public SetWindowPositionCmd()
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
                if (rbWnd != null && dataStore != null)
                {
                    // parse position and arrange the window
                    RBDataStore.WindowSettingsNode dlgSettingsNode = (RBDataStore.WindowSettingsNode)dataStore.GetElement(RBDataStore.DataElementName.DialogSettingsTagName);
                    String strPos = "";
                    if (dlgSettingsNode != null)
                    {
                        strPos = dlgSettingsNode.GetDialogPosition();
                    }
                    // Slot 0 places the window exactly at the corner or center; with no window
                    // handler, every window uses slot 0.
                    int iFreeSlot = 0; // get free slot

                    if (wndHandler != null)
                    {
                        iFreeSlot = wndHandler.GetFreeSlotForWindow();
                    }

                    double dY = 0.0; 
                    double dX = 0.0;

                    double dWndHeight = rbWnd.Height;
                    double dWndWidth = rbWnd.Width;

                    double dWorkAreaWidth = SystemParameters.WorkArea.Width;
                    double dWorkAreaHeight = SystemParameters.WorkArea.Height;
                    double dWorkAreaTop = SystemParameters.WorkArea.Top;
                    double dWorkAreaBottom = SystemParameters.WorkArea.Bottom;
                    double dWorkAreaLeft = SystemParameters.WorkArea.Left;
                    double dWorkAreaRigth = SystemParameters.WorkArea.Right;
                    

                    // The step is a fifth of the window height and is applied on both axes; for
                    // example, a 300-high window in slot 2 moves 120 units from its corner.
                    double dMargin = dWndHeight/5 ;
                    
                    // Mirroring swaps one side only: 'BottomLeft' becomes 'BottomRight' and
                    // 'TopRight' becomes 'TopLeft', while 'Center' is unchanged.
                    if(dlgSettingsNode != null && dlgSettingsNode.IsRTL())
                    {
                        if(strPos.Contains("Left"))
                        {
                            strPos = strPos.Replace("Left","Right");
                        }
                        else if(strPos.Contains("Right"))
                        {
                            strPos = strPos.Replace("Right", "Left");
                        }
                    }
                    
                    // Example with work area bottom 1040 and right 1920, a 400x300 window and slot
                    // 1: the margin is 60, Y = 1040 − 300 − 60 = 680 and X = 1920 − 400 − 60 =
                    // 1460. Each further slot moves the window up and left by another 60.
                    if (strPos == "BottomRight")
                    {
                        dY = dWorkAreaBottom - dWndHeight - (dMargin*iFreeSlot);
                        dX = dWorkAreaRigth - dWndWidth - (dMargin*iFreeSlot);
                    }
                    else if (strPos == "BottomLeft")
                    {
                        dY = dWorkAreaBottom - dWndHeight - (dMargin * iFreeSlot);
                        // Left positions move right with each slot, and top positions move down,
                        // so slots always step inward from the corner.
                        dX = dWorkAreaLeft + (dMargin * iFreeSlot);
                    }
                    else if (strPos == "TopRight")
                    {
                        dY = dWorkAreaTop + (dMargin*iFreeSlot);
                        dX = dWorkAreaRigth - dWndWidth - (dMargin * iFreeSlot);
                    }
                    else if (strPos == "TopLeft")
                    {
                        dY = dWorkAreaTop + (dMargin * iFreeSlot);
                        dX = dWorkAreaLeft + (dMargin * iFreeSlot);
                    }
                    else if (strPos == "Center")
                    {
                        // Center also adds the slot offset, so each later window moves down and to
                        // the right of the centered spot.
                        dY = dWorkAreaTop + ((dWorkAreaHeight- dWndHeight) / 2.0) + (dMargin * iFreeSlot);
                        dX = dWorkAreaLeft + ((dWorkAreaWidth - dWndWidth) / 2.0) + (dMargin * iFreeSlot);
                    }

                    // Comparisons are exact and case-sensitive. An empty or unrecognized position
                    // string leaves X and Y at 0, and the slot is still passed along.
                    rbWnd.SetDialogPosition(dX,dY,iFreeSlot);

                    ret = RedBudAPIConstants.SUCCESS;
                }
            }
            return ret;
        }

        #endregion
    }
}
