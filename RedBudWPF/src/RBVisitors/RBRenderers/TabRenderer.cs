/*
 * Creates the tab item for a container node and registers it in the shared CommonShare under the
 * node's type, where item renderers later look it up. JobTabRenderer then adds a three-column job
 * table to that tab, with its row count taken from the node's child count.
 */
using System;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;

namespace RedBudWPF.RBVisitors.RBRenderers
{
    /*
     * Render a a Job Container (i.e., in the case of the Snapshot,
     * the tab itself.)
     */
    class TabRenderer : IRBRenderer
    {
        protected CommonShare m_share;
        /// <summary>
        /// Set by Render; subclasses can use it only after base.Render has returned NO_ERROR.
        /// </summary>
        protected RBUITabItemProp m_tabItem;

        private String m_tabId;

        public TabRenderer(CommonShare share, String tabId)
        {
            m_share = share;
            m_tabId = tabId;
        }

        public virtual int Render(IRBDataElement element)
        {
            if (element != null && m_share != null)
            {
                m_tabItem =
                    new RBUITabItemProp(m_tabId, -1, -1,
                        element.GetName(), element.GetDescription(), null, true);

                m_tabItem.EnableHotKey(element.GetHotKey());

                // Registering under the element's own node type lets item renderers fetch this tab
                // by type.
                m_share.SetTab(element.GetNodeType(), m_tabItem);

                return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            }
            return RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
        }
    }

    /*
     *  Renders a job tab for snapshot.
     */
    class JobTabRenderer : TabRenderer
    {
        public JobTabRenderer(CommonShare share) :
            base(share, "JobTab")
        {
        }

        public override int Render(IRBDataElement element)
        {
            int iRC = base.Render(element);

            if (iRC == RedBudWPF.ErrorResource.RBErrors.NO_ERROR)
            {
                // JobCount fixes the table's row count, and its three columns match the icon, name
                // and status columns that JobRenderer adds for each job.
                m_share.JobCount = element.GetElementCount();


                RBUITableProp jobTable =
                    new RBUITableProp("JobTable", 346, 0,
                          m_share.JobCount, 3,
                          new RBMargin(0, 5, 0, 5));

                // Rows alternate between white and light grey.
                jobTable.setAlternateRowColor("#FFFFFF", "#EEEEEE");

                // Wrap the child table in the tabitem.
                m_tabItem.AddChild(jobTable);
            }

            return iRC;
        }
    }
}
