/*
 * Builds a SupplyEmailNode from an XML element by reading the text of its first EmailAddress,
 * EmailSubject and EmailBody descendants.
 */
using System;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class SupplyEmailDataFactory : IDataFactory
    {
        #region IDataFactory Members

        public IRBDataElement Parse(XmlNode dataNode)
        {
            SupplyEmailNode node = null;
            if(dataNode != null)
            {
                // Any exception during lookup or construction is swallowed, and the method then
                // returns null, as it does for a null input.
                try
                {
                    String strNodeName = dataNode.Name;
                    String strEmail = "";
                    String strSubject = "";
                    String strBody = "";
                    // descendant:: matches at any depth below dataNode, and SelectSingleNode
                    // returns the first match in document order. A missing element leaves its
                    // field as an empty string rather than failing.
                    XmlNode emailAddressNode = dataNode.SelectSingleNode("descendant::EmailAddress");
                    if(emailAddressNode!= null)
                    {
                        strEmail = emailAddressNode.InnerText;
                    }
                    XmlNode emailSubjectNode = dataNode.SelectSingleNode("descendant::EmailSubject");
                    if (emailSubjectNode != null)
                    {
                        strSubject = emailSubjectNode.InnerText;
                    }
                    XmlNode emailBodyNode = dataNode.SelectSingleNode("descendant::EmailBody");
                    if (emailBodyNode != null)
                    {
                        strBody = emailBodyNode.InnerText;
                    }
                    node = new SupplyEmailNode(strEmail, strSubject, strBody);
                }
                catch (Exception)
                {                    
                }
            }
            return node;
        }

        #endregion
    }
}
