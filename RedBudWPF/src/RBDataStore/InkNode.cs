using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  One ink of the supplies tab: its id (also the key of its gauge
     *  image) and its level 0..100, or NODATA_INT when unknown.
     */
    class InkNode : IRBDataElement
    {
        private int m_iInkStatus = RedBudAPIConstants.NODATA_INT;

        public InkNode(String sInkID, int iInkStatus)
        {
            m_node = nodeType.kSupplyInkNode;
            m_sID = sInkID;
            // The shown name starts as the id until SetName replaces it.
            m_sTranslatedName = sInkID;
            m_iInkStatus = iInkStatus;
        }

        public override int Accept(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                // A leaf makes one visitor call and returns its result. FAILURE comes back only
                // for a null visitor.
                ret = visitor.ProcessSupplyInkNode(this);
            }
            return ret;
        }

        public int GetInkStatus()
        {
            return m_iInkStatus;
        }
    }
}
