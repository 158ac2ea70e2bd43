/*
 * Collects message-box fields from anywhere below the given node using XPath descendant searches,
 * and builds an RBMessageNode with a key/value data map. Missing text fields become "", and a
 * missing or empty MessageBoxType becomes "0". A null input gives null. An exception after the
 * node has been created returns that node without its data map.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Parses <MessageDetails>: MessageTitle, MessageHeader, MessageText,
     *  MessageBoxType and MessageData/Data id="..." into an RBMessageNode.
     *  The data always holds the keys the message window reads.
     */
    class RBMessageDataFactory : IDataFactory
    {
        public IRBDataElement Parse(XmlNode dataNode)
        {
            RBMessageNode messageNode = null;

            if (dataNode != null)
            {
                try
                {
                    String sMsgBoxType = GetText(dataNode, "MessageBoxType");
                    messageNode = new RBMessageNode(GetText(dataNode, "MessageTitle"),
                                                    GetText(dataNode, "MessageHeader"),
                                                    GetText(dataNode, "MessageText"),
                                                    (sMsgBoxType.Length > 0) ? sMsgBoxType : "0");

                    Dictionary<String, String> messageData = new Dictionary<String, String>();
                    // These two keys are present even when the XML leaves them out; a Data element
                    // with the same id replaces the empty value.
                    messageData["ActionString"] = "";
                    messageData["BlankMtmnUrl"] = "";

                    XmlNodeList dataNodes = dataNode.SelectNodes("descendant::MessageData/Data");
                    foreach (XmlNode data in dataNodes)
                    {
                        XmlNode id = data.Attributes.GetNamedItem("id");
                        if (id != null)
                        {
                            // A later Data element with the same id overwrites an earlier one, and
                            // Data elements without an id are ignored.
                            messageData[id.Value] = data.InnerText;
                        }
                    }

                    messageNode.SetMessageData(messageData);
                }
                catch (Exception)
                {
                }
            }

            return messageNode;
        }

        private static String GetText(XmlNode dataNode, String sName)
        {
            // Takes the first match in document order. sName is spliced into the XPath, so it must
            // be a plain element name.
            XmlNode node = dataNode.SelectSingleNode("descendant::" + sName);
            return (node != null) ? node.InnerText : "";
        }
    }
}
