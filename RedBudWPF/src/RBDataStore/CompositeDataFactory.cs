using System;
using RedBudWPF.RBVisitors;
using System.Xml;
using System.Collections.Generic;

namespace RedBudWPF.RBDataStore
{
    class CompositeDataFactory : IDataFactory
    {
        private Dictionary<string, IDataFactory> m_parserFactory = new Dictionary<string, IDataFactory>();
        private nodeType m_nodeType = nodeType.kUnknownNode;
        public CompositeDataFactory(nodeType nodetype, Dictionary<string, IDataFactory> parserFactory)
        {
            m_parserFactory = parserFactory;
            m_nodeType = nodetype;
        }
        protected virtual CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            CompositeNode alertElem = new CompositeNode(sID, sDesc, m_nodeType, elementList);
            return alertElem;
        }
        public IRBDataElement Parse(XmlNode dataNode)
        {
            CompositeNode alertElem = null;
            if (dataNode != null)
            {
                try
                {
                    string sDesc = dataNode.Name;
                    Dictionary<string, IRBDataElement> elementList = new Dictionary<string, IRBDataElement>();
                    foreach (KeyValuePair<string, IDataFactory> element in m_parserFactory)
                    {
                        string desc = "descendant::" + element.Key;
                        XmlNode child = dataNode.SelectSingleNode(desc);
                        if (child != null)
                        {
                            IDataFactory fact = element.Value;
                            if (fact != null)
                            {
                                IRBDataElement childNode = fact.Parse(child);
                                if (childNode != null)
                                {
                                    elementList.Add(child.Name, childNode);
                                }
                            }
                        }
                    }
                    alertElem = this.CreateNodeObject(sDesc, sDesc, elementList);
                }
                catch (System.Exception)
                {
                }
            }
            return alertElem;
        }
    }

    class SupplyStatusFactory : CompositeDataFactory
    {
        public SupplyStatusFactory(Dictionary<string, IDataFactory> parserFactory) : base(nodeType.kSupplyRootNode, parserFactory) { }

        protected override CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            SupplyStatus supplyElem = new SupplyStatus(sID, sDesc, elementList);
            return supplyElem;
        }
    }

    class DeviceSatusDataFactory : CompositeDataFactory
    {
        public DeviceSatusDataFactory(Dictionary<string, IDataFactory> parserFactory) : base(nodeType.kAlertWrnRootNode, parserFactory) { }
        protected override CompositeNode CreateNodeObject(string sID, string sDesc, Dictionary<string, IRBDataElement> elementList)
        {
            DeviceStatus devStatusElem = new DeviceStatus(sID, sDesc, elementList);
            return devStatusElem;
        }
    }
}
