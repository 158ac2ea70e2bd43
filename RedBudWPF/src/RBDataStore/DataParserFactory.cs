/*
 * Builds, for each dialog kind, a dictionary that maps XML tag names to the parser factories that
 * turn those sections into data elements. Every list pairs the printer-info and dialog-settings
 * factories with the factories for its own dialog. The status list also builds two nested
 * dictionaries: one is handed to the supply-status factory for the ink and supply-settings tags,
 * and one to the device-status factory for the alert and warning tags. Each call creates new
 * factory instances and a new dictionary, so one caller's list shares nothing with another's.
 */
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    class DataParserFactory
    {
        /// <summary>
        /// Status list with five top-level tags: printer info, dialog settings, jobs, supply status
        /// and device status. Dictionary.Add throws ArgumentException if two tag constants have the
        /// same value, so every key used here must be distinct.
        /// </summary>
        public static Dictionary<string, IDataFactory> GetStatusParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                 dataFactoryList = new Dictionary<string, IDataFactory>();
            
            IDataFactory
                printerInfoFactory = new PrinterDataFactory ();
            
            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory ();

            IDataFactory
                jobsDataFactory = new JobsDataFactory ();

            InkDataFactory
                inkFactory = new InkDataFactory();

            SupplySettingsFactory
                suppSettingsFactory = new SupplySettingsFactory();
            // Sub-dictionary for the supply section; only the supply-status factory receives it,
            // so ink and supply-settings tags are resolved inside supply status and not at the top
            // level.
            Dictionary<string, IDataFactory>
                suppDataFactoryList = new Dictionary<string, IDataFactory>();
            suppDataFactoryList.Add(DataElementName.SupplyInkStatusTagName, inkFactory);
            suppDataFactoryList.Add(DataElementName.SupplySettingsTagName, suppSettingsFactory);
            IDataFactory
                suppStatusFactory = new SupplyStatusFactory(suppDataFactoryList);

            IDataFactory
                alertFactory = new AlertDataFactory();

            IDataFactory
                warnFactory = new WarningDataFactory();
            // The same nesting for device status: alert and warning tags are looked up only by the
            // device-status factory.
            Dictionary<string, IDataFactory>
                alertListDictionary = new Dictionary<string, IDataFactory>();
            alertListDictionary.Add(DataElementName.DeviceAlertsTagName, alertFactory);
            alertListDictionary.Add(DataElementName.DeviceWarningsTagName, warnFactory);

            IDataFactory
                deviceStatusFactory = new DeviceSatusDataFactory(alertListDictionary);

            // All factories exist before they are registered, and the order of the Add calls has
            // no effect on lookup.
            dataFactoryList.Add (DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory);
            dataFactoryList.Add (DataElementName.JobStatusRootTagName, jobsDataFactory);
            dataFactoryList.Add (DataElementName.SupplyStatusRootTagName, suppStatusFactory);
            dataFactoryList.Add(DataElementName.DeviceStatusRootTagName, deviceStatusFactory);

            return (dataFactoryList);
        }

        /// <summary>
        /// Settings dialog list with three entries: the shared printer-info and dialog-settings
        /// factories plus the factory for the settings section.
        /// </summary>
        public static Dictionary<string, IDataFactory> GetSettingsParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                 dataFactoryList = new Dictionary<string, IDataFactory>();

            IDataFactory
                printerInfoFactory = new PrinterDataFactory();

            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory();

            IDataFactory
               RBSettingsFactory = new RBSettingsDataFactory();

            dataFactoryList.Add(DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory); 
            dataFactoryList.Add(DataElementName.RBSettingsTagName, RBSettingsFactory);

            return (dataFactoryList);
        }
        /// <summary>
        /// About dialog list, built the same way with the about-details factory as its third entry.
        /// </summary>
        public static Dictionary<string, IDataFactory> GetAboutParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                  dataFactoryList = new Dictionary<string, IDataFactory>();

            IDataFactory
                printerInfoFactory = new PrinterDataFactory();

            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory();

            IDataFactory
                aboutDlgFactory = new AboutDlgDataFactory();

            dataFactoryList.Add(DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory);
            dataFactoryList.Add(DataElementName.RBAboutDetailsTagName, aboutDlgFactory);

            return (dataFactoryList);
        }

        /// <summary>
        /// Message dialog list; its third factory parses the message-details section.
        /// </summary>
        public static Dictionary<string, IDataFactory> GetMessageDlgParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                    dataFactoryList = new Dictionary<string, IDataFactory>();

            IDataFactory
                printerInfoFactory = new PrinterDataFactory();

            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory();

            IDataFactory
                messageFactory = new RBMessageDataFactory();

            dataFactoryList.Add(DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory);
            dataFactoryList.Add(DataElementName.RBMessageDetailsTagName, messageFactory);

            return (dataFactoryList);
        }

        /// <summary>
        /// Supply email dialog list; its third factory parses the email-supply details.
        /// </summary>
        public static Dictionary<string, IDataFactory> GetEmailSupplyParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                    dataFactoryList = new Dictionary<string, IDataFactory>();

            IDataFactory
                printerInfoFactory = new PrinterDataFactory();

            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory();

            IDataFactory
                emailFactory = new SupplyEmailDataFactory();

            dataFactoryList.Add(DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory);
            dataFactoryList.Add(DataElementName.RBEmailSupplyDetailsTagName, emailFactory);

            return (dataFactoryList);
        }

        /// <summary>
        /// Device supported-language list, again the two shared factories plus the language
        /// factory.
        /// </summary>
        public static Dictionary<string, IDataFactory> GeDeviceSuppLanguageParserFactoryList()
        {
            Dictionary<string, IDataFactory>
                    dataFactoryList = new Dictionary<string, IDataFactory>();

            IDataFactory
                printerInfoFactory = new PrinterDataFactory();

            IDataFactory
                DialogSettingsFactory = new WndSettingsDataFactory();

            IDataFactory
                devSuppLangFactory = new RBDevSuppLangDataFactory();

            dataFactoryList.Add(DataElementName.PrinterInfoTagName, printerInfoFactory);
            dataFactoryList.Add(DataElementName.DialogSettingsTagName, DialogSettingsFactory);
            dataFactoryList.Add(DataElementName.DeviceSuppLangTagName, devSuppLangFactory);

            return (dataFactoryList);
        }
    }

    /// <summary>
    /// Contract that every factory in these lists fulfils: Parse receives the XML node for its tag
    /// and returns the built element.
    /// </summary>
    interface IDataFactory
    {
        IRBDataElement Parse (XmlNode dataNode);
    }
}
