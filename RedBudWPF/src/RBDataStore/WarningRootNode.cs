/*
 * A composite node for warnings whose Accept has the visitor process the root first and descends
 * into the child warnings only when that call returns 0.
 */
using System.Collections.Generic;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class WarningRootNode : CompositeNode
    {
        public WarningRootNode(string sID, string sDesc, Dictionary<string, IRBDataElement> warningList)
            : base(sID, sDesc, nodeType.kWarningRootNode, warningList)
        {
        }

        public override int Accept(IRBVisitor visitor)
        {
            int result = RedBudAPIConstants.FAILURE;
            if (null != visitor)
            {
                result = visitor.ProcessWarnRootNode(this);
                // A non-zero visitor result skips the children and is returned as is; a null
                // visitor returns FAILURE without visiting anything.
                if (0 == result)
                    ProcessChildNode(visitor);
            }
            return result;
        }
    }
}
