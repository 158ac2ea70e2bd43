/*
 * Holds the title, header, details text and box-type code for a message dialog, plus a keyed table
 * of extra message strings that is set after construction.
 */
using System;
using System.Collections.Generic;

namespace RedBudWPF.RBDataStore
{
    class RBMessageNode:IRBDataElement
    {
        int m_MessageBoxType;

        string 
            m_sMessageDlgTitle = "",
            m_sMessageHeader = "",
            m_sMessageDetails = "";
        
        Dictionary<string, string>
            m_messageData = new Dictionary<string,string>();

        /// <summary>
        /// Convert.ToInt32 turns a null type string into 0 and throws FormatException or
        /// OverflowException for text that is not a 32-bit integer, so such input makes
        /// construction fail.
        /// </summary>
        public RBMessageNode (string sTitle, string sHeader, string sMsgDetails, string sMsgBoxType)
        {
            m_sMessageDlgTitle = sTitle;
            m_sMessageHeader = sHeader;
            m_sMessageDetails = sMsgDetails;

            m_node = RedBudWPF.RBVisitors.nodeType.kMessageDetailsNode;
            m_MessageBoxType = Convert.ToInt32 (sMsgBoxType);
        }

        public string GetMessageTitle ()
        {
            return m_sMessageDlgTitle;
        }

        public string GetMessageHeader ()
        {
            return m_sMessageHeader;
        }

        public string GetMessageDetails ()
        {
            return m_sMessageDetails;
        }

        public int GetMessageBoxType ()
        {
            return m_MessageBoxType;
        }

        /// <summary>
        /// Stores the caller's dictionary itself and not a copy, so later changes the caller makes
        /// to it are seen by GetMessageData.
        /// </summary>
        public void SetMessageData (Dictionary<string, string> msgData)
        {
            m_messageData = msgData;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an id that is not in the table.
        /// </summary>
        public string GetMessageData (string id)
        {
            return m_messageData[id];
        }
    }
}
