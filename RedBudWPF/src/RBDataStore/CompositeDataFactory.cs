/*
 * Builds composite data nodes from XML. A factory holds a map from element names to child
 * factories. For each name it finds the first matching descendant, lets that name's child factory
 * parse it, and collects the parsed results into one node. Subclasses keep this parsing and only
 * override CreateNodeObject to choose the node class and its node type.
 */
using System;
using RedBudWPF.RBVisitors;
using System.Xml;
using System.Collections.Generic;

namespace RedBudWPF.RBDataStore
{
    class CompositeDataFactory : IDataFactory
    {
        /// <summary>
        /// Keys are element names placed into a descendant XPath query, and values parse the
        /// element that query finds. The constructor replaces this initial map with the caller's
        /// dictionary reference.
        /// </summary>
        private Dictionary<string, IDataFactory> m_parserFactory = new Dictionary<string, IDataFactory>();
        private nodeType m_nodeType = nodeType.kUnknownNode;
        public CompositeDataFactory(nodeType nodetype, Dictionary<string, IDataFactory> parserFactory)
        {
            m_parserFactory = parserFactory;
            m_nodeType = nodetype;
        }
        /// <summary>
        /// Hook for subclasses. The base version builds a plain CompositeNode tagged with the node
        /// type given to the constructor.
        /// </summary>
        protected virtual CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            return new CompositeNode(sID, sDesc, m_nodeType, elementList);
        }
        /// <summary>
        /// Returns null when dataNode is null or when any step inside the try throws, because the
        /// catch leaves compositeNode unset.
        /// </summary>
        public IRBDataElement Parse(XmlNode dataNode)
        {
            CompositeNode compositeNode = null;
            if (dataNode != null)
            {
                try
                {
                    // The element's own tag name is used as both the ID and the description of the
                    // new node.
                    string sDesc = dataNode.Name;
                    Dictionary<string, IRBDataElement> elementList = new Dictionary<string, IRBDataElement>();
                    foreach (KeyValuePair<string, IDataFactory> element in m_parserFactory)
                    {
                        // Each key yields at most one child: the first matching descendant at any
                        // depth, in document order. Later elements with the same name are ignored.
                        string xpath = "descendant::" + element.Key;
                        XmlNode child = dataNode.SelectSingleNode(xpath);
                        if (child != null)
                        {
                            IDataFactory fact = element.Value;
                            if (fact != null)
                            {
                                IRBDataElement childNode = fact.Parse(child);
                                if (childNode != null)
                                {
                                    // Results are keyed by the matched element's name. If two keys
                                    // match elements with the same name, Add throws and the whole
                                    // Parse returns null.
                                    elementList.Add(child.Name, childNode);
                                }
                            }
                        }
                    }
                    // This is a virtual call, so SupplyStatusFactory and DeviceSatusDataFactory
                    // get their own node classes from the same parsing code.
                    compositeNode = this.CreateNodeObject(sDesc, sDesc, elementList);
                }
                catch (System.Exception)
                {
                }
            }
            return compositeNode;
        }
    }

    class SupplyStatusFactory : CompositeDataFactory
    {
        /// <summary>
        /// Fixes the node type to kSupplyRootNode and produces SupplyStatus nodes.
        /// </summary>
        public SupplyStatusFactory(Dictionary<string, IDataFactory> parserFactory) : base(nodeType.kSupplyRootNode, parserFactory) { }

        protected override CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            return new SupplyStatus(sID, sDesc, elementList);
        }
    }

    class DeviceSatusDataFactory : CompositeDataFactory
    {
        /// <summary>
        /// Fixes the node type to kAlertWrnRootNode and produces DeviceStatus nodes.
        /// </summary>
        public DeviceSatusDataFactory(Dictionary<string, IDataFactory> parserFactory) : base(nodeType.kAlertWrnRootNode, parserFactory) { }
        protected override CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            return new DeviceStatus(sID, sDesc, elementList);
        }
    }
}
