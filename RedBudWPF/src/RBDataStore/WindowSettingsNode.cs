/*
 * Holds a window's display options, filled one string at a time through the Set methods and read
 * back through typed getters. Text values are stored as given. Flags pass through ToBool and
 * numbers through ToInt, so bad input never throws and falls back to false or -1. Accept passes
 * the node to the visitor's ProcessDlgInfoNode.
 */
using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  How a window shows a document (tag WindowSettings). Every value
     *  may be missing: flags are then false and numbers keep their default.
     */
    class WindowSettingsNode : IRBDataElement
    {
        private String m_sDisplayName = "";
        private String m_sPriorityTab = "";
        private bool m_bNotificationInterested = false;
        private bool m_bDisposeWindow = false;
        /// <summary>
        /// -1 stands for a display time the data did not give, and m_iParentType uses -1 the same
        /// way.
        /// </summary>
        private int m_iDisplayTime = -1;
        private bool m_bShowMaximized = false;
        private String m_sLanguage = "";
        private String m_sDialogPosition = "";
        private bool m_bRTL = false;
        private int m_iParentType = -1;

        public WindowSettingsNode(String sNodeName, String sDesc)
        {
            m_node = nodeType.kDlgInfoNode;
            m_sID = sNodeName;
            // The display name stays "" because this constructor never sets m_sTranslatedName.
            m_sDesc = sDesc;
        }

        public override int Accept(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                ret = visitor.ProcessDlgInfoNode(this);
            }
            return ret;
        }

        #region Set

        public void SetDisplayName(String sValue) { m_sDisplayName = sValue; }
        public void SetPriorityTab(String sValue) { m_sPriorityTab = sValue; }
        public void SetInterestedNotification(String sValue) { m_bNotificationInterested = ToBool(sValue); }
        public void SetDisposeWndFlag(String sValue) { m_bDisposeWindow = ToBool(sValue); }
        /// <summary>
        /// "30" gives 30, while "abc" or null gives -1; each call overwrites the value held before.
        /// </summary>
        public void SetDisplayTime(String sValue) { m_iDisplayTime = ToInt(sValue, -1); }
        public void SetShowMaximize(String sValue) { m_bShowMaximized = ToBool(sValue); }
        public void SetLanguage(String sValue) { m_sLanguage = sValue; }
        public void SetDialogPosition(String sValue) { m_sDialogPosition = sValue; }
        public void SetRTLFlag(String sValue) { m_bRTL = ToBool(sValue); }
        public void SetParentType(String sValue) { m_iParentType = ToInt(sValue, -1); }

        #endregion

        #region Get

        public String GetDisplayName() { return m_sDisplayName; }
        public String GetPriorityTab() { return m_sPriorityTab; }
        public bool IsNotificationInterested() { return m_bNotificationInterested; }
        public bool GetDisposeWndFlag() { return m_bDisposeWindow; }
        public int GetDisplayTime() { return m_iDisplayTime; }
        public bool IsWindowMaximized() { return m_bShowMaximized; }
        public String GetLanguage() { return m_sLanguage; }
        public String GetDialogPosition() { return m_sDialogPosition; }
        public bool IsRTL() { return m_bRTL; }
        public int GetParentType() { return m_iParentType; }

        #endregion

        #region private

        // "1" and "true" are true; anything else, or nothing, is false.
        private static bool ToBool(String sValue)
        {
            sValue = (sValue ?? "").Trim();
            // " TRUE " and "1" give true, while "yes", "2" or null give false.
            return sValue == "1" || String.Equals(sValue, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static int ToInt(String sValue, int iDefault)
        {
            int iValue;
            // Input is trimmed before parsing, and TryParse also rejects values too large for an
            // int, such as "99999999999", which then fall back to the default.
            return Int32.TryParse((sValue ?? "").Trim(), out iValue) ? iValue : iDefault;
        }

        #endregion
    }
}
