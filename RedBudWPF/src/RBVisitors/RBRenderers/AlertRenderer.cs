/*
 * Adds one alert as a table row. After the base StatusRenderer render succeeds, it builds a row
 * with a 6% icon column and a 94% text column and appends it to the inherited m_devTable. The
 * shared m_share.AlertNo counter supplies the row index and the suffix of every control id, and it
 * advances after each row is added. Warning rows use the same counter, so alerts and warnings
 * share one numbering.
 */
using RedBudWPF.RBDataStore;
using RedBudWPF.RedBudUI;
using RedBudWPF.RBUIWriter.RBUIControlProperties;


namespace RedBudWPF.RBVisitors.RBRenderers
{
    class AlertRenderer : StatusRenderer
    {
        public AlertRenderer(CommonShare share, RedbudWindow window) : 
                                    base(share, window)
        {
        }

        public override int Render(IRBDataElement element)
        {
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            // A null element returns RB_ERROR without touching the table.
            AlertNode alertData = (AlertNode) element;

            if (alertData != null)
            {
                iRC = base.Render(element);

                if (iRC == RedBudWPF.ErrorResource.RBErrors.NO_ERROR)
                {
                    // With AlertNo 2 this yields row "AlertRow2" at index 2 with a 30px height,
                    // columns "AlertCol20" and "AlertCol21", icon "AlertImageIcon2" and text
                    // "AlertName2".
                    RBUIRowProp rowProp = new
                           RBUIRowProp("AlertRow" + m_share.AlertNo,
                           m_share.AlertNo, 30, "px", "");

                    RBUIColProp colProp = new
                           RBUIColProp("AlertCol" + m_share.AlertNo + "0",
                           0, 6, "%");

                    RBUIColProp textColProp = new
                           RBUIColProp("AlertCol" + m_share.AlertNo + "1",
                           1, 94, "%");

                    RBUIImageProp imgProp = new
                           RBUIImageProp("AlertImageIcon" + m_share.AlertNo,
                           20, 20, "AlertImageIcon", null);

                    imgProp.setToolTips(alertData.GetIconDesc());

                    RBUITextProp textblockProp = new
                           RBUITextProp("AlertName" + m_share.AlertNo,
                           -1, -1, alertData.GetName(), new RBMargin(3, 0, 0, 0), true);

                    textblockProp.setTextWrapping();

                    //For Accessibility
                    if (m_share.AlertNo == 0)
                    {
                        // Only the row built at counter 0, whether alert or warning, takes the
                        // default focus.
                        textblockProp.setDefaultFocus();
                    }

                    // Check for hotlink properties
                    if (alertData.IsHyperLink() == true)
                    {
                        // Hyperlink alerts carry their action XML on the text block and route
                        // clicks to the window's LinkEventHandler.
                        textblockProp.setActionData(alertData.GetActionXml());
                        textblockProp.setClickHandler(
                           new handler_func(m_window.LinkEventHandler));
                    }

                    if (alertData.IsHotkeyEnabled())
                    {
                        textblockProp.EnableHotKey(alertData.GetHotKey());
                    }

                    // Add img and textblock to column.
                    colProp.AddChild(imgProp);
                    textColProp.AddChild(textblockProp);
                    
                    // Add column to row.
                    rowProp.AddChild(colProp);
                    rowProp.AddChild(textColProp);

                    // Add row to table.
                    m_devTable.AddChild(rowProp);

                    // Advanced only when the base render succeeded, so failed alerts leave no gap
                    // in the row indexes.
                    m_share.AlertNo = m_share.AlertNo + 1;
                }
            }
            
            return iRC;
        }
    }
}
