/*
 * Visitor that renders the data tree into WPF tab items. Each Process method for a rendered node
 * type looks up the renderer registered for that type and returns its status. The status,
 * settings, alert-root, warn-root, ink-root and dialog-info visits report success without doing
 * any work. All renderers share one CommonShare, and ProcessDrawing draws every tab item in its
 * TabDict into the RBTabControl element through the UI writer. The window given to the constructor
 * reaches only the supply-button, alert and warning renderers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;

using RedBudWPF.RBDataStore;
using RedBudWPF.UIWriter;
using RedBudWPF.RedBudUI;
using RedBudWPF.RBVisitors.RBRenderers;

namespace RedBudWPF.RBVisitors
{
    class UIRenderer: IRBVisitor
    {
        /// <summary>
        /// Maps each node type to its renderer; filled once in the constructor with twelve entries
        /// and not changed anywhere in this class.
        /// </summary>
        Dictionary<nodeType, IRBRenderer> 
            m_rendererDict;
        IRBUIWriter 
            m_uiWriter;
        /// <summary>
        /// State shared by every renderer; ProcessDrawing reads the tab items from its TabDict.
        /// </summary>
        CommonShare
            m_share;
        /// <summary>
        /// Name of the element that the writer draws each tab item into.
        /// </summary>
        string 
            m_parentEl = "RBTabControl";

        /// <summary>
        /// Builds every renderer up front; Dictionary.Add would throw if a node type were added
        /// twice.
        /// </summary>
        public UIRenderer (IRBUIWriter writer, RedbudWindow window)
        {
            m_uiWriter = writer;
            m_rendererDict = new Dictionary<nodeType, IRBRenderer> ();
            m_share = new CommonShare ();
            m_rendererDict.Add (nodeType.kJobRootNode, new JobTabRenderer (m_share));
            m_rendererDict.Add (nodeType.kJobNode, new JobRenderer (m_share));
            m_rendererDict.Add (nodeType.kSupplyRootNode, new SupplyTabRenderer(m_share));
            m_rendererDict.Add (nodeType.kSupplyButtonRootNode, new SupplyButtonRootRenderer (m_share));
            m_rendererDict.Add (nodeType.kSupplyButtonNode, new SupplyButtonRenderer (m_share, window));
            m_rendererDict.Add (nodeType.kSupplyInkNode, new SupplyInkRenderer (m_share));
            m_rendererDict.Add (nodeType.kAlertWrnRootNode, new DeviceTabRenderer (m_share));
            m_rendererDict.Add (nodeType.kSupplyAlertNode, new SupplyAlertRenderer (m_share));
            m_rendererDict.Add (nodeType.kSupplyWarningNode, new SupplyWarningRenderer (m_share));
            m_rendererDict.Add (nodeType.kAlertNode, new AlertRenderer (m_share, window));
            m_rendererDict.Add (nodeType.kWarningNode, new WarningRenderer (m_share, window));
            m_rendererDict.Add (nodeType.kCommFailAlert, new CommFailAlertRenderer (m_share));
        }

        /// <summary>
        /// Root visits that have no renderer only report success.
        /// </summary>
        public int ProcessStatusRootNode (IRBDataElement element)
        { return (RedBudAPIConstants.SUCCESS); }

        public int ProcessSettingsRootNode (IRBDataElement element)
        { return (RedBudAPIConstants.SUCCESS); }

        /// <summary>
        /// The alert and warning root is rendered by the device tab renderer, not by an alert
        /// renderer.
        /// </summary>
        public int ProcessAlertWarnRootNode (IRBDataElement element)
        {
            int
               iStatus = RedBudAPIConstants.FAILURE;

            // The ContainsKey check keeps a missing renderer from throwing KeyNotFoundException;
            // in that case the visit reports FAILURE.
            if (m_rendererDict.ContainsKey (nodeType.kAlertWrnRootNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kAlertWrnRootNode];
                iStatus = renderer.Render (element);

            }
            return iStatus;
        }

        public int ProcessAlertRootNode (IRBDataElement element)
        { return (RedBudAPIConstants.SUCCESS); }

        public int ProcessAlertNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kAlertNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kAlertNode];
                iStatus = renderer.Render (element);

            }
            return iStatus;
        }

        public int ProcessWarnRootNode (IRBDataElement element)
        { return (RedBudAPIConstants.SUCCESS); }

        /// <summary>
        /// Uses kWarningNode for device warnings; supply warnings go through ProcessSupplyWarnNode
        /// with kSupplyWarningNode.
        /// </summary>
        public int ProcessWarnNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kWarningNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kWarningNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessSupplyRootNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyRootNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyRootNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessSupplyInkRootNode (IRBDataElement element)
        { return (RedBudAPIConstants.SUCCESS); }

        public int ProcessSupplyInkNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyInkNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyInkNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        /// <summary>
        /// A result of 0 from this renderer is what lets ButtonRootNode.Accept go on to visit the
        /// button children.
        /// </summary>
        public int ProcessSupplyButtonRootNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyButtonRootNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyButtonRootNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessSupplyButtonNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyButtonNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyButtonNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessSupplyAlertNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyAlertNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyAlertNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessSupplyWarnNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kSupplyWarningNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kSupplyWarningNode];
                iStatus = renderer.Render (element);
            }
            return iStatus;
        }

        public int ProcessJobRootNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kJobRootNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kJobRootNode];
                iStatus = renderer.Render (element);
            }

            return iStatus;
        }

        public int ProcessJobNode (IRBDataElement element)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (m_rendererDict.ContainsKey (nodeType.kJobNode) == true)
            {
                IRBRenderer
                    renderer = m_rendererDict[nodeType.kJobNode];
                iStatus = renderer.Render (element);
            }

            return iStatus;
        }

        public int ProcessDlgInfoNode (IRBDataElement element)
        { return RedBudAPIConstants.SUCCESS; }

        public int ProcessCommFailAlertNode (IRBDataElement element)
        {
            int 
                iStatus = RedBudAPIConstants.FAILURE;
            if (m_rendererDict.ContainsKey(nodeType.kCommFailAlert) == true)
            {
                IRBRenderer 
                    renderer = m_rendererDict[nodeType.kCommFailAlert];
                iStatus = renderer.Render(element);
            }
            return iStatus;
        }

        /// <summary>
        /// Starts as FAILURE when TabDict is empty, so drawing with no tab items reports failure;
        /// otherwise it starts as SUCCESS.
        /// </summary>
        public int ProcessDrawing (IRBDataElement element)
        {
            int
                iStatus = (m_share.TabDict.Count > 0) ? RedBudAPIConstants.SUCCESS : RedBudAPIConstants.FAILURE;

            foreach (KeyValuePair<nodeType, RBUIWriter.RBUIControlProperties.RBUITabItemProp> kvp in m_share.TabDict)
            {
                RBUIWriter.RBUIControlProperties.RBUITabItemProp
                    tabItem = kvp.Value;
                int
                    iDrawStatus = m_uiWriter.Draw(m_parentEl, tabItem);
                // Starting from 0, draw results of 0, 5 and 7 give 0, then 5, and 5 is kept while
                // the third tab is still drawn.
                if (iStatus == 0)
                {
                    iStatus = iDrawStatus;    // keep the first tab's failure, still draw the rest
                }
            }
            return iStatus;
        }
    }
}
