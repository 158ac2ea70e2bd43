/*
 * Builds a WarningRootNode from an XML element by turning each child node into a WarningNode, read
 * from its id, type, value and textNode attributes and its inner text. The nodes are stored in a
 * dictionary under generated keys that are unique within the list. The root takes the element's
 * tag name as its id and an empty description. Any exception while reading the children makes
 * Parse return null rather than a partly filled root, because the root is built only after the
 * loop finishes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class WarningDataFactory : IDataFactory
    {
        public WarningDataFactory()
        {
        }

        /*
         *  Parses an XmlNode to create an IRBDataElement tree.
         *  This tree can then be say, traversed by a concrete
         *  implementation of an IRBVisitor to do something interesting.
         */
        public IRBDataElement Parse(XmlNode dataNode)
        {
            // Stays null, and is returned as null, when dataNode is null or any step below throws.
            WarningRootNode WarningStatusNode = null;

            if (dataNode != null)
            {
                try
                {
                    String sTagName = dataNode.Name;

                    Dictionary<String, IRBDataElement> warningList =
                                new Dictionary<String, IRBDataElement>();

                    // There are potentially multiple warnings under the
                    // tree. Try and get a collection of them if they're
                    // there. If not, don't fail, just construct a composite
                    // node with an empty list of warnings.
                    XmlNodeList warningNodes = dataNode.ChildNodes;

                    if (warningNodes != null)
                    {
                        int iNodeIndex = 0;
                        foreach (XmlNode warnNode in warningNodes)
                        {
                            String sID = "";
                            String sData = "";
                            String sTextNode = "";
                            String sInkList = "";
                            String sType = "";

                            // Non-element children such as text or comment nodes have null
                            // Attributes, so they still become warnings, with empty id, type and
                            // ink list and only their inner text.
                            XmlAttributeCollection attrCollection = warnNode.Attributes;

                            if (attrCollection != null)
                            {
                                XmlNode warnID = attrCollection.GetNamedItem("id");
                                if (warnID != null)
                                {
                                    sID = warnID.Value;
                                }

                                XmlNode warnType = attrCollection.GetNamedItem("type");
                                if (warnType != null)
                                {
                                    sType = warnType.Value;
                                }

                                // The value attribute holds the ink list, which reaches the node
                                // through SetInkList after construction rather than through the
                                // constructor.
                                XmlNode warnInkList = attrCollection.GetNamedItem("value");
                                if (warnInkList != null)
                                {
                                    sInkList = warnInkList.Value;
                                }
                                
                                XmlNode warnTextNode = attrCollection.GetNamedItem("textNode");
                                if (warnTextNode != null)
                                {
                                    sTextNode = warnTextNode.Value;
                                }

                            }

                            // InnerText joins the text of all descendants, so nested markup inside
                            // a warning is flattened into one string.
                            sData = warnNode.InnerText;

                            WarningNode node =
                                new WarningNode(sID, sType, sData, sTextNode);

                            node.SetInkList(sInkList);
                            
                            // Incremented before use, so the first child gets index 1: a first
                            // child with id "A" is stored as "A1", a second child with id "A" as
                            // "A2", and a third child with no id attribute as "3".
                            ++iNodeIndex;                            
                            String sKey = sID + iNodeIndex;
                            while (warningList.ContainsKey(sKey))
                            {
                                // id + index can repeat an earlier key ("1" + 11, "11" + 1): keep this warning too
                                sKey += "_";
                            }
                            warningList.Add(sKey, node);
                        }
                    }

                    // Created even when there were no children, giving a root with an empty
                    // warning list.
                    WarningStatusNode = new WarningRootNode(sTagName, "", warningList);
                }
                catch (Exception)
                {
                }
            }

            return WarningStatusNode;
        }
    }
}
