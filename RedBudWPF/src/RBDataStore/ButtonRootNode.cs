using System.Collections.Generic;

using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class ButtonRootNode : CompositeNode
    {
        public ButtonRootNode (string sID, string sDesc, Dictionary<string, IRBDataElement> alertList) :
            base (sID, sDesc, nodeType.kSupplyButtonRootNode, alertList)
        { }

        public override int Accept (IRBVisitor visitor)
        {
            int
                iStatus = -1;

            if (visitor != null)
            {
                iStatus = visitor.ProcessSupplyButtonRootNode(this);
                if (iStatus == 0)
                {
                    base.ProcessChildNode(visitor);
                }
            }

            return iStatus;
        }
    }
}
