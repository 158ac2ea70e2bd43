/*
 * Renderers that turn data nodes into a generated layout tree for the supply and device tabs.
 * SupplyTabRenderer builds the tab's base table: one row with a left column (40 share) and a right
 * column (60 share). The SupplyRenderer subclasses find that tab through CommonShare and work on
 * those two columns. Ink gauges go into the left column, and the button table and buttons go into
 * the right. The alert renderer records in CommonShare which inks it marked, so the warning
 * renderer skips them. Order matters: tab first, then button table before buttons, inks before
 * alerts or warnings, and alerts before warnings.
 */
using System;
using System.Collections.Generic;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.RedBudUI;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBVisitors.RBRenderers
{
    class SupplyTabRenderer : TabRenderer
    {
        public SupplyTabRenderer(CommonShare share) : base(share, "SupplyTab")
        {
        }

        /// <summary>
        /// Base rendering must succeed (0) first; its non-zero code is returned unchanged.
        /// </summary>
        public override int Render(IRBDataElement element)
        {
            int hRes = base.Render(element);
            if (0 == hRes)
            {
                RBUITableProp supplyTable = new RBUITableProp("SupplyTable", 380, 0, 1, 2,
                                                              new RBMargin(0, 5, 5, 5));

                RBUIRowProp supplyRow = new RBUIRowProp("SupplyRow0", 0);
                // Default unit "%" makes these star widths, so the ink area gets 40 parts and the
                // button area 60 parts of the row.
                RBUIColProp supplyCol0 = new RBUIColProp("SupplyCol00", 0, 40);
                RBUIColProp supplyCol1 = new RBUIColProp("SupplyCol01", 1, 60);
                // Row 0 holding column 0 then column 1 is the exact shape SupplyRenderer.Render
                // reads back by position.
                supplyRow.AddChild(supplyCol0);
                supplyRow.AddChild(supplyCol1);
                supplyTable.AddChild(supplyRow);
                m_tabItem.AddChild(supplyTable);

                return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            }
            return hRes;
        }
    }

    class DeviceTabRenderer : TabRenderer
    {
        public DeviceTabRenderer(CommonShare share)
            : base(share, "DeviceTab")
        {
        }

        /// <summary>
        /// Only DeviceStatus elements are accepted; any other element returns RB_ERROR without
        /// calling the base renderer.
        /// </summary>
        public override int Render(IRBDataElement element)
        {
            DeviceStatus devStatus = element as DeviceStatus;
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            if (null != devStatus)
            {
                hRes = base.Render(element);
                if (0 == hRes)
                {
                    // The total alert and warning count is stored in the shared state and also
                    // passed as a table dimension. For example, 3 alerts give a table created with
                    // 3 and 2 as its size arguments.
                    m_share.AlertCount = devStatus.GetTotalAlertWrnCount();
                    RBUITableProp deviceTable = new RBUITableProp("DeviceTable", 346, 0,
                                                                  m_share.AlertCount, 2, new RBMargin(0, 5, 0, 5));
                    deviceTable.setAlternateRowColor("#FFFFFF", "#EEEEEE");
                    m_tabItem.AddChild(deviceTable);
                    return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                }
            }
            return hRes;
        }
    }

    class SupplyRenderer : IRBRenderer
    {
        /// <summary>
        /// These column references are refreshed on every successful Render, so they always point
        /// into the current supply tab.
        /// </summary>
        protected CommonShare m_share;
        protected RBUIColProp m_supplyBaseCol0;
        protected RBUIColProp m_supplyBaseCol1;
        protected string m_supplyBaseTableId = "SupplyTable";
        protected string m_supplyButtonTableId = "SupplyButtonTable";

        public SupplyRenderer(CommonShare share)
        {
            m_share = share;
        }

        /// <summary>
        /// Locates the supply tab and caches its two base columns by position: tab child 0 is the
        /// table, table child 0 is the row, and row children 0 and 1 are the columns. A tab with
        /// another shape makes these casts fail. A null share or a missing tab returns RB_ERROR.
        /// </summary>
        public virtual int Render(IRBDataElement element)
        {
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (null != m_share)
            {
                RBUITabItemProp supplyTab = m_share.GetTab(nodeType.kSupplyRootNode);
                if (null != supplyTab)
                {
                    RBUITableProp supplyBaseTable = (RBUITableProp) (supplyTab.getChildElementAt(0));
                    RBUIRowProp supplyBaseRow = (RBUIRowProp) (supplyBaseTable.getChildElementAt(0));
                    m_supplyBaseCol0 = (RBUIColProp) (supplyBaseRow.getChildElementAt(0));
                    m_supplyBaseCol1 = (RBUIColProp) (supplyBaseRow.getChildElementAt(1));
                    hRes = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                }
            }

            return hRes;
        }
    }

    class SupplyButtonRootRenderer : SupplyRenderer
    {
        public SupplyButtonRootRenderer(CommonShare share) : base (share)
        {
        }

        /// <summary>
        /// Adds the button table as the right column's first child. SupplyButtonRenderer expects it
        /// there, so this must run before any button is rendered.
        /// </summary>
        public override int Render(IRBDataElement element)
        {            
            int hRes = base.Render(element);
            if (0 == hRes)
            {
                RBUITableProp suppButtonTable = new RBUITableProp(m_supplyButtonTableId, 190, 100, 3, 1,
                                                                  new RBMargin(3, 20, 0, 0));
                m_supplyBaseCol1.AddChild(suppButtonTable);
            }

            return hRes;
        }
    }

    class SupplyButtonRenderer : SupplyRenderer
    {
        /// <summary>
        /// Counts the buttons this instance has added. It gives each new button its row index and
        /// identifies the first button for default focus.
        /// </summary>
        private int m_buttonRenderedCount = 0;
        private RedbudWindow m_window;

        public SupplyButtonRenderer(CommonShare share, RedbudWindow window) : base (share)
        {
            try
            {
                // A window that is not a RedBudStatusWindow throws InvalidCastException and leaves
                // m_window null. Render then returns RB_ERROR for every button.
                m_window = (RedBudStatusWindow) window;
            }
            catch (Exception)
            {
                m_window = null;
            }
        }

        public override int Render(IRBDataElement element)
        {
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            ButtonNode buttonElem = element as ButtonNode;

            // Non-button elements, hidden buttons and a missing window all return RB_ERROR without
            // touching the layout.
            if (buttonElem != null &&
                null != m_window &&
                (buttonElem.IsButtonVisible()))
            {
                hRes = base.Render(element);
                if (0 == hRes)
                {
                    // Reset, because base success only means the columns were found; success now
                    // also requires the button table.
                    hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
                    IRBUIControlsProp container = m_supplyBaseCol1.getChildElementAt(0); // table button pannel
                    if (null != container)
                    {
                        var containerTable = (RBUITableProp) container;

                        // Row index equals the count so far, with height 33. The third visible
                        // button, for example, lands in row 2.
                        RBUIRowProp buttonRow = new RBUIRowProp(buttonElem.GetID() + "ButtonRow", m_buttonRenderedCount, 33);
                        RBUIColProp buttonCol = new RBUIColProp(buttonElem.GetID() + "ButtonCol", 0, 100);

                        RBUIButtonProp buttonControl = new RBUIButtonProp(buttonElem.GetID(), 190, 30, buttonElem.GetName(),
                                                                          m_window.ButtonEventHandler, null);
                        buttonControl.EnableHotKey(buttonElem.GetHotKey());
                        buttonControl.setActionData(buttonElem.GetActionXML());
                        // Only the first visible button rendered by this instance gets default
                        // focus.
                        if (0 == m_buttonRenderedCount)
                            buttonControl.setDefaultFocus();
                        buttonCol.AddChild(buttonControl);
                        buttonRow.AddChild(buttonCol);
                        containerTable.AddChild(buttonRow);
                        m_buttonRenderedCount++;
                        hRes = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                    }
                }
            }

            return hRes;
        }
    }

    class SupplyInkRenderer : SupplyRenderer
    {
        /// <summary>
        /// Fixed gauge geometry: 3 is the smallest bar height, 100 the background height, 29 the
        /// background width, and 4 each of the offsets used to place the bar.
        /// </summary>
        private double m_minHeight = 3;
        private double m_maxHeight = 100;
        private double m_bckGroundImgWidth = 29;
        private double m_topOffset = 4;
        private double m_misteryOffshet = 4;
        /// <summary>
        /// Number of gauges placed so far; it sets each new gauge's horizontal offset.
        /// </summary>
        private double m_renderedInkcount = 0;
        private double m_gaugeMaxHeight;
        private double m_inkBarWidth;
        private double m_inkBarTop;

        public SupplyInkRenderer(CommonShare share):base(share)
        {
            // Derived once: 100 − 2×4 = 92 is the tallest bar, and 29 − 4 = 25 is the bar width.
            m_gaugeMaxHeight = m_maxHeight - 2 * m_topOffset;
            m_inkBarWidth = m_bckGroundImgWidth - m_topOffset;
        }

        public override int Render(IRBDataElement element)
        {
            InkNode inkNode = element as InkNode;
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (inkNode != null)
            {
                hRes = base.Render(element);
                if (0 == hRes)
                {
                    // create a wrapper panel on top of supply base (supply base is a 2 col table panel)
                    RBMargin inkWapperBorderMargin = new RBMargin(m_renderedInkcount * 30 + 10, 0, 0, 0);
                    // Left margin is count×30+10, giving 10, 40 and 70 for the first three gauges.
                    // The table id, ink id plus "Table", is the key the alert and warning
                    // renderers search for in the left column.
                    RBUITableProp gauge = new RBUITableProp(inkNode.GetID() + "Table", m_bckGroundImgWidth,
                                                            125, 2, 1, inkWapperBorderMargin);
                    // Row 0 (height 20) later receives alert or warning icons; row 1 (height 80)
                    // holds the gauge images.
                    RBUIRowProp alertRow = new RBUIRowProp(inkNode.GetID() + "AlertRow", 0, 20);
                    RBUIRowProp gaugeRow = new RBUIRowProp(inkNode.GetID() + "GaugeRow", 1, 80);
                    RBUIColProp alertCol = new RBUIColProp(inkNode.GetID() + "AlertCol", 0, m_bckGroundImgWidth);
                    RBUIColProp gaugeCol = new RBUIColProp(inkNode.GetID() + "GaugeCol", 0, m_bckGroundImgWidth);
                    alertRow.AddChild(alertCol);
                    gaugeRow.AddChild(gaugeCol);

                    // put background image
                    RBUIImageProp backGround = new RBUIImageProp("InkBackgroundImg", m_bckGroundImgWidth, m_maxHeight, "InkBackgroundImg", null);
                    backGround.setToolTips(inkNode.GetDescription());
                    backGround.hideControl(true);

                    // put ink level indicator inside background image so that we can give boundary effect to the indicator
                    gaugeCol.AddChild(backGround);

                    gauge.AddChild(alertRow);
                    gauge.AddChild(gaugeRow);

                    // render the ink level

                    double height = inkNode.GetInkStatus();
                    // Status is a percentage of the 92-unit gauge: 50 gives 92×50/100 = 46, and
                    // NODATA_INT falls back to the minimum of 3.
                    double inkBarheight = height == RedBudAPIConstants.NODATA_INT ? m_minHeight : m_gaugeMaxHeight*height/100;

                    // Low levels still show a sliver: a status of 2 gives 1.84, which is raised to
                    // 3.
                    if (inkBarheight < m_minHeight)
                        inkBarheight = m_minHeight;

                    inkBarheight = Math.Round(inkBarheight, 0);
                    // Top = 100 − 4 − height − 4. For a height of 46 this is 46, and for 3 it is
                    // 89. Top plus height is always 92, so bars grow upward from a fixed bottom.
                    m_inkBarTop = m_maxHeight - m_topOffset - inkBarheight - m_misteryOffshet;
                    var inkWrapperMargin = new RBMargin(0, m_inkBarTop, 0, 0);
                    // The element's id serves as both the control id and the image key, so each
                    // ink's bar picture is selected by its id.
                    var inkBarImg = new RBUIImageProp(element.GetID(), m_inkBarWidth, inkBarheight, element.GetID(),
                                                        inkWrapperMargin);
                    inkBarImg.setToolTips(inkNode.GetDescription());
                    gaugeCol.AddChild(inkBarImg);
                    
                    m_supplyBaseCol0.AddChild(gauge);
                    // Incremented only after a successful render, so skipped or failed inks leave
                    // no gap in the spacing.
                    m_renderedInkcount++;
                }
            }
            
            return hRes;
        }
    }

    class SupplyAlertRenderer : SupplyRenderer
    {
        public SupplyAlertRenderer(CommonShare share) : base(share)
        {
        }

        public override int Render(IRBDataElement element)
        {
            AlertNode alertNode = element as AlertNode;
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (alertNode != null)
            {
                hRes = base.Render(element);
                if (0 == hRes)
                {
                    // Must run after the ink renderer: inks without a gauge table in the left
                    // column are skipped silently. Each matched ink gets an alert icon in its row
                    // 0, column 0.
                    List<string> inklist = alertNode.GetInkList();
                    foreach (string id in inklist)
                    {
                        string inkTableID = id + "Table";
                        RBUITableProp inkTable = (RBUITableProp) (m_supplyBaseCol0.getChildElement(inkTableID));
                        if (null != inkTable)
                        {
                            RBUIRowProp alertRow = (RBUIRowProp) (inkTable.getChildElementAt(0));
                            RBUIColProp alertCol = (RBUIColProp) (alertRow.getChildElementAt(0));
                            var alertIcon = new RBUIImageProp("AlertImageIcon", 20, 20, "AlertImageIcon", null);
                            alertIcon.setToolTips(alertNode.GetIconDesc());
                            alertCol.AddChild(alertIcon);
                            // Records the ink in shared state so SupplyWarningRenderer does not
                            // add a warning icon on top of this alert.
                            m_share.PlusSupplyAlertRendered(id);
                        }
                    }
                }
            }

            return hRes;
        }
    }

    class SupplyWarningRenderer : SupplyRenderer
    {
        public SupplyWarningRenderer(CommonShare share) : base(share)
        {
        }

        public override int Render(IRBDataElement element)
        {
            WarningNode warnNode = element as WarningNode;
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (warnNode != null)
            {
                hRes = base.Render(element);
                if (0 == hRes)
                {
                    List<string> inklist = warnNode.GetInkList();
                    foreach (string id in inklist)
                    {
                        // An ink that already shows an alert gets no warning icon; alert renderers
                        // must therefore run before this one.
                        if (!m_share.HasSupplyAlertAlreadyRendered(id))
                        {
                            string inkTableID = id + "Table";
                            // get the ink table container
                            RBUITableProp inkTable = (RBUITableProp) (m_supplyBaseCol0.getChildElement(inkTableID));
                            if (null != inkTable)
                            {
                                RBUIRowProp alertRow = (RBUIRowProp) (inkTable.getChildElementAt(0));
                                RBUIColProp alertCol = (RBUIColProp) (alertRow.getChildElementAt(0));
                                var alertIcon = new RBUIImageProp("WarningImageIcon", 20, 20, "WarningImageIcon", null);
                                alertIcon.setToolTips(warnNode.GetIconDesc());
                                alertCol.AddChild(alertIcon);
                            }
                        }
                    }
                }
            }
            return hRes;
        }
    }

    class CommFailAlertRenderer : SupplyRenderer
    {
        public CommFailAlertRenderer(CommonShare share) : base(share)
        {
        }

        public override int Render(IRBDataElement element)
        {
            // Like SupplyAlertRenderer but uses the "UnKnown" icon and records nothing in shared
            // state, so a later warning can still be added for these inks. All exceptions are
            // swallowed, and the current hRes is returned. An exception after the base call
            // succeeded therefore still returns 0.
            AlertNode alertNode = element as AlertNode;
            int hRes = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            try
            {
                if (alertNode != null)
                {
                    hRes = base.Render(element);
                    if (0 == hRes)
                    {
                        List<string> inklist = alertNode.GetInkList();
                        foreach (string id in inklist)
                        {
                            string inkTableID = id + "Table";
                            RBUITableProp inkTable = (RBUITableProp) (m_supplyBaseCol0.getChildElement(inkTableID));
                            if (null != inkTable)
                            {
                                RBUIRowProp alertRow = (RBUIRowProp) (inkTable.getChildElementAt(0));
                                RBUIColProp alertCol = (RBUIColProp) (alertRow.getChildElementAt(0));
                                var alertIcon = new RBUIImageProp("UnKnown", 20, 20, "UnKnown", null);
                                alertIcon.setToolTips(alertNode.GetIconDesc());
                                alertCol.AddChild(alertIcon);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return hRes;
        }
    }
}
