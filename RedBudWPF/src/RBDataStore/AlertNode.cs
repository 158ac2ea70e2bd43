/*
 * Models one alert entry as a data-store node: the constructor sorts it into plain, supply or
 * communication-failure alert from a type code, a visitor dispatches on that kind through Accept,
 * and GetActionXml turns its ID and description into an Action request. Ink names and an icon
 * description are attached after construction through setters, and the hyperlink flag comes from a
 * text-node code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class AlertNode : IRBDataElement
    {
        private List<string> m_inkList = new List<string>();
        private bool m_bHyperLink = true;
        private string m_sIconDesc = "";
        /// <summary>
        /// Written into the TYPE element of GetActionXml; only supply alerts change it, so
        /// communication-failure alerts still report ALERT.
        /// </summary>
        private string m_type = "ALERT";

        public AlertNode(string sID, string type, string sDesc, string sTextNode)
        {
            // Type codes "0" and "1" both mean a supply alert and "3" a communication failure; any
            // other string, null included, gives the plain alert kind.
            if (type == "0" || type == "1")
            {
                m_node = nodeType.kSupplyAlertNode;
                m_type = "SUPPLYALERT";
            }
            else if (type == "3")
            {
                m_node = nodeType.kCommFailAlert;
            }
            else
            {
                m_node = nodeType.kAlertNode;
            }

            m_sID = sID;
            m_sDesc = sDesc;
            m_sTranslatedName = sDesc;

            // Only the exact string "1" turns the hyperlink off; "0", "" or null all leave it on.
            if (sTextNode == "1")
            {
                m_bHyperLink = false;
            }
            else
            {
                m_bHyperLink = true;
            }

        }

        public override int Accept(IRBVisitor visitor)
        {
            Int32 nRetVal = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                nRetVal = visitor.ProcessAlertNode(this);
                // The kind-specific handler runs only after the general alert handler returns 0,
                // and its result then replaces the general one; a plain alert returns the general
                // result unchanged.
                if (nRetVal == 0)
                {
                    if (nodeType.kSupplyAlertNode == m_node)
                    {
                        nRetVal = visitor.ProcessSupplyAlertNode(this);
                    }
                    else if (nodeType.kCommFailAlert == m_node)
                    {
                        nRetVal = visitor.ProcessCommFailAlertNode(this);
                    }
                }
            }

            return nRetVal;
        }

        public void SetInkList(String sInks)
        {
            m_inkList.Clear();
            // An empty string just clears the list. Otherwise Split keeps empty pieces, so "a,,b"
            // stores three entries: "a", "" and "b".
            if (sInks.Length > 0)
            {
                String[] inks = sInks.Split(new char[] {','});
                foreach (String val in inks)
                {
                    m_inkList.Add(val);
                }
            }
        }

        public List<string> GetInkList()
        {
            // Returns the node's own list rather than a copy, so changes made by a caller are seen
            // by this node.
            return m_inkList;
        }

        public bool IsHyperLink()
        {
            return m_bHyperLink;
        }

        public String GetIconDesc()
        {
            return m_sIconDesc;
        }

        public void SetName(String strName)
        {
            m_sTranslatedName = strName;
        }

        public void SetIconDesc(String sIconDesc)
        {
            m_sIconDesc = sIconDesc;
        }

        public void EnableHotkey(Char cHotKey)
        {
            m_bHotkeyEnabled = true;
            m_cHotKey = cHotKey;
        }


        public String GetActionXml()
        {
            // ID and DESC pass through SecurityElement.Escape so characters such as < or & become
            // entities; TYPE comes from the constructor's fixed set and is inserted as is.
            String actionXml = "<Action>" +
                                 "<INFO>" +
                                 "<TYPE>" + m_type + "</TYPE>" +
                                 "<ID>" + System.Security.SecurityElement.Escape(m_sID) + "</ID>" +
                                 "<DESC>" + System.Security.SecurityElement.Escape(m_sDesc) + "</DESC>" +
                                 "</INFO>" +
                                 "</Action>";
            return actionXml;
        }
    }

}
