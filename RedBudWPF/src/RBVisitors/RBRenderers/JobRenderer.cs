/*
 * Adds one job as a three-column row to the table inside the job tab, which is taken from the
 * shared CommonShare. The row holds a document icon, the document name and the localized job
 * status, in columns of 8%, 47% and 45%. m_share.JobNo is both the row index and the id suffix,
 * and it advances after each row is added. The tab and its table must be registered before any job
 * renders.
 */
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.ErrorResource;

namespace RedBudWPF.RBVisitors.RBRenderers
{
    /*
     *  Render a Job data item. This data item is typically an element
     *  in a larger collection that a container tabitem will contain.
     */
    class JobRenderer : IRBRenderer
    {
        private CommonShare m_share;
        protected int m_sRenderedJobCount;

        public JobRenderer(CommonShare share)
        {
            m_share = share;
        }

        public int Render(IRBDataElement element)
        {
            // A direct cast, so an element that is not a JobNode throws; a null element returns
            // RB_ERROR.
            JobNode jobData = (JobNode) element;
    
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            if (jobData != null && m_share != null)
            {
                // The tab is found only if it was registered under kJobRootNode; without it, no
                // row is added and RB_ERROR is returned.
                RBUITabItemProp jobTab =
                    m_share.GetTab(RBVisitors.nodeType.kJobRootNode);

                if (jobTab != null)
                {
                    // The tab's first child is taken to be the job table, as it is when
                    // JobTabRenderer's table was the first child added to the tab.
                    RBUITableProp jobItemTable =
                        (RBUITableProp)jobTab.getChildElementAt(0);

                    RBUIRowProp jobRow =
                        new RBUIRowProp("JobRow" + m_share.JobNo,
                                        m_share.JobNo, 30, "px", "");

                    RBUIColProp jobIconColumn =
                        new RBUIColProp("JobCol" + m_share.JobNo + "0", 0, 8, "%");
                    RBUIColProp jobNameColumn =
                         new RBUIColProp("JobCol" + m_share.JobNo + "1", 1, 47, "%");
                    RBUIColProp jobStatusColumn =
                         new RBUIColProp("JobCol" + m_share.JobNo + "2", 2, 45, "%");
                

                    RBUIImageProp jobImgIcon =
                        new RBUIImageProp("JobImgIcon" + m_share.JobNo,
                                          20, 20, "DocImageIcon", null);

                    jobImgIcon.setToolTips(jobData.GetIconDesc());
                
                    RBUITextProp jobName =
                        new RBUITextProp("JobName" + m_share.JobNo,
                                         -1, -1, jobData.GetDocumentName(),
                                         new RBMargin(2, 0, 0, 0), true);

                    // The name is trimmed to fit its 47% column, and the tooltip carries the full
                    // name so a cut-off name can still be read.
                    jobName.setTextTrimming();
                    jobName.setToolTips(jobData.GetDocumentName());

                    RBUITextProp jobStatus =
                        new RBUITextProp("JobStatus" + m_share.JobNo,
                                         -1, -1, jobData.GetLocalizedJobStatus(),
                                         new RBMargin(0, 0, 15, 0), false);

                    //Right-align the Job status, leaving a space after it
                    jobStatus.setRightAlignment();

                
                    //For Accessibility
                    if (m_share.JobNo == 0)
                    {
                        // Only the first job row, JobNo 0, takes the default focus.
                        jobName.setDefaultFocus();
                    }

                    // Add img and textblock to column.
                    jobIconColumn.AddChild(jobImgIcon);
                    jobNameColumn.AddChild(jobName);
                    jobStatusColumn.AddChild(jobStatus);

                    // Add column to row.
                    jobRow.AddChild(jobIconColumn);
                    jobRow.AddChild(jobNameColumn);
                    jobRow.AddChild(jobStatusColumn);

                    // Add row to jobtable.
                    jobItemTable.AddChild(jobRow);

                    // With JobNo 3, the row was "JobRow3" with columns "JobCol30" to "JobCol32";
                    // the next job gets 3 + 1 = 4.
                    m_share.JobNo = m_share.JobNo + 1;
                
                    iRC = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                }
            }

            return iRC;
        }
    }
}
