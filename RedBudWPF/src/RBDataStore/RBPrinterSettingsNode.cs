/*
 * Holds the settings of one printer object: five integer flags parsed from strings, a map of
 * device language ids to names, and a preferred language kept as a single-entry map. Callers fill
 * it through the Set methods and read it back by id, by name or by position. Positional and "first
 * entry" reads follow the dictionary's enumeration order.
 */
using System.Collections.Generic;
using System.Linq;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /// <summary>
    //  Holder class for printer settings
    /// </summary>
    class RBPrinterSettingsNode : IRBDataElement
    {
        /// <summary>
        /// Default to 0 until a setter parses a value into them.
        /// </summary>
        private int m_iWarningSettings = 0;
        private int m_iCompleteJobSettings = 0;
        private int m_iSupplySettings = 0;
        private int m_iShowMaximizedSettings = 0;
        private int m_iAutoCloseSettings = 0;

        /// <summary>
        /// Maps a device language id to its display name; setting an existing id again replaces its
        /// name.
        /// </summary>
        private Dictionary<string, string> m_iDevLangIds = new Dictionary<string, string>();
        /// <summary>
        /// Intended to hold one preferred language. A second SetPrefLanguage call with a different
        /// id adds a second entry, and the getters still read only the first enumerated entry.
        /// </summary>
        private Dictionary<string, string> m_sPreflang = new Dictionary<string, string>();
       

        private string m_sPrintObjectName = "";

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="sPrnName">shared printer name of the printer object</param>
        public RBPrinterSettingsNode(string sPrnName)
        {
            m_sPrintObjectName = sPrnName;
            // Tags the node as a printer settings node, so code holding it as IRBDataElement can
            // tell its kind.
            m_node = nodeType.kPrinterSettingsNode;
        }

        /// <summary>
        ///    Get printerObjectName
        /// </summary>
        /// <returns></returns>
        public string GetPrintObjectName()
        {
            return m_sPrintObjectName;
        }

        public void SetWarningSettings(string sSettingsVal)
        {
            // Convert.ToInt32 gives 0 for a null string and throws FormatException for text like
            // "yes"; the same holds for each of the Set…Settings methods below.
            m_iWarningSettings = System.Convert.ToInt32(sSettingsVal);
        }

        public int GetWarningSettings()
        {
            return m_iWarningSettings;
        }

        public void SetCompleteJobSettings(string sSettingsVal)
        {
            m_iCompleteJobSettings = System.Convert.ToInt32(sSettingsVal);
        }

        public int GetCompleteJobSettings()
        {
            return m_iCompleteJobSettings;
        }

        public void SetSupplySettings(string sSettingsVal)
        {
            m_iSupplySettings = System.Convert.ToInt32(sSettingsVal);
        }

        public int GetSupplySettings()
        {
            return m_iSupplySettings;
        }

        public void SetShowMaximizedSettings(string sSettingsVal)
        {
            m_iShowMaximizedSettings = System.Convert.ToInt32(sSettingsVal);
        }

        public int GetShowMaximizedSettings()
        {
            return m_iShowMaximizedSettings;
        }

        public void SetAutoCloseSettings(string sSettingsVal)
        {
            m_iAutoCloseSettings = System.Convert.ToInt32(sSettingsVal);
        }

        public int GetAutoCloseSettings()
        {
            return m_iAutoCloseSettings;
        }

        public void SetDevLangId(string id, string langName)
        {
            m_iDevLangIds[id] = langName;
        }

        public void SetPrefLanguage(string strPreflangId, string strPrefLangName)
        {
            m_sPreflang[strPreflangId] = strPrefLangName;
        }

        public string GetPrefLangName()
        {
            string sName = "";
            // An empty map gives "", and GetPrefLangId below does the same.
            if(m_sPreflang.Count > 0)
                sName = m_sPreflang.ElementAt(0).Value;
            return sName;
        }

        public string GetPrefLangId()
        {
            string sId = "";
            if (m_sPreflang.Count > 0)
                sId = m_sPreflang.ElementAt(0).Key;
            return sId;
        }

        public Dictionary<string, string> GetDevLangIdList()
        {
            return m_iDevLangIds;
        }

        /// <summary>
        /// An index at or past Count returns "" rather than throwing. For example, with 2
        /// languages, index 2 gives "". GetDevLangIdAt works the same way.
        /// </summary>
        public string GetDevLangNameAt(int index)
        {
            string name = "";
            if (index < m_iDevLangIds.Count)
                name = m_iDevLangIds.ElementAt(index).Value;
            return name;
        }

        public string GetDevLangIdAt(int index)
        {
            string devId = "";
            if (index < m_iDevLangIds.Count)
                devId = m_iDevLangIds.ElementAt(index).Key;
            return devId;
        }

        public string GetDevLangName(string id)
        {
            string lang = "";
            if (m_iDevLangIds.ContainsKey(id))
            {
                lang = m_iDevLangIds[id];
            }
            return lang;
        }

        /// <summary>
        /// Reverse lookup by linear scan. If several ids share the name, the first one enumerated
        /// wins; an unknown name returns "".
        /// </summary>
        public string GetDevLangId(string name)
        {
            string id = "";
            if(m_iDevLangIds.ContainsValue(name))
            {
                foreach(KeyValuePair<string,string> kvPair in  m_iDevLangIds)
                {
                    if(kvPair.Value == name)
                    {
                        id = kvPair.Key;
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
