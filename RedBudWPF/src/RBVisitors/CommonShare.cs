/*
 * Holds the counters and lookups that the visitors rendering one window share. It keeps a tab
 * property per node type, job and alert counts and current numbers, and a list of ink names whose
 * supply alerts have been recorded as rendered. Visitors read and write these through plain
 * properties and helpers, so every value persists for as long as this instance is passed between
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using System.Windows;
using System.Windows.Controls;

namespace RedBudWPF
{
    namespace RBVisitors
    {
        /// <summary>
        /// Holds state shared between the visitors that render one window.
        /// </summary>
        internal class CommonShare
        {
            /// <summary>
            /// One tab property per node type. SetTab overwrites any earlier entry for the same
            /// key, and GetTab returns null for a key that was never set.
            /// </summary>
            private Dictionary<nodeType, RBUITabItemProp> m_tabDict = new Dictionary<nodeType, RBUITabItemProp>();

            private int m_jobCount; 
            public int JobCount 
            {
                get { return m_jobCount; }
                set { m_jobCount = value; }
            }

            internal Dictionary<nodeType, RBUITabItemProp> TabDict
            {
                get { return m_tabDict; }
                set { m_tabDict = value; }
            }
            public void SetTab(nodeType key, RBUITabItemProp value)
            {
                m_tabDict[key] = value;
            }

            /// <summary>
            /// Uses a ContainsKey check instead of the indexer, so a missing node type yields null
            /// rather than a KeyNotFoundException.
            /// </summary>
            public RBUITabItemProp GetTab(nodeType key)
            {
                if (m_tabDict.ContainsKey(key))
                {
                    return m_tabDict[key];
                }
                return null;
            }

            private int m_jobNo;
            public int JobNo
            {
                get { return m_jobNo; }
                set { m_jobNo = value; }
            }

            private int m_alertCount;
            public int AlertCount
            {
                get { return m_alertCount; }
                set { m_alertCount = value; }
            }

            private int m_alertNo;
            public int AlertNo
            {
                get { return m_alertNo; }
                set { m_alertNo = value; }
            }

            /// <summary>
            /// Ink names recorded by PlusSupplyAlertRendered. The list allows the same name more
            /// than once, and lookups compare strings exactly and case-sensitively.
            /// </summary>
            List<String> m_renderedSupplyAlerts = new List<string>();
            /// <summary>
            /// Appends without checking, so a caller that wants one entry per ink should call
            /// HasSupplyAlertAlreadyRendered first.
            /// </summary>
            public void PlusSupplyAlertRendered(String inkName)
            {
                m_renderedSupplyAlerts.Add(inkName);
            }

            public Boolean HasSupplyAlertAlreadyRendered(String inkName)
            {
                return m_renderedSupplyAlerts.Contains(inkName);
            }
        }
    }
}
