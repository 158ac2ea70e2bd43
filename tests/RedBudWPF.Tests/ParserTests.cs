/*
 * Checks that RBDataParser turns each sample document into a tree whose root node type matches the
 * document kind and whose typed nodes expose the parsed values. The tests cast looked-up elements
 * to concrete node classes, so a changed key or class in the parser shows up here as a failed
 * lookup or cast. One test walks the status tree with RecordingVisitor to pin the order in which
 * Accept dispatches. Others feed inline XML to check defaults for missing values, empty message
 * data and an unrecognised root.
 */
using System.Collections.Generic;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using Xunit;

namespace RedBudWPF.Tests
{
    public class ParserTests
    {
        [Fact]
        public void StatusDocumentGivesPrinterSettingsJobsInksAlertsAndButtons()
        {
            IRBDataElement root = Samples.Parse("status.xml");
            Assert.Equal(nodeType.kStatusRootNode, root.GetNodeType());

            PrinterInfoNode printer = (PrinterInfoNode)root.GetElement("PrinterInfo");
            Assert.Equal("USB001-0001", printer.GetUniqueID());
            Assert.Equal("Brivotix X100 Series", printer.GetPrintObjectName());
            Assert.Equal("Brivotix", printer.GetVendorName());

            // Window settings arrive as typed values: flags as bools, the display time as an int,
            // and the language, tab and position as strings.
            WindowSettingsNode settings = (WindowSettingsNode)root.GetElement("WindowSettings");
            Assert.True(settings.IsNotificationInterested());
            Assert.False(settings.GetDisposeWndFlag());
            Assert.Equal(30, settings.GetDisplayTime());
            Assert.True(settings.IsWindowMaximized());
            Assert.False(settings.IsRTL());
            Assert.Equal("en", settings.GetLanguage());
            Assert.Equal("DeviceTab", settings.GetPriorityTab());
            Assert.Equal("BottomRight", settings.GetDialogPosition());

            JobStatus jobs = (JobStatus)root.GetElement("SpoolerJobs");
            Assert.Equal(3, jobs.GetElementCount());
            // Jobs are keyed by their job id, not by their position.
            JobNode job = (JobNode)jobs.GetElement("13");
            Assert.Equal("letter.docx", job.GetDocumentName());
            Assert.Equal("Spooling", job.GetJobStatus());

            SupplyStatus supplies = (SupplyStatus)root.GetElement("SupplyInformation");
            Assert.Equal(nodeType.kSupplyRootNode, supplies.GetNodeType());
            IRBDataElement inks = supplies.GetElement("InkStatus");
            Assert.Equal(45, ((InkNode)inks.GetElement("Black")).GetInkStatus());
            // Magenta gives the NODATA_INT sentinel instead of a percentage. StringTranslatorTests
            // shows that such an ink is described as Unknown.
            Assert.Equal(RedBudAPIConstants.NODATA_INT, ((InkNode)inks.GetElement("Magenta")).GetInkStatus());

            IRBDataElement buttons = supplies.GetElement("Settings");
            ButtonNode viewSettings = (ButtonNode)buttons.GetElement("ViewSettings");
            Assert.True(viewSettings.IsButtonVisible());
            Assert.Equal("RBSHOWSETTINGS", viewSettings.GetActionParam());
            // AdditionalParam keeps the ';'-joined text as a single string.
            Assert.Equal("RBORDERSUPPLIES;Cyan", ((ButtonNode)buttons.GetElement("OrderSupplies")).GetAdditionalParam());
            // A hidden button still exists as a node, and its visibility is read from the
            // document.
            Assert.False(((ButtonNode)buttons.GetElement("EmailSupplies")).IsButtonVisible());

            DeviceStatus device = (DeviceStatus)root.GetElement("DeviceStatus");
            // The count is 5: three alerts plus two warnings. Supply and comm-failure nodes count
            // once here, even though the visitor log lists them twice.
            Assert.Equal(5, device.GetTotalAlertWrnCount());
            IRBDataElement alerts = device.GetElement("Alerts");
            // The alert's node type follows its kind. PaperJam1 is a plain alert, MagentaOut2 a
            // supply alert that also lists its inks, and CommFailure3 a comm-failure alert that is
            // not a hyperlink.
            Assert.Equal(nodeType.kAlertNode, alerts.GetElement("PaperJam1").GetNodeType());
            AlertNode supplyAlert = (AlertNode)alerts.GetElement("MagentaOut2");
            Assert.Equal(nodeType.kSupplyAlertNode, supplyAlert.GetNodeType());
            Assert.Equal(new List<string> { "Magenta" }, supplyAlert.GetInkList());
            AlertNode commFail = (AlertNode)alerts.GetElement("CommFailure3");
            Assert.Equal(nodeType.kCommFailAlert, commFail.GetNodeType());
            Assert.False(commFail.IsHyperLink());
            Assert.Equal(nodeType.kSupplyWarningNode, device.GetElement("Warnings").GetElement("CyanLow1").GetNodeType());
        }

        [Fact]
        public void StatusRootVisitsWindowSettingsFirstThenTabsInOrderThenDrawing()
        {
            RecordingVisitor visitor = new RecordingVisitor();
            Samples.Parse("status.xml").Accept(visitor);
            // WindowSettings (DlgInfo) comes right after the root, then the job, supply and
            // alert/warning subtrees in turn, with Drawing last. Supply and comm-failure alerts
            // log Alert first and then their own entry, as do supply warnings. So the five entries
            // after AlertRoot stand for three alerts.
            Assert.Equal("Status DlgInfo JobRoot Job Job Job SupplyRoot InkRoot Ink Ink Ink Ink ButtonRoot Button Button Button "
                         + "AlertWarnRoot AlertRoot Alert Alert SupplyAlert Alert CommFail WarnRoot Warn SupplyWarn Warn Drawing",
                         visitor.Log.Trim());
        }

        [Fact]
        public void SettingsDocumentGivesIntegersAndLanguages()
        {
            IRBDataElement root = Samples.Parse("settings.xml");
            Assert.Equal(nodeType.kSettingsRootNode, root.GetNodeType());
            // Numeric settings parse to ints, while the preferred language id stays a string.
            RBPrinterSettingsNode settings = (RBPrinterSettingsNode)root.GetElement("AllSettings");
            Assert.Equal("Brivotix X100 Series", settings.GetPrintObjectName());
            Assert.Equal(10, settings.GetWarningSettings());
            Assert.Equal(0, settings.GetCompleteJobSettings());
            Assert.Equal(1, settings.GetShowMaximizedSettings());
            Assert.Equal(10, settings.GetAutoCloseSettings());
            Assert.Equal("1033", settings.GetPrefLangId());
            Assert.Equal(3, settings.getNoOfDevLang());
            // Device language names are looked up by their language id string.
            Assert.Equal("Français", settings.GetDevLangName("1036"));
        }

        [Fact]
        public void ModalAndLanguageDocumentsGiveTheirDetails()
        {
            IRBDataElement about = Samples.Parse("about.xml");
            Assert.Equal(nodeType.kAboutRootNode, about.GetNodeType());
            Assert.Equal("Version 1.0.0.0", ((RBAboutDataNode)about.GetElement("AboutDetails")).GetApplicationVersion());

            IRBDataElement message = Samples.Parse("message.xml");
            Assert.Equal(nodeType.kMessageWindowRootNode, message.GetNodeType());
            RBMessageNode details = (RBMessageNode)message.GetElement("MessageDetails");
            Assert.Equal(1, details.GetMessageBoxType());
            Assert.StartsWith("<TakeAction>", details.GetMessageData("ActionString"));
            Assert.Contains("RBCANCEL", details.GetMessageData("BlankMtmnUrl"));

            IRBDataElement email = Samples.Parse("email.xml");
            Assert.Equal(nodeType.kSupplyEmailRootNode, email.GetNodeType());
            SupplyEmailNode mail = (SupplyEmailNode)email.GetElement("EmailInfo");
            Assert.Equal("orders@example.com", mail.GetEmailAddress());
            Assert.Equal("Supply order for Brivotix X100", mail.GetEmailSubject());

            IRBDataElement lang = Samples.Parse("devlanguage.xml");
            Assert.Equal(nodeType.kDevSuppLangRootNode, lang.GetNodeType());
            RBDevSuppLangNode langs = (RBDevSuppLangNode)lang.GetElement("LanguageSetting");
            Assert.Equal("1036", langs.GetDevLangIdAt(1));
        }

        [Fact]
        public void MessageWithoutDataKeepsBothKeysAndUnknownRootGivesNull()
        {
            // Only MessageText is given, yet both data keys must still resolve, each to an empty
            // string.
            IRBDataElement message = new RBDataParser().ParseData(
                "<MessageInformation><MessageDetails><MessageText>x</MessageText></MessageDetails></MessageInformation>");
            RBMessageNode details = (RBMessageNode)message.GetElement("MessageDetails");
            Assert.Equal("", details.GetMessageData("ActionString"));
            Assert.Equal("", details.GetMessageData("BlankMtmnUrl"));

            // A root element the parser does not recognise yields null rather than a node.
            Assert.Null(new RBDataParser().ParseData("<PrinterList><PrinterInfo/></PrinterList>"));
        }

        [Fact]
        public void MissingWindowSettingsValuesGiveDefaults()
        {
            // ReadingOrderRTL written as "true" is accepted; status.xml writes the flag as 0 or 1.
            // An empty DisplayTime falls back to -1, and the absent notification flag falls back
            // to false.
            IRBDataElement root = new RBDataParser().ParseData(
                "<DeviceInformation><WindowSettings><ReadingOrderRTL>true</ReadingOrderRTL><DisplayTime></DisplayTime></WindowSettings></DeviceInformation>");
            WindowSettingsNode settings = (WindowSettingsNode)root.GetElement("WindowSettings");
            Assert.True(settings.IsRTL());
            Assert.False(settings.IsNotificationInterested());
            Assert.Equal(-1, settings.GetDisplayTime());
        }
    }
}
