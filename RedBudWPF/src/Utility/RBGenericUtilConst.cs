/*
 * Fixed XML fragments for action requests; CloseInfo is the INFO block OnClosejobList puts into
 * close actions, and only AboutDlgParam is a complete Action element, the others being sibling
 * elements without a root.
 */
using System;

namespace RedBudWPF.Utility
{
    class RBGenericUtilConst
    {
        public static string SettingsDlgParam = "<TYPE>SETTINGS</TYPE><ActionParam>RBSENDSETTINGS</ActionParam>";
        public static string LangSettingsDlgParam = "<ID>LangMismatch</ID><ActionParam>RBSENDLANGSETTINGS</ActionParam>";
        public static string CloseInfo = "<INFO><TYPE>ONCLOSE</TYPE><ID>ONCLOSE</ID><DESC>Close</DESC></INFO>";
        public static string AboutDlgParam = "<Action><INFO><ID>HandleLaunch</ID><ActionParam>RBSHOWABOUT</ActionParam></INFO></Action>";
    }
}
