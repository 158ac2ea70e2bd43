/*
 * A test visitor that appends a short tag to Log for each Process method called. ParserTests
 * compares the resulting single string against the expected traversal order.
 */
using RedBudWPF.RBDataStore;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.Tests
{
    // Records which visitor method each node's Accept calls, in order.
    class RecordingVisitor : IRBVisitor
    {
        /// <summary>
        /// Each tag is followed by a space, so readers Trim before comparing. The field keeps
        /// growing across Accept calls on the same instance.
        /// </summary>
        public string Log = "";

        /// <summary>
        /// Every Process method returns 0 through this helper.
        /// </summary>
        int Note(string name) { Log += name + " "; return 0; }

        public int ProcessStatusRootNode(IRBDataElement e) { return Note("Status"); }
        public int ProcessSettingsRootNode(IRBDataElement e) { return Note("Settings"); }
        public int ProcessAlertWarnRootNode(IRBDataElement e) { return Note("AlertWarnRoot"); }
        public int ProcessAlertRootNode(IRBDataElement e) { return Note("AlertRoot"); }
        public int ProcessAlertNode(IRBDataElement e) { return Note("Alert"); }
        public int ProcessWarnRootNode(IRBDataElement e) { return Note("WarnRoot"); }
        public int ProcessWarnNode(IRBDataElement e) { return Note("Warn"); }
        public int ProcessSupplyRootNode(IRBDataElement e) { return Note("SupplyRoot"); }
        public int ProcessSupplyInkRootNode(IRBDataElement e) { return Note("InkRoot"); }
        public int ProcessSupplyInkNode(IRBDataElement e) { return Note("Ink"); }
        public int ProcessSupplyButtonRootNode(IRBDataElement e) { return Note("ButtonRoot"); }
        public int ProcessSupplyButtonNode(IRBDataElement e) { return Note("Button"); }
        /// <summary>
        /// For a supply alert, this entry comes after the same node's Alert entry, per the expected
        /// string in ParserTests.
        /// </summary>
        public int ProcessSupplyAlertNode(IRBDataElement e) { return Note("SupplyAlert"); }
        public int ProcessSupplyWarnNode(IRBDataElement e) { return Note("SupplyWarn"); }
        public int ProcessJobRootNode(IRBDataElement e) { return Note("JobRoot"); }
        public int ProcessJobNode(IRBDataElement e) { return Note("Job"); }
        public int ProcessDlgInfoNode(IRBDataElement e) { return Note("DlgInfo"); }
        public int ProcessCommFailAlertNode(IRBDataElement e) { return Note("CommFail"); }
        /// <summary>
        /// Expected once, after every tab's subtree.
        /// </summary>
        public int ProcessDrawing(IRBDataElement e) { return Note("Drawing"); }
    }
}
