using System.Collections.Generic;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class WarningRootNode : CompositeNode
    {
        public WarningRootNode(string sID, string sDesc, Dictionary<string, IRBDataElement> alertList)
            : base(sID, sDesc, nodeType.kWarningRootNode, alertList)
        {
        }

        public override int Accept(IRBVisitor visitor)
        {
            int result = -1;
            if (null != visitor)
            {
                result = visitor.ProcessWarnRootNode(this);
                if (0 == result)
                    ProcessChildNode(visitor);
            }
            return result;
        }
    }
}
