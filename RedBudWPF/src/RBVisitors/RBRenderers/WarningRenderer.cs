/*
 * Adds one warning as a table row in the same way as the alert renderer: after the base
 * StatusRenderer render succeeds, it appends a row with a 6% icon column and a 94% text column to
 * the inherited m_devTable. Ids use the Warn, WarningImageIcon and WrnName prefixes. Their numbers
 * come from m_share.AlertNo, the counter that alert rows also advance, so alerts and warnings
 * rendered into one table get consecutive row indexes.
 */
using RedBudWPF.RedBudUI;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;

namespace RedBudWPF.RBVisitors.RBRenderers
{
    class WarningRenderer : StatusRenderer
    {
        public WarningRenderer(CommonShare share, RedbudWindow window) :
            base(share, window)
        {
        }

        public override int Render(IRBDataElement element)
        {
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            // A null element returns RB_ERROR without building anything.
            WarningNode warnData = (WarningNode)element;

            if (warnData != null)
            {
                iRC = base.Render(element);

                if (iRC == RedBudWPF.ErrorResource.RBErrors.NO_ERROR)
                {
                    // With AlertNo 4, the row is "WarnRow4" at index 4, with columns "WarnCol40"
                    // and "WarnCol41".
                    RBUIRowProp rowProp = new
                           RBUIRowProp("WarnRow" + m_share.AlertNo,
                           m_share.AlertNo, 30, "px", "");

                    RBUIColProp colProp = new
                           RBUIColProp("WarnCol" + m_share.AlertNo + "0",
                           0, 6, "%");

                    RBUIColProp textColProp = new
                           RBUIColProp("WarnCol" + m_share.AlertNo + "1",
                           1, 94, "%");

                    RBUIImageProp imgProp = new
                           RBUIImageProp("WarningImageIcon" + m_share.AlertNo,
                           20, 20, "WarningImageIcon", null);

                    imgProp.setToolTips(warnData.GetIconDesc());

                    RBUITextProp textblockProp = new
                           RBUITextProp("WrnName" + m_share.AlertNo,
                           -1, -1, warnData.GetName(), new RBMargin(3, 0, 0, 0), true);

                    textblockProp.setTextWrapping();

                    //For Accessibility
                    if (m_share.AlertNo == 0)
                    {
                        // Only the row at counter 0, whether alert or warning, takes the default
                        // focus.
                        textblockProp.setDefaultFocus();
                    }

                    // Check for hotlink properties
                    if (warnData.IsHyperLink() == true)
                    {
                        textblockProp.setActionData(warnData.GetActionXml());
                        textblockProp.setClickHandler(
                           new handler_func(m_window.LinkEventHandler));
                    }

                    if (warnData.IsHotkeyEnabled())
                    {
                        textblockProp.EnableHotKey(warnData.GetHotKey());
                    }

                    // Add img and textblock to column.
                    colProp.AddChild(imgProp);
                    textColProp.AddChild(textblockProp);

                    // Add column to row.
                    rowProp.AddChild(colProp);
                    rowProp.AddChild(textColProp);

                    // Add row to table.
                    m_devTable.AddChild(rowProp);

                    // Advanced only after a successful base render, which keeps the row indexes
                    // free of gaps.
                    m_share.AlertNo = m_share.AlertNo + 1;
                }
            }

            return iRC;
        }
    }

}
