/*
 * Abstract base that gives every tree node a type tag, ID, description, display name and optional
 * hotkey. It also supplies leaf defaults: Accept succeeds without calling the visitor, GetElement
 * returns null and GetElementCount returns 0. Container nodes override those three, and the
 * remaining members are plain accessors used by all nodes.
 */
using System;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Base of every node of the data tree that RBDataParser builds.
     *  A visitor walks the tree through Accept.
     */
    public abstract class IRBDataElement
    {
        /// <summary>
        /// Nodes that never set a type stay kUnknownNode.
        /// </summary>
        protected nodeType m_node = nodeType.kUnknownNode;
        protected String m_sID = "";
        protected String m_sDesc = "";
        protected String m_sTranslatedName = "";
        protected bool m_bHotkeyEnabled = false;
        /// <summary>
        /// Holds '\0' until EnableHotkey sets it; check IsHotkeyEnabled before using it.
        /// </summary>
        protected Char m_cHotKey;

        #region IRBDataElement Members

        public virtual int Accept(IRBVisitor visitor)
        {
            // A node without its own Accept is passed over silently, and the walk of its parent
            // does not fail.
            return RedBudAPIConstants.SUCCESS;
        }

        public virtual IRBDataElement GetElement(String key)
        {
            return null;
        }

        public virtual int GetElementCount()
        {
            return 0;
        }

        public nodeType GetNodeType()
        {
            return m_node;
        }

        public String GetID()
        {
            return m_sID;
        }

        public String GetName()
        {
            return m_sTranslatedName;
        }

        public String GetDescription()
        {
            return m_sDesc;
        }

        public void SetName(String strName)
        {
            m_sTranslatedName = strName;
        }

        public void SetDescription(String strDesc)
        {
            m_sDesc = strDesc;
        }

        public void EnableHotkey(Char cHotKey)
        {
            m_bHotkeyEnabled = true;
            m_cHotKey = cHotKey;
        }

        public bool IsHotkeyEnabled()
        {
            return m_bHotkeyEnabled;
        }

        public Char GetHotKey()
        {
            return m_cHotKey;
        }

        #endregion
    }
}
