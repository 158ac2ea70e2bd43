/*
 * Stores one printer object name and a map from language id to language name, filled by repeated
 * SetDevLangId calls, and answers lookups by id, by name or by position. Each lookup returns the
 * empty string instead of throwing when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RedBudWPF.RBVisitors;



namespace RedBudWPF.RBDataStore
{
    class RBDevSuppLangNode : IRBDataElement
    {
        private Dictionary<string, string> m_iDevLangIds = new Dictionary<string, string>();
        private string m_sPrintObjectName = "";

        public RBDevSuppLangNode(string sPrnName)
        {
            m_sPrintObjectName = sPrnName;
            m_node = nodeType.kDevSuppLangDetailsNode;
        }

        

            public string GetPrintObjectName()
            {
                return m_sPrintObjectName;
            }

            public void SetDevLangId(string id, string name)
            {
                // Indexer assignment adds or replaces, so a duplicate id keeps the last name
                // given.
                m_iDevLangIds[id] = name;
            }

            public Dictionary<string, string> GetDevLangIdList()
            {
                return m_iDevLangIds;
            }

            public string GetDevLangNameAt(int index)
            {
                string name = "";
                // Positions follow the dictionary's enumeration order; an index equal to or past
                // Count returns the empty string.
                if (index < m_iDevLangIds.Count)
                {
                    name = (m_iDevLangIds.ElementAt(index)).Value;
                }
                return name;
            }

            public string GetDevLangIdAt(int index)
            {
                string id = "";
                if (index < m_iDevLangIds.Count)
                {
                    id = (m_iDevLangIds.ElementAt(index)).Key;
                }
                return id;
            }

            public string GetDevLangName(string id)
            {
                string name = "";
                if (m_iDevLangIds.ContainsKey(id))
                {
                    name = m_iDevLangIds[id];
                }

                return name;
            }

            public string GetDevLangId(string name)
            {
                string id = "";
                // Both the ContainsValue check and the loop scan the entries; when several ids
                // share the name, the first one met in enumeration order is returned.
                if (m_iDevLangIds.ContainsValue(name))
                {
                    foreach (KeyValuePair<string, string> val in m_iDevLangIds)
                    {
                        if (val.Value == name)
                        {
                            id = val.Key;
                            break;
                        }
                    }
                }

                return id;
            }

            public int getNoOfDevLang()
            {
                return m_iDevLangIds.Count;
            }
        }
    }
