/*
 * Builds a device-supported-language node from an XML fragment: the first DevSuppLanguageList
 * descendant supplies the printer name, and each child of the first LanguageIds descendant that
 * carries an id attribute adds one id-to-name pair. Exceptions are swallowed, so a caller gets
 * either null or a node holding whatever was read before the failure.
 */
using System;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class RBDevSuppLangDataFactory : IDataFactory
    {
        #region IDataFactory Members

        public IRBDataElement Parse(XmlNode dataNode)
        {
            RBDevSuppLangNode langNode = null;
            XmlAttributeCollection attrs = null;
            if (dataNode != null)
            {
                try
                {
                    // Stays empty when the list element or its printer attribute is absent, so the
                    // node is still created.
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
                    langNode = new RBDevSuppLangNode(printobj);

                    XmlNode LangIds = dataNode.SelectSingleNode("descendant::LanguageIds");
                    // With no LanguageIds element this dereference throws, and the catch below
                    // leaves the node with its printer name but no languages.
                    XmlNodeList nodes = LangIds.ChildNodes;
                    String sLangId = "";
                    String sLangName = "";
                    XmlNode idAttr = null;

                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            attrs = node.Attributes;
                            // Text and comment children have no attributes and are skipped.
                            if (attrs != null)
                            {
                                idAttr = attrs.GetNamedItem("id");
                                if (idAttr != null)
                                {
                                    sLangId = idAttr.InnerText;
                                    sLangName = node.InnerText;

                                    // A repeated id overwrites the earlier name, so the last
                                    // occurrence wins.
                                    langNode.SetDevLangId(sLangId, sLangName);
                                }
                            }
                        }
                    }
                }
                catch (Exception e){}
            }
            return langNode;
        }
        #endregion
    }
}
