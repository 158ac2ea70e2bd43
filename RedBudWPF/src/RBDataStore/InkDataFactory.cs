/*
 * Builds an InkRootNode whose InkNodes are keyed by their id attribute, with each level parsed
 * from the element's trimmed text. Non-element children are skipped. A missing id gives the key
 * "", and a repeated id replaces the earlier ink because the indexer assigns rather than adds. A
 * null input or any exception gives null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Parses <InkStatus><Ink id="Black">45</Ink>...</InkStatus> into an
     *  InkRootNode of InkNodes. A level that is not a number is unknown.
     */
    class InkDataFactory : IDataFactory
    {
        public IRBDataElement Parse(XmlNode dataNode)
        {
            InkRootNode inkRootNode = null;

            if (dataNode != null)
            {
                try
                {
                    Dictionary<String, IRBDataElement> inkList = new Dictionary<String, IRBDataElement>();

                    foreach (XmlNode inkNode in dataNode.ChildNodes)
                    {
                        if (inkNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        String sID = "";
                        XmlNode inkID = inkNode.Attributes.GetNamedItem("id");
                        if (inkID != null)
                        {
                            sID = inkID.Value;
                        }

                        int iLevel;
                        // " 45 " gives 45, while "n/a" or empty text gives NODATA_INT (-1);
                        // numbers outside 0..100 are kept as given.
                        if (!Int32.TryParse(inkNode.InnerText.Trim(), out iLevel))
                        {
                            iLevel = RedBudAPIConstants.NODATA_INT;
                        }

                        inkList[sID] = new InkNode(sID, iLevel);
                    }

                    // The root's id is the tag name, and its description is empty.
                    inkRootNode = new InkRootNode(dataNode.Name, "", inkList);
                }
                catch (Exception)
                {
                }
            }

            return inkRootNode;
        }
    }
}
