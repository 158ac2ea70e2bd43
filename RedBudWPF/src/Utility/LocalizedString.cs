/*
 * Converts a description that uses & to mark its access key into WPF's underscore form and records
 * the key character: "&Print" gives text "_Print" with hotkey P.
 */
using System;

namespace RedBudWPF.Utility
{
    public class LocalizedString
    {
        public LocalizedString(string sDesc)
        {
            // An empty description keeps the empty text and no hotkey.
            if (sDesc.Length > 0)
            {
                int nPos = sDesc.IndexOf('&');
                if (nPos > -1)
                {
                    // The character after the first & is the hotkey; a trailing & leaves the
                    // hotkey at '\0' while still enabling it.
                    string sHotKey = (nPos + 1 < sDesc.Length) ? sDesc.Substring(nPos + 1, 1) : "";
                    if (sHotKey.Length > 0)
                    {
                        m_cHotKey = sHotKey[0];
                    }
                    // Every & is replaced, not only the first: "A&B&C" becomes "A_B_C" with hotkey
                    // B.
                    m_sStringDesc = sDesc.Replace('&','_');
                    m_bHotkeyEnabled = true;
                }
                else
                {
                    m_sStringDesc = sDesc;
                    m_bHotkeyEnabled = false;
                }
            }
        }

        public string GetStringText()
        {
            return m_sStringDesc;
        }

        public Boolean IsHotKeyEnabled()
        {
            return m_bHotkeyEnabled;
        }

        public Char GetHotKey()
        {
            return m_cHotKey;
        }

        private string m_sStringDesc = "";
        private bool m_bHotkeyEnabled = false;
        private Char m_cHotKey;
    }
}
