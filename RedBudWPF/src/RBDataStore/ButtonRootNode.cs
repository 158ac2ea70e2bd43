/*
 * Data-tree node for the root of the supply buttons, built from a dictionary of button elements
 * that is handed to the composite base; a visitor handles this node first and only then, if that
 * succeeds, walks its children.
 */
using System.Collections.Generic;

using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class ButtonRootNode : CompositeNode
    {
        public ButtonRootNode (string sID, string sDesc, Dictionary<string, IRBDataElement> buttonList) :
            base (sID, sDesc, nodeType.kSupplyButtonRootNode, buttonList)
        { }

        public override int Accept (IRBVisitor visitor)
        {
            int
                iStatus = RedBudAPIConstants.FAILURE;

            if (visitor != null)
            {
                iStatus = visitor.ProcessSupplyButtonRootNode(this);
                // Children are visited only when the visitor returns 0 for this node, and their
                // results never change the status returned here.
                if (iStatus == 0)
                {
                    base.ProcessChildNode(visitor);
                }
            }

            return iStatus;
        }
    }
}
