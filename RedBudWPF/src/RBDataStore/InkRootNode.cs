/*
 * Composite node for the ink supply list. Its Accept lets the visitor handle this root first and
 * visits the child ink nodes only when that call returns SUCCESS.
 */
using System;
using System.Collections.Generic;

using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class InkRootNode : CompositeNode
    {
        public InkRootNode(String sID, string sDesc, Dictionary<String, IRBDataElement> inkList)
            : base(sID, sDesc, nodeType.kSupplyInkRootNode, inkList)
        {
        }
        public  override int Accept(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
               ret = visitor.ProcessSupplyInkRootNode(this);
               // A FAILURE or NO_STATUS result from the visitor skips every child, and that same
               // result is what Accept returns.
               if (ret == RedBudAPIConstants.SUCCESS)
                {
                    ProcessChildNode(visitor);
                }

            }
            return ret;
        }
    }
}
