/*
 * Builds a PrinterInfoNode from an XML element by reading the inner text of five descendant
 * elements: unique id, print object name, hardware name, model name and manufacturer. A missing
 * element leaves its field as an empty string. The element's own name becomes the node name. A
 * null input, or any exception while reading, yields a null result.
 */
using System;
using System.Xml;
using RedBudWPF.RBVisitors;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBDataStore
{
    class PrinterDataFactory : IDataFactory
    {
        /// <summary>
        /// Each descendant:: query matches at any depth below dataNode, and SelectSingleNode takes
        /// only the first match in document order.
        /// </summary>
        public IRBDataElement Parse(XmlNode dataNode)
        {
            PrinterInfoNode printerInfoData = null;
            if (dataNode != null)
            {
                String nodeName = dataNode.Name;
                try
                {
                    string sID = "";
                    string sPrintObjName = "";
                    string sHardwareName = "";
                    string sModelName = "";
                    string sManufacterer = "";
                    var id = dataNode.SelectSingleNode("descendant::uniqueId");
                    if (null != id)
                    {
                        sID = id.InnerText;
                    }

                    var xnPrintObjName = dataNode.SelectSingleNode("descendant::PRINTOBJECTNAME");
                    if (null != xnPrintObjName)
                    {
                        sPrintObjName = xnPrintObjName.InnerText;
                    }

                    var xnHardwarName = dataNode.SelectSingleNode("descendant::HardwareName");
                    if (null != xnHardwarName)
                    {
                        sHardwareName = xnHardwarName.InnerText;
                    }

                    var ModelName = dataNode.SelectSingleNode("descendant::ModelName");
                    if (null != ModelName)
                    {
                        sModelName = ModelName.InnerText;
                    }

                    var Manufac = dataNode.SelectSingleNode("descendant::Manufacturer");
                    if (null != Manufac)
                    {
                        sManufacterer = Manufac.InnerText;
                    }

                    // 1 node
                    printerInfoData = new PrinterInfoNode(nodeName, sID, sPrintObjName,
                                                          sHardwareName, sModelName, sManufacterer);
                }
                catch (Exception )
                {
                }
            }
            // Null when dataNode is null or an exception was swallowed before the constructor
            // finished; otherwise the new node.
            return printerInfoData;
        }
    }
}
