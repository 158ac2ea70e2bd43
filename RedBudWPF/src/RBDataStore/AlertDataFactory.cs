/*
 * Turns the element children of an alerts XML node into AlertNodes and stores them under unique
 * keys in an AlertRootNode. For each child, the id, type, textNode and value attributes are read
 * through GetAttribute, and the value string is handed to SetInkList. Keys join the id to a
 * running element count and get underscores appended until they are free, so no alert is lost. A
 * null input node, or any exception while parsing, gives null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Parses <Alerts> the way WarningDataFactory parses <Warnings>:
     *  attributes id, type, value (ink ids) and textNode; the text is the message.
     */
    class AlertDataFactory : IDataFactory
    {
        public IRBDataElement Parse(XmlNode dataNode)
        {
            AlertRootNode alertStatusNode = null;

            if (dataNode != null)
            {
                try
                {
                    Dictionary<String, IRBDataElement> alertList =
                                new Dictionary<String, IRBDataElement>();

                    // Only element children advance the count, because comments and whitespace are
                    // skipped first; ids "A", "A" become keys "A1", "A2".
                    int iNodeIndex = 0;
                    foreach (XmlNode alertNode in dataNode.ChildNodes)
                    {
                        if (alertNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        String sID = GetAttribute(alertNode, "id");

                        AlertNode node = new AlertNode(sID, GetAttribute(alertNode, "type"),
                                                       alertNode.InnerText, GetAttribute(alertNode, "textNode"));
                        node.SetInkList(GetAttribute(alertNode, "value"));

                        ++iNodeIndex;
                        String sKey = sID + iNodeIndex;
                        while (alertList.ContainsKey(sKey))
                        {
                            // id + index can repeat an earlier key ("1" + 11, "11" + 1): keep this alert too
                            sKey += "_";
                        }
                        alertList.Add(sKey, node);
                    }

                    // The root's id is the XML tag name, and its description is empty.
                    alertStatusNode = new AlertRootNode(dataNode.Name, "", alertList);
                }
                catch (Exception)
                {
                }
            }

            // Null when dataNode is null or when anything above threw; a partly filled alert list
            // is then discarded.
            return alertStatusNode;
        }

        private static String GetAttribute(XmlNode node, String sName)
        {
            // A missing attribute yields "", so the AlertNode constructor and SetInkList never
            // receive null from here.
            XmlNode attr = node.Attributes.GetNamedItem(sName);
            return (attr != null) ? attr.Value : "";
        }
    }
}
