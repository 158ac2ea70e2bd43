/*
 * Checks the Action XML that buttons, alert and warning links, and the close action build from the
 * parsed sample documents. Each test parses status.xml through Samples, looks nodes up by key,
 * casts them to their concrete node class and compares the whole generated string. Any change in
 * tag names, element order or escaping therefore breaks these assertions. The link test first runs
 * StringTranslator over the tree. The close test wraps a job list in the device envelope through
 * RBGenericUtil.
 */
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using RedBudWPF.Utility;
using Xunit;

namespace RedBudWPF.Tests
{
    public class ActionTextTests
    {
        [Fact]
        public void SupplyButtonSendsItsActionWithAllParams()
        {
            IRBDataElement buttons = Samples.Parse("status.xml").GetElement("SupplyInformation").GetElement("Settings");
            // The order button's AdditionalParams holds its action param, then ';' and an ink
            // name. ViewSettings repeats only its param, so the two assertions cover both shapes.
            Assert.Equal("<Action><INFO><TYPE>ORDER</TYPE><ID>HandleLaunch</ID><DESC>Order supplies</DESC>"
                         + "<ActionParam>RBORDERSUPPLIES</ActionParam><AdditionalParams>RBORDERSUPPLIES;Cyan</AdditionalParams></INFO></Action>",
                         ((ButtonNode)buttons.GetElement("OrderSupplies")).GetActionXML());
            Assert.Equal("<Action><INFO><TYPE>SETTINGS</TYPE><ID>HandleLaunch</ID><DESC>Settings</DESC>"
                         + "<ActionParam>RBSHOWSETTINGS</ActionParam><AdditionalParams>RBSHOWSETTINGS</AdditionalParams></INFO></Action>",
                         ((ButtonNode)buttons.GetElement("ViewSettings")).GetActionXML());
        }

        [Fact]
        public void AlertAndWarningLinksSendTheirTypeIdAndRawText()
        {
            IRBDataElement root = Samples.Parse("status.xml");
            // The translator runs before the links are read. The DESC still carries only the
            // sentence, without the " (_1)" access-key suffix that translation adds to the node's
            // name.
            root.Accept(new StringTranslator(new ResourceManager(), root));
            IRBDataElement device = root.GetElement("DeviceStatus");
            // Nodes are looked up by id plus their position in the list (MagentaOut2), but the
            // action carries the bare id. Supply alerts get TYPE SUPPLYALERT and plain ones get
            // ALERT.
            Assert.Equal("<Action><INFO><TYPE>SUPPLYALERT</TYPE><ID>MagentaOut</ID><DESC>Magenta ink is empty.</DESC></INFO></Action>",
                         ((AlertNode)device.GetElement("Alerts").GetElement("MagentaOut2")).GetActionXml());
            Assert.Equal("<Action><INFO><TYPE>ALERT</TYPE><ID>PaperJam</ID><DESC>Paper jam in tray 1 (rear).</DESC></INFO></Action>",
                         ((AlertNode)device.GetElement("Alerts").GetElement("PaperJam1")).GetActionXml());
            // Warnings follow the same split: SUPPLYWARNING for the ink warning, WARNING for the
            // door.
            Assert.Equal("<Action><INFO><TYPE>SUPPLYWARNING</TYPE><ID>CyanLow</ID><DESC>Cyan ink is low.</DESC></INFO></Action>",
                         ((WarningNode)device.GetElement("Warnings").GetElement("CyanLow1")).GetActionXml());
            Assert.Equal("<Action><INFO><TYPE>WARNING</TYPE><ID>DoorOpen</ID><DESC>Front door is open.</DESC></INFO></Action>",
                         ((WarningNode)device.GetElement("Warnings").GetElement("DoorOpen2")).GetActionXml());

            // This document is parsed inline so the warning text contains & and <.
            IRBDataElement warnings = new RBDataParser().ParseData(
                "<DeviceInformation><DeviceStatus><Warnings><Warning id=\"TrayLow\" type=\"2\">Trays 1 &amp; 2 hold &lt;10 sheets.</Warning>"
                + "</Warnings></DeviceStatus></DeviceInformation>").GetElement("DeviceStatus").GetElement("Warnings");
            // The single warning is keyed TrayLow1, its id plus its position 1. The expected DESC
            // keeps & and < escaped, so the action stays well-formed XML.
            Assert.Equal("<Action><INFO><TYPE>WARNING</TYPE><ID>TrayLow</ID><DESC>Trays 1 &amp; 2 hold &lt;10 sheets.</DESC></INFO></Action>",
                         ((WarningNode)warnings.GetElement("TrayLow1")).GetActionXml());
        }

        [Fact]
        public void OnCloseActionListsTheShownJobsInsidePrinterEnvelope()
        {
            IRBDataElement root = Samples.Parse("status.xml");
            PrinterInfoNode printer = (PrinterInfoNode)root.GetElement("PrinterInfo");
            JobStatus jobs = (JobStatus)root.GetElement("SpoolerJobs");

            // OnClosejobList turns the job list into the ADDITIONALINFO block. GetActionString
            // wraps it with the printer identifiers and display name in a TakeAction envelope. The
            // status root's node type, cast to int, lands in ParentTypeID as 2.
            string action = RBGenericUtil.GetActionString(RBGenericUtil.OnClosejobList(jobs.GetJobList()),
                printer.GetUniqueID(), printer.GetPrintObjectName(), printer.GetModelName(), printer.GetHardwareName(),
                "Brivotix X100 Series (USB001)", (int)root.GetNodeType());

            // Job ids 12, 13 and 14 appear in the order the jobs were parsed.
            Assert.Equal("<TakeAction><DeviceInformation><uniqueId>USB001-0001</uniqueId><PRINTOBJECTNAME>Brivotix X100 Series</PRINTOBJECTNAME>"
                         + "<ModelName>Brivotix X100</ModelName><HardwareName>X100</HardwareName><DisplayName>Brivotix X100 Series (USB001)</DisplayName>"
                         + "<ParentTypeID>2</ParentTypeID></DeviceInformation>"
                         + "<Action><INFO><TYPE>ONCLOSE</TYPE><ID>ONCLOSE</ID><DESC>Close</DESC></INFO>"
                         + "<ADDITIONALINFO><SpoolJobID>12</SpoolJobID><SpoolJobID>13</SpoolJobID><SpoolJobID>14</SpoolJobID></ADDITIONALINFO></Action></TakeAction>",
                         action);
        }
    }
}
