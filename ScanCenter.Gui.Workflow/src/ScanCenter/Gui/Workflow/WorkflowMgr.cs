/*
 * WorkflowMgr holds no state or behavior; its only member is an empty public constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;
using System.Xml.XPath;

namespace ScanCenter.Gui.Workflow
{
    public class WorkflowMgr
    {
        public WorkflowMgr()
        {
        }

        
    }
}
