/*
 * Leaf node that carries the identifying strings of a printer; the constructor fixes them all and
 * the getters only read them. It has no Accept of its own, so a visitor walking the tree passes
 * over it and gets SUCCESS, and code has to read it directly.
 */
using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  The printer a document is about (tag PrinterInfo).
     */
    class PrinterInfoNode : IRBDataElement
    {
        private String m_sUniqueID = "";
        private String m_sPrintObjectName = "";
        private String m_sHardwareName = "";
        private String m_sModelName = "";
        private String m_sVendorName = "";

        public PrinterInfoNode(String sNodeName, String sUniqueID, String sPrintObjName,
                               String sHardwareName, String sModelName, String sManufacturer)
        {
            m_node = nodeType.kPrnInfoNode;
            // The node name serves as both ID and description, while the display name stays ""
            // because this constructor never sets it.
            m_sID = sNodeName;
            m_sDesc = sNodeName;
            m_sUniqueID = sUniqueID;
            m_sPrintObjectName = sPrintObjName;
            m_sHardwareName = sHardwareName;
            m_sModelName = sModelName;
            // The manufacturer argument is the value GetVendorName returns.
            m_sVendorName = sManufacturer;
        }

        #region Apis

        public String GetUniqueID()
        {
            return m_sUniqueID;
        }

        public String GetPrintObjectName()
        {
            return m_sPrintObjectName;
        }

        public String GetHardwareName()
        {
            return m_sHardwareName;
        }

        public String GetModelName()
        {
            return m_sModelName;
        }

        public String GetVendorName()
        {
            return m_sVendorName;
        }

        #endregion
    }
}
