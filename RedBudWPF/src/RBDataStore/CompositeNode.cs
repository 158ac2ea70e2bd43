/*
 * Defines the keyed container nodes of the data tree and the order in which a visitor walks them.
 * CompositeNode.Accept calls the visitor's settings-root or status-root method according to the
 * node type, visits the children only when that call returned SUCCESS, and then calls
 * ProcessDrawing. The job, supply and device-status subclasses replace Accept with their own root
 * call followed by the children, with no drawing step. The factories supply the children
 * dictionary; a null one becomes empty.
 */
using System;
using System.Collections.Generic;
using RedBudWPF.RBVisitors;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Node holding child nodes by key (tag name, button id, ...).
     *  A plain CompositeNode is the root of a document: the visitor gets the
     *  root, then every child, then the drawing call.
     */
    class CompositeNode : IRBDataElement
    {
        /// <summary>
        /// Read directly by the subclasses for job lists and alert counts.
        /// </summary>
        protected Dictionary<String, IRBDataElement> m_children;

        public CompositeNode(String sID, String sDesc, nodeType type,
                             Dictionary<String, IRBDataElement> children)
        {
            m_node = type;
            m_sID = sID;
            m_sDesc = sDesc;
            // The display name starts as the description until SetName replaces it.
            m_sTranslatedName = sDesc;
            // Replacing null with an empty dictionary lets GetElementCount and the child loops run
            // without null checks.
            m_children = children ?? new Dictionary<String, IRBDataElement>();
        }

        public override int Accept(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.FAILURE;
            if (visitor != null)
            {
                // Every type other than kSettingsRootNode, including kUnknownNode, takes the
                // status-root path.
                if (m_node == nodeType.kSettingsRootNode)
                {
                    ret = ProcessChildNodeAfter(visitor.ProcessSettingsRootNode(this), visitor);
                }
                else
                {
                    ret = ProcessChildNodeAfter(visitor.ProcessStatusRootNode(this), visitor);
                }

                // This tests only the node's own visitor result: ProcessChildNodeAfter does not
                // pass on the children's codes, so drawing still runs when a child failed.
                if (ret == RedBudAPIConstants.SUCCESS)
                {
                    ret = visitor.ProcessDrawing(this);
                }
            }
            return ret;
        }

        public override IRBDataElement GetElement(String key)
        {
            IRBDataElement element = null;
            // Dictionary.TryGetValue throws on a null key, so a null key returns null here
            // instead.
            if (key != null)
            {
                m_children.TryGetValue(key, out element);
            }
            return element;
        }

        public override int GetElementCount()
        {
            return m_children.Count;
        }

        // After the visitor's call for this node: the children, when that call succeeded.
        protected int ProcessChildNodeAfter(int ret, IRBVisitor visitor)
        {
            if (ret == RedBudAPIConstants.SUCCESS)
            {
                // The children's combined result is dropped, and the caller gets the visitor's
                // result for this node unchanged.
                ProcessChildNode(visitor);
            }
            return ret;
        }

        // Visits every child in the order it was added.
        protected int ProcessChildNode(IRBVisitor visitor)
        {
            int ret = RedBudAPIConstants.SUCCESS;
            foreach (IRBDataElement child in m_children.Values)
            {
                int childRet = child.Accept(visitor);
                // A failing child does not stop the loop; the last non-SUCCESS code is kept, so
                // children returning -1 then 0 give -1.
                if (childRet != RedBudAPIConstants.SUCCESS)
                {
                    ret = childRet;
                }
            }
            return ret;
        }
    }

    /*
     *  Jobs of the spooler (tag SpoolerJobs), keyed by SpoolJobID.
     */
    class JobStatus : CompositeNode
    {
        private String m_sJobTableDesc = "";

        public JobStatus(String sID, String sDesc, Dictionary<String, IRBDataElement> jobs)
            : base(sID, sDesc, nodeType.kJobRootNode, jobs)
        {
        }

        public override int Accept(IRBVisitor visitor)
        {
            // A null visitor gives FAILURE; no ProcessDrawing call follows for this node.
            return (visitor != null) ? ProcessChildNodeAfter(visitor.ProcessJobRootNode(this), visitor) : RedBudAPIConstants.FAILURE;
        }

        // The jobs the window has shown, sent back in the ONCLOSE action.
        public String GetJobList()
        {
            String sJobList = "";
            foreach (IRBDataElement job in m_children.Values)
            {
                // Each child's ID is inserted as it is, with no XML escaping; with no jobs the
                // result is "".
                sJobList += "<SpoolJobID>" + job.GetID() + "</SpoolJobID>";
            }
            return sJobList;
        }

        public void SetJobTableDescription(String sDesc)
        {
            m_sJobTableDesc = sDesc;
        }
    }

    /*
     *  Supplies (tag SupplyInformation): ink levels and supply buttons.
     */
    class SupplyStatus : CompositeNode
    {
        public SupplyStatus(String sID, String sDesc, Dictionary<String, IRBDataElement> elements)
            : base(sID, sDesc, nodeType.kSupplyRootNode, elements)
        {
        }

        public override int Accept(IRBVisitor visitor)
        {
            return (visitor != null) ? ProcessChildNodeAfter(visitor.ProcessSupplyRootNode(this), visitor) : RedBudAPIConstants.FAILURE;
        }
    }

    /*
     *  Device status (tag DeviceStatus): alerts and warnings.
     */
    class DeviceStatus : CompositeNode
    {
        public DeviceStatus(String sID, String sDesc, Dictionary<String, IRBDataElement> elements)
            : base(sID, sDesc, nodeType.kAlertWrnRootNode, elements)
        {
        }

        public override int Accept(IRBVisitor visitor)
        {
            return (visitor != null) ? ProcessChildNodeAfter(visitor.ProcessAlertWarnRootNode(this), visitor) : RedBudAPIConstants.FAILURE;
        }

        public int GetTotalAlertWrnCount()
        {
            int count = 0;
            foreach (IRBDataElement element in m_children.Values)
            {
                // Sums the children's own counts, so alert and warning lists of 3 and 2 give 5; a
                // leaf child adds 0 through the base GetElementCount.
                count += element.GetElementCount();
            }
            return count;
        }
    }
}
