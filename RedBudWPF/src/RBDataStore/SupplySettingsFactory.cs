using System;
using System.Xml;
using System.Collections.Generic;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class SupplySettingsFactory : IDataFactory
    {
        public SupplySettingsFactory()
        {
        }
        public IRBDataElement Parse(XmlNode dataNode)
        {
            // Stays null, and is returned null, when dataNode is null or when anything in the try
            // throws.
            ButtonRootNode root = null;
            if (dataNode != null)
            {
                try
                {
                    string sDesc = dataNode.Name;
                    Dictionary<string, IRBDataElement> elementList = new Dictionary<string, IRBDataElement>();
                    XmlNodeList children = dataNode.ChildNodes;
                    if (children != null)
                    {
                        foreach (XmlNode child in children)
                        {
                            // Comment, text and whitespace nodes are skipped, so only element
                            // children produce buttons.
                            if (child.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }
                            string id = "", visibility = "", sActionType = "";
                            string sActionName = "", sActionParam = "";
                            string sAdditionalParam = "", sdesc = "";
                            // Both attribute lookups are optional, and a missing one leaves its
                            // string empty.
                            XmlAttributeCollection attributes = child.Attributes;
                            if (attributes != null)
                            {
                                XmlNode xmlId = attributes.GetNamedItem("id");
                                if (xmlId != null)
                                {
                                    id = xmlId.Value;
                                }
                                XmlNode xmlVisAttr = attributes.GetNamedItem("visibility");
                                if (xmlVisAttr != null)
                                {
                                    visibility = xmlVisAttr.Value;
                                }
                            }
                            // descendant:: searches at any depth below the child and takes the
                            // first match in document order.
                            XmlNode xmlActionName = child.SelectSingleNode("descendant::ActionName");
                            if (xmlActionName != null)
                            {
                                sActionName = xmlActionName.InnerText;
                            }
                            XmlNode xmlActionType = child.SelectSingleNode("descendant::ActionType");
                            if (xmlActionType != null)
                            {
                                sActionType = xmlActionType.InnerText;
                            }
                            XmlNode xmlDesc = child.SelectSingleNode("descendant::Desc");
                            if (xmlDesc != null)
                            {
                                sdesc = xmlDesc.InnerText;
                            }
                            // Collects every ActionParam descendant. The first one's text becomes
                            // the action parameter, and all the texts are joined by semicolons
                            // into the additional parameter. Example: texts "a", "b", "c" give
                            // sActionParam "a" and sAdditionalParam "a;b;c". A single "a" gives
                            // "a" for both.
                            XmlNodeList actionParamNodes = child.SelectNodes("descendant::ActionParam");
                            if ((actionParamNodes != null) && actionParamNodes.Count>0)
                            {
                                sActionParam = actionParamNodes.Item(0).InnerText;
                                int index = 0;
                                foreach (XmlNode actionParamNode in actionParamNodes)
                                {
                                    sAdditionalParam = sAdditionalParam + actionParamNode.InnerText;
                                    index++;
                                    // The separator is added only while items remain, so the
                                    // joined string never ends with a semicolon.
                                    if(index < actionParamNodes.Count)
                                        sAdditionalParam = sAdditionalParam +";";
                                }
                            }
                            ButtonNode childNode = new ButtonNode(id, visibility, sActionType, sActionName, sdesc, sActionParam, sAdditionalParam);
                            // Buttons are keyed by id. Two children with the same id, or two
                            // without an id (both ""), make Add throw, and the catch then returns
                            // null for the whole element.
                            elementList.Add(id, childNode);
                        }
                    }
                    // The element's tag name is the root's first argument and an empty string its
                    // second.
                    root = new ButtonRootNode(sDesc, "", elementList);
                }
                catch (System.Exception)
                {
                }
            }
            return root;
        }
    }

    /// <summary>
    /// Read-only holder for about-dialog text. Its four strings are set once in the constructor and
    /// returned unchanged by the getters.
    /// </summary>
    class RBAboutDataNode : IRBDataElement
    {
        private string m_sAbtDlgTitle = "";
        private string m_sAbtAppName = "";
        private string m_sVersion = "";
        private string m_sAbtAppCopyright = "";
        public RBAboutDataNode(string sTitle, string sAbtAppName, string sVersion, string sAbtCopyright)
        {
            m_sAbtDlgTitle = sTitle;
            m_sAbtAppName = sAbtAppName;
            m_sVersion = sVersion;
            m_sAbtAppCopyright = sAbtCopyright;
            // Marks this element as the about-details node type.
            m_node = nodeType.kAboutDetailsNode;
        }
        public string GetAboutDialogTitle()
        {
            return m_sAbtDlgTitle;
        }
        public string GetAboutApplicationName()
        {
            return m_sAbtAppName;
        }
        public string GetAboutApplicationCopyright()
        {
            return m_sAbtAppCopyright;
        }
        public string GetApplicationVersion()
        {
            return m_sVersion;
        }
    }

}
