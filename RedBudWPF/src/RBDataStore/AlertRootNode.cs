using System;
using System.Collections.Generic;

namespace RedBudWPF.RBDataStore
{
    /*
     *  CompositeNode for holding a collection of Alerts
     *  that appear under the Jobs tab.
     */
    class AlertRootNode : CompositeNode
    {
        public AlertRootNode(String sID, String sDesc,
                             Dictionary<String, IRBDataElement> alertList)
            : base(sID, sDesc, RBVisitors.nodeType.kAlertRootNode, alertList)
        {
        }

        /// <summary>
        /// The root is handed to the visitor first; its alert children are visited only if that
        /// returns NO_ERROR. A null visitor gives RB_ERROR.
        /// </summary>
        public override int Accept(RBVisitors.IRBVisitor visitor)
        {
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            if (visitor != null)
            {
                iRC = visitor.ProcessAlertRootNode(this);
                if (iRC == RedBudWPF.ErrorResource.RBErrors.NO_ERROR)
                {
                    // The alert root node has to process all alert nodes.
                    iRC = ProcessChildNode(visitor);
                }
            }

            return iRC;
        }
    }
}
