/*
 * Leaf data element for one spooler job. It holds the document name and raw status given at
 * construction, plus a localized status and an icon description that a visitor such as
 * StringTranslator fills in later.
 */
using System;

using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class JobNode: IRBDataElement
    {
        public JobNode(String sJobID, String sDocName, String sStatus) 
        {
            m_node = nodeType.kJobNode;
            m_sID = sJobID;
            m_sDocumentName = sDocName;
            m_sJobStatus = sStatus;
            // The localized status starts as the raw status, so a job whose status has no resource
            // string still shows the raw text.
            m_sLocalizedJobStatus = sStatus;
        }


        #region IRBDataElement Members

        /// <summary>
        /// A leaf has no children, so Accept returns the visitor's result directly, or FAILURE when
        /// the visitor is null.
        /// </summary>
        public  override int Accept(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                ret = visitor.ProcessJobNode(this);
            }

            return ret;
        }

        #endregion

        #region public
        public String GetDocumentName()
        {
            return m_sDocumentName;
        }
        public String GetJobStatus()
        {
            return m_sJobStatus;
        }
        public String GetIconDesc()
        {
            return m_sIconDesc;
        }
        public String GetLocalizedJobStatus()
        {
            return m_sLocalizedJobStatus;
        }
        public void SetLocalizedJobStatus(String sJobStatus)
        {
            m_sLocalizedJobStatus = sJobStatus;
        }
        public void SetIconDesc(String sIconDesc)
        {
            m_sIconDesc = sIconDesc;
        }
        #endregion

        #region private
        private String m_sDocumentName = "";
        private String m_sJobStatus = "";
        /// <summary>
        /// Stays empty until SetIconDesc is called, usually by StringTranslator.ProcessJobNode.
        /// </summary>
        private String m_sIconDesc = "";

        private String m_sLocalizedJobStatus = "";

        #endregion
    }

}
