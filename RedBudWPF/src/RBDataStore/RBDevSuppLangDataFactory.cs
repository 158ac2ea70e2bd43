using System;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class RBDevSuppLangDataFactory : IDataFactory
    {
        #region IDataFactory Members

        public IRBDataElement Parse(XmlNode dataNode)
        {
            RBDevSuppLangNode Node = null;
            XmlAttributeCollection attrs = null;
            if (dataNode != null)
            {
                try
                {
                    String printobj = "";
                    XmlNode DevSuppLangList = dataNode.SelectSingleNode("descendant::DevSuppLanguageList");
                    if (DevSuppLangList != null)
                    {
                        attrs = DevSuppLangList.Attributes;
                        if (attrs != null)
                        {
                            XmlNode prnObj = attrs.GetNamedItem("printer");
                            if (prnObj != null)
                            {
                                printobj = prnObj.Value;
                            }
                        }
                    }
                    Node = new RBDevSuppLangNode(printobj);

                    XmlNode LangIds = dataNode.SelectSingleNode("descendant::LanguageIds");
                    XmlNodeList nodes = LangIds.ChildNodes;
                    String Id = "";
                    String Val = "";
                    XmlNode id = null;

                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            attrs = node.Attributes;
                            if (attrs != null)
                            {
                                id = attrs.GetNamedItem("id");
                                if (id != null)
                                {
                                    Id = id.InnerText;
                                    Val = node.InnerText;

                                    Node.SetDevLangId(Id, Val);
                                }
                            }
                        }
                    }
                }
                catch (Exception e){}
            }
            return Node;
        }
        #endregion
    }
}
