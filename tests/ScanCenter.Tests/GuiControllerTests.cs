/*
 * Drives the one process-wide GUI controller through its string-keyed Invoke commands, in the
 * order the screens use them, and checks each reply as well as the files written to disk. Every
 * test reads the same GuiController.Instance, so the connected device, preset selection, save
 * settings and review pages carry over from one test to the next. For that reason, tests that scan
 * call Connect first, and review tests call ResetScanPages first. The static constructor points
 * user data at a per-run temp root, and every save folder is a subfolder of that root. A scan is
 * judged by its error code and by counting the page_*.png files in the folder named in the save
 * settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Calterel.Gui;
using Calterel.Gui.Controller;
using Xunit;

// The controller and its scan framework are process-wide singletons: run the tests one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanCenter.Tests
{
    /// The controller commands the screens invoke, over the scan framework stand-in. User data (presets,
    /// device history, save settings) goes to a temp folder: .NET reads LocalApplicationData from
    /// XDG_DATA_HOME on Linux.
    public class GuiControllerTests
    {
        /// <summary>
        /// Static, so the environment variable and every test share one root; the "N" format gives
        /// 32 hex digits with no hyphens, which makes a fresh folder name for each run.
        /// </summary>
        private static readonly string root_ = Path.Combine(Path.GetTempPath(), "ScanCenterTests-" + Guid.NewGuid().ToString("N"));
        private readonly GuiController ctrl_;

        static GuiControllerTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root_, "data"));
        }

        /// <summary>
        /// xUnit builds a new object for each test, but Instance is shared, so nothing about the
        /// controller is reset here.
        /// </summary>
        public GuiControllerTests()
        {
            ctrl_ = GuiController.Instance;
        }

        /// <summary>
        /// Sends a framework command and its payload through the single invokeFwApi entry. "as
        /// string" turns a non-string reply into null instead of throwing.
        /// </summary>
        private string Fw(string command, string payload = "")
        {
            return ctrl_.Invoke("invokeFwApi", command, payload) as string;
        }

        private static string Folder(string name)
        {
            string folder = Path.Combine(root_, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Save settings as a bare XML fragment: no file dialog, the target folder and the base
        /// name "page". Callers append it after tags such as &lt;mode&gt;, and the scans then write
        /// page_*.png files.
        /// </summary>
        private static string Save(string folder)
        {
            return "<showFileSave>False</showFileSave><directory>" + folder + "</directory><filename>page</filename>";
        }

        /// A data manager as a screen creates it; Initialize stops at the WPF-bound property manager
        /// after keeping the controller, which is all connectDevice and GetPresetsData need.
        private SytatiaScanDataManager DataManager()
        {
            SytatiaScanDataManager manager = new SytatiaScanDataManager();
            try { manager.Initialize(ctrl_, "", "PresetPage", null); } catch (Exception) { }
            return manager;
        }

        private void Connect(string name, string ip)
        {
            Assert.True(DataManager().connectDevice("<Device><name>" + name + "</name><ip>" + ip + "</ip></Device>"));
        }

        private static XElement Page(string info)
        {
            return XElement.Parse(info);
        }

        [Fact]
        public void StringsAndOemStringsComeFromTheTable()
        {
            LocalizeAdapter adapter = LocalizeAdapter.Instance;
            // The four arguments are controller command names for strings, language code,
            // right-to-left layout and metric units. Any exception is swallowed, so the asserts
            // below are what show the lookups work.
            try { adapter.Initialize(ctrl_, "getGuiString", "getAppLangCode", "isRtlLayout", "isMetricSystem"); } catch (Exception) { }
            // The table text comes back as stored, ampersand included.
            Assert.Equal("&About", adapter.getLocalString("LBL_ABOUT"));
            Assert.Equal("en", adapter.AppLangCode);
            Assert.False(adapter.IsRtl);
            Assert.Equal("Scan Center", ctrl_.Invoke("getOemString", "ApplicationName"));
            // Only non-empty is checked, so the test does not depend on any particular version
            // value.
            Assert.NotEqual("", ctrl_.Invoke("getOemString", "ProductVersion"));
            foreach (string id in new[] { "LBL_FILESAVE_WINDOW", "LBL_DEV_SEARCH_SCRN_NAME", "LBL_CLOSING_SESSION_WAIT", "LBL_LAUNCH_DEV_SEARCH_SCRN",
                "LBL_UNITUS", "HELP_NO_DEVICE_FOUND", "HELP_SHORTCUT_INSTRUCTION", "HELP_LASTPAGE", "MSGSTRING_SHORTCUT_LIST_FULL",
                "ERRORSTRING_DEVICE_DISCONNECTED", "MSGSTRING_CONFIRM_MOVE_PRE_SCREEN", "CopyrightText" })
            {
                Assert.NotEqual("", ctrl_.Invoke("getGuiString", id));
            }
            // an unknown id is an empty string, never null
            Assert.Equal("", ctrl_.Invoke("getGuiString", "LBL_NONE"));
        }

        [Fact]
        public void DeviceChosenByNameAndAddressIsConnectedAndRemembered()
        {
            Connect("Office MFP", "127.0.0.1");
            Assert.Equal("Office MFP", ctrl_.Invoke("getDeviceFreindlyName"));
            Assert.Equal("127.0.0.1", ctrl_.Invoke("getDeviceIPAddress"));
            // The display name is the friendly name and the address joined by " : ".
            Assert.Equal("Office MFP : 127.0.0.1", ctrl_.Invoke("getDeviceDisplayName"));
            Assert.Equal(true, ctrl_.Invoke("isNetworkPort"));
            // PresetPage on Connected: remember the device, then show the history in the combo
            string identity = "<Device><name>Office MFP</name><ip>127.0.0.1</ip></Device>";
            // First the device is recorded in the history list, then it is marked as the current
            // one; the combo below is built from that history.
            Fw("MODULE_SCAN.SetLastSelectedDevice", identity);
            Fw("MODULE_SCAN.SetSelectedDevice", identity);
            XElement combo = XElement.Parse((string)ctrl_.Invoke("FormatDeviceList", Fw("MODULE_SCAN.GetLastSelectedDeviceList"), "1"));
            Assert.Equal("Office MFP : 127.0.0.1", combo.Elements("item").First().Value);
            Assert.Equal("1", (string)combo.Attribute("select"));
            Assert.Equal(ctrl_.Invoke("getGuiString", "LBL_LAUNCH_DEV_SEARCH_SCRN"), combo.Elements("item").Last().Value);
            Assert.True(File.Exists(Path.Combine(root_, "data", "Calterel", "ScanCenter", "state.xml")));
            // not connected: only the device search can be chosen
            combo = XElement.Parse((string)ctrl_.Invoke("getDeviceList", "0"));
            Assert.Equal("false", (string)combo.Elements("item").First().Attribute("enabled"));
            // and nothing is chosen: a chosen entry would make PresetPage reconnect or reopen the search
            Assert.Null(combo.Elements("item").FirstOrDefault(i => (string)i.Attribute("id") == (string)combo.Attribute("select")));

            // a USB scanner: no address
            Connect("Desk Scanner", "USB");
            // The "USB" ip gives an empty address and a non-network port, yet the display name
            // still shows "USB".
            Assert.Equal("", ctrl_.Invoke("getDeviceIPAddress"));
            Assert.Equal(false, ctrl_.Invoke("isNetworkPort"));
            Assert.Equal("Desk Scanner : USB", ctrl_.Invoke("getDeviceDisplayName"));
        }

        [Fact]
        public void UnknownDeviceCannotScan()
        {
            Connect("No Such Scanner", "127.0.0.1");
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode>" + Save(Folder("unknown")));
            // Convert.ToInt32 accepts the code whether the controller returns a number or a
            // numeric string.
            Assert.NotEqual(0, Convert.ToInt32(ctrl_.Invoke("getLastErrorCode")));
            Assert.Empty(Directory.GetFiles(Folder("unknown")));
        }

        [Fact]
        public void PresetsAreListedSelectedSavedWithShortcutAndDeleted()
        {
            Connect("Office MFP", "127.0.0.1");
            Fw("MODULE_SCAN.SetSelectedDevice", "<Device><name>Office MFP</name><ip>127.0.0.1</ip></Device>");
            SytatiaScanDataManager manager = DataManager();
            // PresetPage.CreatePresetLayout
            PresetAdapter presets = PresetAdapter.Instance;
            // Preset data comes from the data manager, and the icon table from the framework's
            // getPresetIcons. Before any selection, the default and current preset are both
            // "_PDF".
            presets.Initialize(ctrl_, manager.GetPresetsData(), Fw("MODULE_SCAN.getPresetIcons"));
            Assert.Equal("_PDF", presets.GetDefaultSelectedPreset());
            Assert.Equal("_PDF", presets.GetCurrentSelectedPreset());
            // The ^[COLOR_MODE]^ token stays in the stored path unresolved.
            Assert.Equal("^[COLOR_MODE]^/icons/pdf_main.png", presets.GetPresetItem("_PDF").mainPageImage_);
            presets.SelectPreset("_PHOTO", true);
            Assert.Equal("_PHOTO", presets.GetCurrentSelectedPreset());

            // PresetSaveDialog result, as SettingsPage.AddPresetToList hands it on
            string presetXml = "<presetxml><_T0ZGSUNF name=\"Office\" isCurSelected=\"True\" isDefSelected=\"False\" isFactoryDefault=\"False\" hasDesktopShortcut=\"True\" hasPreview=\"False\" icon=\"ICON_DOC\" presetType=\"PDF\">" +
                "<MainPage><ScanConfigData><Property name= \"colordepth\" select=\"COLORDEPTH_GRAY\" /></ScanConfigData></MainPage></_T0ZGSUNF></presetxml>";
            // AddPreset returns the preset id taken from the element name inside <presetxml>.
            Assert.Equal("_T0ZGSUNF", presets.AddPreset(presetXml));
            // The payload is the preset XML, a colon, then extraData. NewPresetId must equal the
            // element name used above, and oldPresetId names the preset that was current before
            // the save.
            Fw("MODULE_SCAN.SavePreset", presetXml + ":<extraData><isNewPreset>True</isNewPreset><oldPresetId>_PDF</oldPresetId><preview>False</preview><NewPresetId>_T0ZGSUNF</NewPresetId></extraData>");
            presets.UpdatePresetInformation(manager.GetPresetsData());
            Assert.Equal(1, presets.GetCustomPresetCount());
            Assert.True(presets.GetPresetItem("_T0ZGSUNF").hasDesktopShortcut_);
            Assert.Equal("_T0ZGSUNF", presets.GetCurrentSelectedPreset());
            Assert.True(presets.CheckShortcutAvailability("_T0ZGSUNF"));
            // The shortcut is looked up by the preset's name "Office", not by its id, and the
            // reply is the lowercase string "true" or "false".
            Assert.Equal("true", Fw("MODULE_SCAN.IsDesktopShortcutExists", "Office"));
            // hasPreview, written as "False", reads back as lowercase "false".
            Assert.Equal("false", Fw("MODULE_SCAN.GetPresetAttributeValue", "<PresetType>USER</PresetType><PresetId>_T0ZGSUNF</PresetId><AttributeName>hasPreview</AttributeName>"));
            // SettingsPage reads the preset's settings
            Assert.Equal("Office", manager.PopulatePresetData(manager.GetPresetsData("_T0ZGSUNF", false)));

            // deleted, for good; a factory preset is not
            Assert.True(presets.RemovePreset("_T0ZGSUNF"));
            Assert.True(presets.RemovePreset("_PDF"));
            presets.UpdatePresetInformation(manager.GetPresetsData());
            Assert.False(presets.isPresetExists("_T0ZGSUNF"));
            Assert.True(presets.isPresetExists("_PDF"));
            // Deleting the custom preset also removed its desktop shortcut.
            Assert.Equal("false", Fw("MODULE_SCAN.IsDesktopShortcutExists", "Office"));
        }

        [Fact]
        public void FeederScanWritesEveryPageIntoTheSaveFolder()
        {
            Connect("Office MFP", "127.0.0.1");
            string folder = Folder("feeder");
            // The feeder with duplex on means each sheet yields two pages.
            Fw("MODULE_SCAN.SetScanConfigInfo", "<ScanConfigData><Property name= \"docsource\" select=\"DOCSOURCE_ADF\" /><Property name= \"duplex\" select=\"DUPLEX_ON\" /></ScanConfigData>");
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode>" + Save(folder));
            // The error code is checked before the files are counted, so a failed scan is reported
            // as such rather than as a wrong count.
            Assert.Equal(0, Convert.ToInt32(ctrl_.Invoke("getLastErrorCode")));
            // three sheets, both sides
            Assert.Equal(6, Directory.GetFiles(folder, "page_*.png").Length);
        }

        [Fact]
        public void GlassScanAnotherAgainAndFinish()
        {
            Connect("Office MFP", "127.0.0.1");
            string folder = Folder("glass");
            string save = Save(folder);
            Fw("MODULE_SCAN.SetScanConfigInfo", "<ScanConfigData><Property name= \"docsource\" select=\"DOCSOURCE_FLATBED\" /><Property name= \"filetype\" select=\"FILETYPE_PDF\" /></ScanConfigData>");
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode>" + save);
            // a multi-page file: the framework waits for the scan-another answer
            Assert.Empty(Directory.GetFiles(folder));
            // The same save settings go with each answer to the scan-another prompt. The page
            // count is checked only after FinishScanJob.
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><rescanNeeded>0</rescanNeeded>" + save);
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><rescanNeeded>1</rescanNeeded>" + save);
            Fw("MODULE_SCAN.FinishScanJob", save);
            Assert.Equal(2, Directory.GetFiles(folder, "page_*.png").Length);
        }

        [Fact]
        public void ReviewEditsChangeThePageAndDoneSavesThePages()
        {
            Connect("Office MFP", "127.0.0.1");
            // Review pages live in the shared controller, so this clears anything left by earlier
            // tests.
            Fw("MODULE_REVIEW.ResetScanPages");
            Fw("MODULE_SCAN.SetScanConfigInfo", "<ScanConfigData><Property name= \"docsource\" select=\"DOCSOURCE_FLATBED\" /></ScanConfigData>");
            // isreview keeps the scanned page in review instead of writing it out. isappend then
            // adds the second page after it, which becomes current as page 2 of 2.
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><isreview>1</isreview>");
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><isreview>1</isreview><isappend>1</isappend>");
            XElement page = Page(Fw("MODULE_REVIEW.GetCurrentPageInfo"));
            Assert.Equal("2", page.Element("pagenumber").Value);
            Assert.Equal("2", page.Element("totalpagecount").Value);
            Assert.True(File.Exists(page.Element("previewfile").Value));

            page = Page(Fw("MODULE_REVIEW.MoveFirstPage"));
            Assert.Equal("1", page.Element("pagenumber").Value);
            // enablenext is "1" because a second page follows page 1.
            Assert.Equal("1", page.Element("enablenext").Value);
            // Each edit names its page, and the edits accumulate: after these two calls, page 1
            // has both rotation 90 and brightness 60.
            Fw("MODULE_REVIEW.ApplyImageProcessing", "<pagenumber>1</pagenumber><rotation>90</rotation>");
            Fw("MODULE_REVIEW.ApplyImageProcessing", "<pagenumber>1</pagenumber><brightness>60</brightness>");
            page = Page(Fw("MODULE_REVIEW.GetCurrentPageInfo"));
            Assert.Equal("90", page.Element("rotation").Value);
            Assert.Equal("60", page.Element("brightness").Value);
            Assert.Equal("1", page.Element("enablereset").Value);
            // Undo returns the page info itself, with rotation back to 0 and reset disabled again.
            page = Page(Fw("MODULE_REVIEW.UndoScanSettings"));
            Assert.Equal("0", page.Element("rotation").Value);
            Assert.Equal("0", page.Element("enablereset").Value);

            // insert before the current page, then delete it again
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><isreview>1</isreview><isinsert>1</isinsert>");
            Assert.Equal("3", Page(Fw("MODULE_REVIEW.GetCurrentPageInfo")).Element("totalpagecount").Value);
            Fw("MODULE_REVIEW.DeletePage");
            Assert.Equal("2", Page(Fw("MODULE_REVIEW.GetCurrentPageInfo")).Element("totalpagecount").Value);

            string folder = Folder("review");
            // Only the two pages left after the insert and delete are written to the folder.
            Fw("MODULE_REVIEW.CommitReviewImages", Save(folder));
            Assert.Equal(2, Directory.GetFiles(folder, "page_*.png").Length);
            Fw("MODULE_REVIEW.ResetScanPages");
            // After a reset, the reply is an empty string, not XML.
            Assert.Equal("", Fw("MODULE_REVIEW.GetCurrentPageInfo"));
        }

        /// ReviewPage reads the page in inches (SytatiaCrop and the spinners convert to cm) and swaps width and
        /// height itself for a turned page, while the preview size is the turned preview's.
        [Fact]
        public void ReviewCropIsInInchesAndStartsAgainWhenThePageTurns()
        {
            Connect("Office MFP", "127.0.0.1");
            Fw("MODULE_REVIEW.ResetScanPages");
            // The A4 paper size fixes the page dimensions checked below.
            Fw("MODULE_SCAN.SetScanConfigInfo", "<ScanConfigData><Property name= \"docsource\" select=\"DOCSOURCE_FLATBED\" /><Property name= \"papersize\" select=\"PAPERSIZE_A4\" /></ScanConfigData>");
            Fw("MODULE_SCAN.StartScan", "<mode>1</mode><isreview>1</isreview>");
            XElement size = Page(Fw("MODULE_REVIEW.GetCurrentImageDimension", "<pagenumber>1</pagenumber>")).Elements().First();
            // A4 in inches, to two places: 210 mm / 25.4 = 8.267 gives 8.27, and 297 mm / 25.4 =
            // 11.693 gives 11.69.
            Assert.Equal("8.27", (string)size.Attribute("Width"));
            Assert.Equal("11.69", (string)size.Attribute("Height"));
            Assert.True((int)size.Attribute("PrevWidth") < (int)size.Attribute("PrevHeight"));

            Fw("MODULE_REVIEW.GetAutoCropInfo", "<rotation>0</rotation><autocrop>1</autocrop>");
            Fw("MODULE_REVIEW.ApplyImageProcessing", "<pagenumber>1</pagenumber><rotation>90</rotation>");
            XElement page = Page(Fw("MODULE_REVIEW.GetCurrentPageInfo"));
            // After a 90-degree turn, the crop restarts as the whole turned page, with width and
            // height swapped: 11.69 by 8.27.
            Assert.Equal("0,0,11.69,8.27", page.Element("croprect").Value);
            Assert.Equal("0", page.Element("autocrop").Value);
            size = Page(Fw("MODULE_REVIEW.GetCurrentImageDimension", "<pagenumber>1</pagenumber>")).Elements().First();
            // The reported width stays 8.27 after the turn, while the preview becomes wider than
            // it is tall.
            Assert.Equal("8.27", (string)size.Attribute("Width"));
            Assert.True((int)size.Attribute("PrevWidth") > (int)size.Attribute("PrevHeight"));

            // the last page deleted: the page count (Done off) comes before the invalid page that ends the reading
            Fw("MODULE_REVIEW.DeletePage");
            // With no page left, the first element of the reply is the total page count.
            Assert.Equal("totalpagecount", Page(Fw("MODULE_REVIEW.MoveFirstPage")).Elements().First().Name.LocalName);
        }

        [Fact]
        public void SilentShortcutScansWithThePresetIntoTheSavedFolder()
        {
            string folder = Folder("silent");
            // The workflow call carries no save fragment, so it writes to the folder stored here.
            Fw("MODULE_REVIEW.SetSaveSettings", Save(folder));
            // The shortcut's preset id is set directly. Both getShortCutPreset and the
            // "isfactorypreset" flag read from it.
            ctrl_.ShortCutInfo.PresetId = "_PHOTO";
            Assert.Equal("_PHOTO", ctrl_.Invoke("getShortCutPreset"));
            Assert.True(ctrl_.GetFlag("isfactorypreset"));
            // No Connect comes before this call; the device and preset are named inside the
            // workflow XML itself.
            Fw("MODULE_SCAN.ExecuteWorkFlow", "<workflow><id>WorkFlowScanWithProp</id><devicename>Desk Scanner</devicename><presetid>_PHOTO</presetid><isfactory>True</isfactory></workflow>");
            Assert.Equal(0, Convert.ToInt32(ctrl_.Invoke("getLastErrorCode")));
            Assert.Single(Directory.GetFiles(folder, "page_*.png"));
            // "_NONE" is not a factory preset, so the flag turns false.
            ctrl_.ShortCutInfo.PresetId = "_NONE";
            Assert.False(ctrl_.GetFlag("isfactorypreset"));
        }
    }
}
