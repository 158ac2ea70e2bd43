/*
 * Leaf that holds the address, subject and body of a supply-order e-mail, all set once in the
 * constructor. Its type stays kUnknownNode and its ID stays "". With no Accept of its own, a
 * visitor passes over it and gets SUCCESS.
 */
using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  The supply order e-mail shown to the user (tag EmailInfo).
     */
    class SupplyEmailNode : IRBDataElement
    {
        private String m_sEmailAddress = "";
        private String m_sEmailSubject = "";
        private String m_sEmailBody = "";

        public SupplyEmailNode(String sAddress, String sSubject, String sBody)
        {
            m_node = nodeType.kUnknownNode;
            m_sEmailAddress = sAddress;
            m_sEmailSubject = sSubject;
            m_sEmailBody = sBody;
        }

        public String GetEmailAddress()
        {
            return m_sEmailAddress;
        }

        public String GetEmailSubject()
        {
            return m_sEmailSubject;
        }

        public String GetEmailBody()
        {
            return m_sEmailBody;
        }
    }
}
