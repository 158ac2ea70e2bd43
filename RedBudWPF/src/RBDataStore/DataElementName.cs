/*
 * Holds the XML element names the data store works with. Root tag names identify a whole document
 * tree, and RBDataParser uses some of them as keys to pick a parser. Child tag names identify
 * elements inside those trees, and callers look them up with GetElement.
 */
using System;


namespace RedBudWPF.RBDataStore
{
    public class DataElementName
    {
        public DataElementName()
        {

        }
        // Root Nodes name
        public static String StatusRootTagName = "DeviceInformation";
        public static String SettingsRootTagName = "SettingsInfo"; 
        public static String JobStatusRootTagName = "SpoolerJobs";
        public static String SupplyStatusRootTagName = "SupplyInformation";
        public static String DeviceStatusRootTagName = "DeviceStatus";



        //Child Nodes name
        
        public static String PrinterInfoTagName = "PrinterInfo"; 
        /// <summary>
        /// StringTranslator and the UI commands fetch the window settings node by this name and
        /// cast the result to WindowSettingsNode.
        /// </summary>
        public static String DialogSettingsTagName = "WindowSettings";        
        public static String SupplyInkStatusTagName = "InkStatus"; 
        public static String SupplySettingsTagName = "Settings"; 
        
        public static String DeviceAlertsTagName = "Alerts"; 
        public static String DeviceWarningsTagName = "Warnings";
        
        //RedBud settings
        //Child Nodes name
        public static String RBSettingsTagName = "AllSettings"; 
        
        //RedBud information
        //Root Nodes name
        public static String RBAboutRootTagName = "AboutInformation";
        public static String RBAboutDetailsTagName = "AboutDetails";

        //Message Dlg
        //Root Nodes name
        public static String RBMessageRootTagName = "MessageInformation";
        public static String RBMessageDetailsTagName = "MessageDetails";


        //Email Supply
        //Root Nodes name
        public static String RBEmailSupplyRootTagName = "EmailMessage";
        public static String RBEmailSupplyDetailsTagName = "EmailInfo";


        //Device Supplies Languages
        public static String DeviceSuppLangTagName = "LanguageSetting";
        /// <summary>
        /// Registered in RBDataParser as the root of the device supplies language list.
        /// </summary>
        public static String DeviceSuppLangRootTagName = "DevSuppLanguageList";
    }
}
