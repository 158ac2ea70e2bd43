/*
 * Adds tab pages to a named TabControl in a status window. Each Draw overload looks the control up
 * by name, has the child build its WPF element tree with no parent, then appends the resulting
 * TabItem and sets its TabIndex to its position. The constructor clears the window straight away
 * through Flush, and resource lookups fall back to null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.RedBudUI;

namespace RedBudWPF.UIWriter
{
    class RBStatusXamlWriter : IRBUIWriter
    {
        public RBStatusXamlWriter(RedbudWindow statusWindow)
        {
            m_statusWindow = statusWindow;
            // Runs on construction, so the window's existing content is cleared before any
            // drawing.
            Flush();
        }

        #region IRBUIWriter Members

        public object GetApplicationResource(String resourceName)
        {
            object resource = null;
            try
            {
                if (null != m_statusWindow)
                {
                    // FindResource throws when the key is missing; the catch turns that into a
                    // null result.
                    resource = m_statusWindow.FindResource(resourceName);
                }
            }
            catch (Exception e) { }
            return resource;
        }

        private FrameworkElement getControlItem(String ctrlName)
        {
            if (null != m_statusWindow)
               return (FrameworkElement)m_statusWindow.FindName(ctrlName);
            return null;
        }

        public RedbudWindow getWindow()
        {
            return m_statusWindow;
        }

        public int Flush()
        {
            int nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (null != m_statusWindow)
            {
                m_statusWindow.FlushWindow();
                nRetVal = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            }

            return nRetVal;
        }

        public int Draw(String pId, List<IRBUIControlsProp> childItems)
        {
            int nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                FrameworkElement parent = getControlItem(pId);
                int nPos = 0;
                // A parent that is missing or not a TabControl leaves the result at RB_ERROR and
                // adds nothing.
                if ((null != parent) && (childItems != null))
                {
                    TabControl tabControl = parent as TabControl;
                    if (tabControl != null)
                    {
                        foreach (IRBUIControlsProp child in childItems)
                        {
                            if (child != null)
                            {
                                // Inserting at the current count appends, so a control already
                                // holding two tabs gives the next two children TabIndex 2 and 3.
                                nPos = tabControl.Items.Count;
                                // A null parent keeps the child from binding itself anywhere, so
                                // the insertion below is its only placement. The return value
                                // reflects the last child processed, so an earlier failure can be
                                // overwritten.
                                nRetVal = child.getElementTree(this, null);

                                FrameworkElement wpfChildElement = child.getWPFElement();

                                if (parent is TabControl && wpfChildElement != null)
                                {
                                    ((TabItem)wpfChildElement).TabIndex = nPos;
                                    // A child element that is not a TabItem makes the cast above
                                    // throw, the remaining children are skipped and the result so
                                    // far is returned.
                                    tabControl.Items.Insert(nPos, wpfChildElement);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return nRetVal;
        }

        public int Draw(String pId, IRBUIControlsProp child)
        {
            int nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                FrameworkElement parent = getControlItem(pId);
                if ((null != parent) && (child != null))
                {
                    TabControl tabControl = parent as TabControl;
                    if (tabControl != null)
                    {
                        int nPos = tabControl.Items.Count;
                        // Same steps as the list overload, for a single child.
                        nRetVal = child.getElementTree(this, null);

                        FrameworkElement wpfChildElement = child.getWPFElement();
                        if (wpfChildElement != null)
                        {
                            ((TabItem)wpfChildElement).TabIndex = nPos;
                            tabControl.Items.Insert(nPos, wpfChildElement);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return nRetVal;
        }
        #endregion

        private RedbudWindow m_statusWindow;

    }
}
