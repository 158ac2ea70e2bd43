/*
 * Holds one supply button's action data taken from strings: its action ID, name, parameter,
 * optional extra parameter, description and visibility. Accept sends it to the visitor's
 * supply-button handler, and GetActionXML packs the fields into an escaped Action request.
 */
using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    class ButtonNode : IRBDataElement
    {
        string m_sActionId = "";
         string m_sActionName = "";
        string m_sActionParam = "";
        string m_sAdditionalParam = "";
        bool m_bVisible = true;

        public ButtonNode(String sButtonID, String sVisible, String sActionId,
                          String sActionName, String sActionDesc,
                          String sActionParam, String sAdditionalParam)
        {
            m_node = nodeType.kSupplyButtonNode;
            m_sID = sButtonID;
            m_sDesc = sActionDesc;
            m_sActionId = sActionId;
            m_sActionName = sActionName;
            m_sActionParam = sActionParam;
            m_sAdditionalParam = sAdditionalParam;

            // Only the exact lowercase "false" hides the button; "False", "0" or null keep it
            // visible.
            if (sVisible == "false")
            {
                m_bVisible = false;
            }
            else
            {
                m_bVisible = true;
            }
        }

        public override int Accept(IRBVisitor visitor)
        {
            Int32 nRetVal = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                nRetVal = visitor.ProcessSupplyButtonNode(this);
            }

            return nRetVal;
        }

        #region Apis

        public String GetActionID()
        {
            return m_sActionId;
        }

        public String GetActionName()
        {
            return m_sActionName;
        }

        public String GetActionParam()
        {
            return m_sActionParam;
        }

        public String GetAdditionalParam()
        {
            return m_sAdditionalParam;
        }

        public bool IsButtonVisible()
        {
            return m_bVisible;
        }

        public string GetActionXML()
        {
            // The action name, not a fixed word, becomes the TYPE element.
            string ActionXML = "<Action><INFO><TYPE>" + System.Security.SecurityElement.Escape(GetActionName()) + "</TYPE>";
            ActionXML = ActionXML + "<ID>" + System.Security.SecurityElement.Escape(GetActionID()) + "</ID><DESC>";
            // A null description leaves an empty DESC element rather than omitting it.
            if (GetDescription() != null)
            {
                ActionXML += System.Security.SecurityElement.Escape(GetDescription());
            }
            ActionXML += "</DESC>";

            ActionXML = ActionXML + "<ActionParam>" + System.Security.SecurityElement.Escape(GetActionParam()) + "</ActionParam>";
            // AdditionalParams is emitted only when the extra parameter is not the empty string.
            // Example: name X, ID 1, null description, parameter p and extra "" give
            // <Action><INFO><TYPE>X</TYPE><ID>1</ID><DESC></DESC><ActionParam>p</ActionParam></INFO></Action>.
            if (GetAdditionalParam() != "")
            {
                ActionXML = ActionXML + "<AdditionalParams>" + System.Security.SecurityElement.Escape(GetAdditionalParam()) + "</AdditionalParams>";
            }

            ActionXML = ActionXML + "</INFO></Action>";

            return ActionXML;
        }

        public void SetName(String strName)
        {
            m_sTranslatedName = strName;
        }

        public void EnableHotkey(Char cHotKey)
        {
            m_bHotkeyEnabled = true;
            m_cHotKey = cHotKey;
        }

        #endregion
    }

}
