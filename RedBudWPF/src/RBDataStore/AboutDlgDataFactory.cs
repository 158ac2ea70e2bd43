using System;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class AboutDlgDataFactory : IDataFactory
    {
        //////////////////////////////
        //          PARSER          //
        //////////////////////////////
        public IRBDataElement Parse(XmlNode dataNode)
        {
            IRBDataElement aboutNode = null;

            if (dataNode != null)
            {
                try
                {
                    string sDlgTitle = "";
                    string sAppName = "";
                    string sVersion = "";
                    string sCopyright = "";

                    // descendant:: searches at any depth below dataNode, and SelectSingleNode
                    // takes the first match in document order, so a duplicated tag uses its first
                    // occurrence.
                    XmlNode eleNode = dataNode.SelectSingleNode("descendant::AbtDlgTitle");
                    if (eleNode != null)
                    {
                        sDlgTitle = eleNode.InnerText;
                    }

                    eleNode = dataNode.SelectSingleNode("descendant::AbtAppName");
                    if (eleNode != null)
                    {
                        sAppName = eleNode.InnerText;
                    }

                    eleNode = dataNode.SelectSingleNode("descendant::Version");
                    if (eleNode != null)
                    {
                        sVersion = eleNode.InnerText;
                    }

                    eleNode = dataNode.SelectSingleNode("descendant::Copyright");
                    if (eleNode != null)
                    {
                        sCopyright = eleNode.InnerText;
                    }

                    aboutNode = new RBAboutDataNode(sDlgTitle, sAppName, sVersion, sCopyright);
                }
                catch (Exception)
                {
                }
            }

            return aboutNode;
        }
    }
}
