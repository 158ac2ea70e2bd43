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
                try
                {
                    String strNodeName = dataNode.Name;
                    String strEmail = "";
                    String strSubject = "";
                    String strBody = "";
                    XmlNode someNode = dataNode.SelectSingleNode("descendant::EmailAddress");
                    if(someNode!= null)
                    {
                        strEmail = someNode.InnerText;
                    }
                    XmlNode someNode1 = dataNode.SelectSingleNode("descendant::EmailSubject");
                    if (someNode1 != null)
                    {
                        strSubject = someNode1.InnerText;
                    }
                    XmlNode someNode2 = dataNode.SelectSingleNode("descendant::EmailBody");
                    if (someNode2 != null)
                    {
                        strBody = someNode2.InnerText;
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
