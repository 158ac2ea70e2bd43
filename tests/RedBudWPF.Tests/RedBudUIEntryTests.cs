/*
 * Runs RedBudUIEntry against the SCF library in the test output directory and checks when actions
 * reach it. First the library is moved away, so Start loads nothing and TakeAction still returns
 * true. Then a callback injected by reflection captures the framework's reports while Start, an
 * About action and Stop run in turn. Reading SCF-actions.log from the temp directory proves that
 * only the action sent between Start and Stop was delivered.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;
using RedBudWPF.RedBudUI;
using RedBudWPF.Utility;
using Xunit;

namespace RedBudWPF.Tests
{
    // RedBudUIEntry on the framework stand-in (stubs/SCF), which the test build puts beside this assembly as SCF.dll.
    public class RedBudUIEntryTests
    {
        private static readonly string s_dll = Path.Combine(AppContext.BaseDirectory, "SCF.dll");
        private static readonly string s_log = Path.Combine(Path.GetTempPath(), "SCF-actions.log");

        [Fact]
        public void ActionsReachTheFrameworkOnlyBetweenStartAndStop()
        {
            // no framework library: Start returns and TakeAction does nothing
            string lost = "<TakeAction>" + Guid.NewGuid() + "</TakeAction>";
            // Overwrite is on, so a leftover .away file from an aborted run does not block the
            // move. The finally block puts the library back even if an assertion fails.
            File.Move(s_dll, s_dll + ".away", true);
            try
            {
                new RedBudUIEntry().Start("", "", false);
                // TakeAction returns true even though nothing is delivered. Only the log check at
                // the end proves the action was dropped.
                Assert.True(RedBudUIEntry.TakeAction(lost));
            }
            finally
            {
                File.Move(s_dll + ".away", s_dll);
            }

            // the framework's reports come through the callback Start hands it (recorded here instead of shown)
            RedBudUIEntry entry = new RedBudUIEntry();
            BlockingCollection<string> reports = new BlockingCollection<string>();
            // The private callback field is replaced before Start, so reports land in the blocking
            // collection instead of the window. CallBack takes the report string.
            typeof(RedBudUIEntry).GetField("m_notificationCallBack", BindingFlags.NonPublic | BindingFlags.Instance)
                                 .SetValue(entry, new RedBudUIEntry.CallBack(reports.Add));
            string printer = "Printer " + Guid.NewGuid();
            // A fresh GUID in the printer name lets the About answer be matched to this request.
            string about = RBGenericUtil.GetActionString(RBGenericUtilConst.AboutDlgParam, "USB9", printer, "Model", "HW", "Title", 2);
            string status = Path.Combine(AppContext.BaseDirectory, "samples", "status.xml");
            string afterStop = "<TakeAction>" + Guid.NewGuid() + "</TakeAction>";
            string report, answer;
            try
            {
                entry.Start(status, "", false);
                // Each wait gives up after 10000 ms. The first report must parse as the status
                // document that Start was given.
                Assert.True(reports.TryTake(out report, 10000));
                RedBudUIEntry.TakeAction(about);
                Assert.True(reports.TryTake(out answer, 10000));
            }
            finally
            {
                // Stop sits in finally, so a timed-out wait still ends the session before the log
                // is read.
                entry.Stop();
            }
            RedBudUIEntry.TakeAction(afterStop);

            Assert.Equal(nodeType.kStatusRootNode, new RBDataParser().ParseData(report).GetNodeType());
            IRBDataElement aboutDocument = new RBDataParser().ParseData(answer);
            Assert.Equal(nodeType.kAboutRootNode, aboutDocument.GetNodeType());
            Assert.Equal(printer, ((PrinterInfoNode)aboutDocument.GetElement("PrinterInfo")).GetPrintObjectName());

            // The GUIDs keep this run's strings unique, so entries left in the shared log by
            // earlier runs cannot satisfy or spoil these checks.
            string log = File.ReadAllText(s_log);
            Assert.Contains(about, log);
            Assert.DoesNotContain(lost, log);
            Assert.DoesNotContain(afterStop, log);
        }
    }
}
