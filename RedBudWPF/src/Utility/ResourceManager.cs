/*
 * LoadString parses a table under a lock into a new dictionary. It swaps the dictionary, the
 * language code and the hotkey settings into the fields only after parsing succeeds. The getters
 * read under the same lock. GetLocalizedStringObject loads the English table on first use when
 * nothing has been loaded yet. The access-key string and its position come from attributes on the
 * root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RedBudWPF.Utility
{
    /*
     *  Strings shown by the windows, one XML table per ISO language in
     *  res/strings beside the program (res/strings/<iso>.xml). A language
     *  without a table falls back to English. The table also gives the
     *  access keys for alert and warning links and where they go.
     */
    public class ResourceManager
    {
        private const string m_sDefaultLanguage = "en";

        /// <summary>
        /// Monitor locks are re-entrant, so GetLocalizedStringObject can call LoadString while it
        /// holds this lock.
        /// </summary>
        private Object m_LockObject = new Object();
        private string m_sFolder = Path.Combine(AppContext.BaseDirectory, "res", "strings");
        private Dictionary<string, string> m_strings = null;
        private string m_sISOLanguage = "";
        private string m_sDynamicHotkeys = "";
        private HotKeyPos m_hotkeyPos = HotKeyPos.kHotKeyAtEnd;

        #region Public methods

        public bool IsInitialized()
        {
            lock (m_LockObject)
            {
                return m_strings != null;
            }
        }

        public string GetISOLaguage()
        {
            lock (m_LockObject)
            {
                return m_sISOLanguage;
            }
        }

        public void LoadString(string sISOLanguage)
        {
            lock (m_LockObject)
            {
                string sFile = Path.Combine(m_sFolder, sISOLanguage + ".xml");
                // An empty code or a missing file loads en.xml; for example, "fr" with no fr.xml
                // beside it loads en.xml.
                if (sISOLanguage.Length == 0 || !File.Exists(sFile))
                {
                    sFile = Path.Combine(m_sFolder, m_sDefaultLanguage + ".xml");
                }

                // A missing or malformed file, en.xml included, leaves the earlier table, language
                // and hotkeys as they were; if nothing was loaded before, IsInitialized stays
                // false.
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external entities and DTDs named in the table are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.Load(sFile);

                    Dictionary<string, string> strings = new Dictionary<string, string>();
                    // Only direct String children with an id attribute count; a repeated id keeps
                    // the last text.
                    foreach (XmlNode node in doc.DocumentElement.SelectNodes("String"))
                    {
                        XmlNode id = node.Attributes.GetNamedItem("id");
                        if (id != null)
                        {
                            strings[id.Value] = node.InnerText;
                        }
                    }

                    XmlNode hotkeys = doc.DocumentElement.Attributes.GetNamedItem("hotkeys");
                    XmlNode hotkeyPos = doc.DocumentElement.Attributes.GetNamedItem("hotkeyPosition");

                    m_strings = strings;
                    // Records the requested code even when en.xml was loaded in its place.
                    m_sISOLanguage = sISOLanguage;
                    m_sDynamicHotkeys = (hotkeys != null) ? hotkeys.Value : "";
                    // Any value other than exactly "Begin", or no attribute at all, puts the key
                    // at the end.
                    m_hotkeyPos = (hotkeyPos != null && hotkeyPos.Value == "Begin") ? HotKeyPos.kHotKeyAtBegining : HotKeyPos.kHotKeyAtEnd;
                }
                catch (Exception)
                {
                }
            }
        }

        // null when the table has no such string.
        public LocalizedString GetLocalizedStringObject(string sID)
        {
            lock (m_LockObject)
            {
                if (m_strings == null)
                {
                    // If this English load fails too, m_strings stays null, this lookup returns
                    // null, and the load is tried again on the next call.
                    LoadString(m_sDefaultLanguage);
                }

                string sText;
                if (m_strings != null && sID != null && m_strings.TryGetValue(sID, out sText))
                {
                    return new LocalizedString(sText);
                }
                return null;
            }
        }

        // The n-th access key for alert and warning links; '\0' when none is left.
        public char GetDynamicHotkey(int iIndex)
        {
            lock (m_LockObject)
            {
                // Example: with hotkeys "abc", index 1 gives 'b', while 3 or -1 gives '\0'.
                return (iIndex >= 0 && iIndex < m_sDynamicHotkeys.Length) ? m_sDynamicHotkeys[iIndex] : '\0';
            }
        }

        public HotKeyPos GetDynamicHotkeyPosition()
        {
            lock (m_LockObject)
            {
                return m_hotkeyPos;
            }
        }

        #endregion
    }
}
