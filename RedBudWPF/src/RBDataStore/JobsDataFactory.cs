using System;
using System.Collections.Generic;
using System.Xml;

namespace RedBudWPF.RBDataStore
{
    /*
     *  Factory class for creating a CompositeNode tree that
     *  will represent Jobs.
     */
    class JobsDataFactory : IDataFactory
    {
        public JobsDataFactory()
        {
        }

        /*
         *  Parses an XmlNode to create an IRBDataElement tree.
         *  This tree can then be say, traversed by a concrete
         *  implementation of an IRBVisitor to do something interesting.
         */
        public IRBDataElement Parse(XmlNode dataNode)
        {
            JobStatus jobStatusNode = null;

            // Null only for null input. Otherwise a JobStatus is always returned, possibly with no
            // jobs.
            if (dataNode != null)
            {
                String sTagName = dataNode.Name;
                Dictionary<String, IRBDataElement> jobList =
                            new Dictionary<String, IRBDataElement>();

                try
                {
                    // There are potentially multiple jobs under the JobStatus
                    // tree. Try and get a collection of them if they're
                    // there. If not, don't fail, just construct a composite
                    // node with an empty list of Jobs.
                    XmlNodeList jobNodes = dataNode.ChildNodes;

                    if (jobNodes != null)
                    {
                        foreach (XmlNode jobNode in jobNodes)
                        {
                            // Each tag is searched at any depth under the job, and the first match
                            // wins. A missing tag leaves its field empty.
                            String sSpoolJobID = "";
                            String sDocumentName = "";
                            String sSpoolJobStatus = "";

                            //Check the SpoolJobID element
                            XmlNode jobIDNode = 
                                jobNode.SelectSingleNode("descendant::SpoolJobID");
                            
                            if(jobIDNode!=null)
                            {
                                sSpoolJobID = jobIDNode.InnerText;
                            }

                            //Check the DocumentName element
                            XmlNode docNameNode =
                                jobNode.SelectSingleNode("descendant::DocumentName");

                            if (docNameNode != null)
                            {
                                sDocumentName = docNameNode.InnerText;
                            }

                            //Check the SpoolJobStatus element
                            XmlNode jobStatusNodeObj =
                                jobNode.SelectSingleNode("descendant::SpoolJobStatus");

                            if (jobStatusNodeObj != null)
                            {
                                sSpoolJobStatus = jobStatusNodeObj.InnerText;
                            }

                            //Add the Job node to the List of Jobs
                            JobNode jobTempNode = new JobNode(sSpoolJobID, sDocumentName, sSpoolJobStatus);
                            // Add throws on a repeated SpoolJobID. The catch then ends the loop,
                            // keeping the jobs added before it.
                            jobList.Add(sSpoolJobID, jobTempNode);
                        }// end foreach
                    }// end if
                }
                catch (Exception)
                {
                    // Swallow. No Job Data.
                }

                // Built outside the try, so a parse error still yields the jobs read so far.
                jobStatusNode = new JobStatus(sTagName, sTagName, jobList);
            }

            return jobStatusNode;
        }
    }
}
