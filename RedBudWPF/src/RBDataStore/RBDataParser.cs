/*
 * Turns an XML string into a tree of data elements. The constructor registers one
 * CompositeDataFactory per supported root tag, and each one wraps the child-factory list that
 * DataParserFactory returns for that tree. ParseData looks up the name of each top-level node of
 * the document in that map and hands a matching node to its factory.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using RedBudWPF.RBVisitors;



namespace RedBudWPF.RBDataStore
{
    class RBDataParser
    {

        /// <summary>
        /// Keyed by root tag name. Dictionary.Add throws on a duplicate key, so every root name
        /// registered here must be distinct.
        /// </summary>
        private Dictionary<String, IDataFactory> m_parserFactory = new Dictionary<string, IDataFactory>();
        public RBDataParser()
        {
            Dictionary<String, IDataFactory> status = DataParserFactory.GetStatusParserFactoryList();
            CompositeDataFactory status_Parser = new CompositeDataFactory(nodeType.kStatusRootNode, status);
            m_parserFactory.Add(DataElementName.StatusRootTagName, status_Parser);

            Dictionary<String, IDataFactory> settings = DataParserFactory.GetSettingsParserFactoryList();
            CompositeDataFactory settings_Parser = new CompositeDataFactory(nodeType.kSettingsRootNode, settings);
            m_parserFactory.Add(DataElementName.SettingsRootTagName, settings_Parser);

            Dictionary<String, IDataFactory> about = DataParserFactory.GetAboutParserFactoryList();
            CompositeDataFactory about_Parser = new CompositeDataFactory(nodeType.kAboutRootNode, about);
            m_parserFactory.Add(DataElementName.RBAboutRootTagName, about_Parser);


            Dictionary<String, IDataFactory> msgwnd = DataParserFactory.GetMessageDlgParserFactoryList();
            CompositeDataFactory msgwnd_Parser = new CompositeDataFactory(nodeType.kMessageWindowRootNode, msgwnd);
            m_parserFactory.Add(DataElementName.RBMessageRootTagName, msgwnd_Parser);


            Dictionary<String, IDataFactory> emailsupply = DataParserFactory.GetEmailSupplyParserFactoryList();
            CompositeDataFactory emailsupply_Parser = new CompositeDataFactory(nodeType.kSupplyEmailRootNode, emailsupply);
            m_parserFactory.Add(DataElementName.RBEmailSupplyRootTagName, emailsupply_Parser);

            Dictionary<String, IDataFactory> devSuppLang = DataParserFactory.GeDeviceSuppLanguageParserFactoryList();
            CompositeDataFactory devSuppLang_Parser = new CompositeDataFactory(nodeType.kDevSuppLangRootNode, devSuppLang);
            m_parserFactory.Add(DataElementName.DeviceSuppLangRootTagName, devSuppLang_Parser);

        }



        /// <summary>
        /// Returns the tree built by the factory registered for the document's root element name.
        /// It returns null when no top-level node name is registered or when that factory returns
        /// null.
        /// </summary>
        public IRBDataElement ParseData(string strXML)
        {
            IRBDataElement ret = null;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities, so parsing
            // depends only on the given string.
            xmlDoc.XmlResolver = null;
            // LoadXml throws XmlException on malformed input, and nothing here catches it, so the
            // exception reaches the caller.
            xmlDoc.LoadXml(strXML);


            // A document's child nodes include the XML declaration and any top-level comments as
            // well as the root element; their names are not registered keys, so they are skipped.
            XmlNodeList nodeList = xmlDoc.ChildNodes;
            if(nodeList!=null)
            {
                foreach(XmlNode node in nodeList)
                {
                    string sName = node.Name;

                    if(m_parserFactory.ContainsKey(sName))
                    {
                        IDataFactory factory = m_parserFactory[sName];
                        // A well-formed document has a single root element, so at most one factory
                        // runs.
                        ret = factory.Parse(node);
                    }
                }
            }
            return ret;
        }
    }
}
