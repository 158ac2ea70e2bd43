/*
 * Checks what StringTranslator writes into parsed trees: tab names with underscore access keys,
 * ink descriptions with percentages, job status texts, button labels and numbered link texts. It
 * also covers the right-to-left layout and ResourceManager's fallbacks. Translate parses the XML
 * and walks it once with a fresh ResourceManager, so every test sees the default language's
 * strings.
 */
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using RedBudWPF.Utility;
using Xunit;

namespace RedBudWPF.Tests
{
    public class StringTranslatorTests
    {
        static IRBDataElement Translate(string xml)
        {
            IRBDataElement root = new RBDataParser().ParseData(xml);
            root.Accept(new StringTranslator(new ResourceManager(), root));
            return root;
        }

        [Fact]
        public void StatusDocumentGetsTabNamesHotkeysInkJobButtonAndLinkTexts()
        {
            IRBDataElement root = Translate(Samples.Read("status.xml"));

            IRBDataElement device = root.GetElement("DeviceStatus");
            // The underscore marks the access key, and GetHotKey returns the character that
            // follows it.
            Assert.Equal("_Device", device.GetName());
            Assert.Equal('D', device.GetHotKey());
            Assert.Equal("Alerts and warnings of the printer", device.GetDescription());
            Assert.Equal("_Jobs", root.GetElement("SpoolerJobs").GetName());

            IRBDataElement inks = root.GetElement("SupplyInformation").GetElement("InkStatus");
            // Ink text is the name, a space and the percentage. Magenta's NODATA_INT level becomes
            // Unknown.
            Assert.Equal("Black 45%", inks.GetElement("Black").GetDescription());
            Assert.Equal("Magenta Unknown", inks.GetElement("Magenta").GetDescription());

            JobNode job = (JobNode)root.GetElement("SpoolerJobs").GetElement("14");
            Assert.Equal("Paused", job.GetLocalizedJobStatus());
            Assert.Equal("Document", job.GetIconDesc());

            IRBDataElement button = root.GetElement("SupplyInformation").GetElement("Settings").GetElement("OrderSupplies");
            Assert.Equal("_Order Supplies...", button.GetName());
            Assert.Equal('O', button.GetHotKey());

            // links get the table's access keys in turn; plain-text rows get none
            IRBDataElement alerts = device.GetElement("Alerts");
            // Link rows take access keys from the dynamic table in sequence, continuing from
            // alerts into warnings. PaperJam1 gets 1 and MagentaOut2 gets 2. CommFailure3 is plain
            // text and takes none, so CyanLow1 gets 3.
            Assert.Equal("Paper jam in tray 1 (rear). (_1)", alerts.GetElement("PaperJam1").GetName());
            Assert.Equal("Magenta ink is empty. (_2)", alerts.GetElement("MagentaOut2").GetName());
            Assert.False(alerts.GetElement("CommFailure3").IsHotkeyEnabled());
            Assert.Equal("Unknown", ((AlertNode)alerts.GetElement("CommFailure3")).GetIconDesc());
            Assert.Equal('3', device.GetElement("Warnings").GetElement("CyanLow1").GetHotKey());
        }

        [Fact]
        public void RightToLeftDocumentGetsMarksAndPercentFirst()
        {
            // Flips the reading-order flag in the sample text before parsing.
            IRBDataElement root = Translate(Samples.Read("status.xml").Replace(
                "<ReadingOrderRTL>0</ReadingOrderRTL>", "<ReadingOrderRTL>1</ReadingOrderRTL>"));

            // In right-to-left order the percent sign moves before the name and the number comes
            // last.
            Assert.Equal("%Black 45", root.GetElement("SupplyInformation").GetElement("InkStatus").GetElement("Black").GetDescription());
            // Left-to-right marks (U+200E) enclose the final period, so it stays next to the
            // sentence in a right-to-left run.
            Assert.Equal("Paper jam in tray 1 (rear)\u200E.\u200E (_1)",
                         root.GetElement("DeviceStatus").GetElement("Alerts").GetElement("PaperJam1").GetName());
        }

        [Fact]
        public void MissingLanguageFallsBackToEnglishAndMissingIdGivesNull()
        {
            ResourceManager resManager = new ResourceManager();
            // "xx" has no string table, yet the manager still initialises, reports "xx" as its ISO
            // language and serves English text.
            resManager.LoadString("xx");
            Assert.True(resManager.IsInitialized());
            Assert.Equal("xx", resManager.GetISOLaguage());
            Assert.Equal("_Supplies", resManager.GetLocalizedStringObject("idSupplyTab").GetStringText());
            // An unknown id gives null, not an empty string, so callers must check before calling
            // GetStringText.
            Assert.Null(resManager.GetLocalizedStringObject("noSuchString"));
            // Index 8 gives '9', while index 9 is past the end of the table and yields '\0'.
            Assert.Equal('9', resManager.GetDynamicHotkey(8));
            Assert.Equal('\0', resManager.GetDynamicHotkey(9));
        }
    }
}
