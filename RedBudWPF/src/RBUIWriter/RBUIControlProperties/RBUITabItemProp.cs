/*
 * Describes one tab page and turns it into a WPF TabItem on demand. getElementTree creates the
 * TabItem once, registers it, renders a sole child into it and binds it into the parent;
 * BindWithChild decides whether content goes straight into the tab or into a ScrollViewer the tab
 * already holds. When scrolling is on, CreateTabItem installs that viewer as the tab's content
 * first, so later children land inside it. setDefaultFocusedItem works only after the TabItem
 * exists.
 */
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.UIWriter;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    class RBUITabItemProp : IRBUIControlsProp
    {
        private TabItem m_WPFelement;
        private bool m_isScrollViewOn;
        /// <summary>
        /// Automation name and help text for the scroll viewer, kept apart from the tab header
        /// text.
        /// </summary>
        private string m_sTabContentDesc = "";

        public RBUITabItemProp(String elemId, double width, double height, string desc, string sTabContentDesc, RBMargin margin, bool ScrollViewOn = true)
            : base(elemId, width, height, margin, false, false)
        {
            setDesc(desc);
            m_WPFelement = null;
            m_isScrollViewOn = ScrollViewOn;
            m_sTabContentDesc = sTabContentDesc;
        }

        public Boolean getScrollView()
        {
            return m_isScrollViewOn;
        }

        public void setScrollView(Boolean val)
        {
            m_isScrollViewOn = val;
        }

        public void createScrollViewProp(String elemId, double width, double height, 
                                        string desc, RBMargin margin)
        {
            // The child is named after this tab's id with _scroll appended, the same name
            // CreateScrollViewer gives the WPF viewer.
            RBUIScrollViewProp scrollView = new RBUIScrollViewProp(elemId + "_scroll",0, 0,null);
            AddChild(scrollView);
        }

 

        public override FrameworkElement getWPFElement()
        {
            return m_WPFelement;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                // Creating only when null means repeated calls reuse the same TabItem instead of
                // building a new one.
                if (null == m_WPFelement)
                {
                    CreateTabItem();
                }

                if (null != m_WPFelement)
                {
                    // A non-zero registration code skips the child rendering, but the tab is still
                    // bound to its parent below.
                    nRetVal = RegsiterItem(m_WPFelement);
                    int nNoOfChild = getNoOfChildren();
                    if (nRetVal == 0 && nNoOfChild == 1) //the rb file could have multiple tabs with only one child. This should render the child as child of tab element
                    {
                        // Passing this as parent lets the child bind itself into this tab through
                        // BindWithChild. With zero or several children nothing is rendered here.
                        nRetVal = getChildElementAt(0).getElementTree(writer, this);
                    }
                    if (null != parent)
                    {
                        int nBindVal = parent.BindWithChild(m_WPFelement);
                        // A bind failure is reported only if everything before it succeeded, so
                        // the first error wins.
                        if (nRetVal == 0) nRetVal = nBindVal;
                    }
                }
            }
            catch (Exception)
            {
                nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            }
            return nRetVal;
        }

        public override int BindWithChild(FrameworkElement chld)
        {
            int nRetVal = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if ((null != chld) && (null != m_WPFelement))
            {
                // With scrolling on, the first child bound fills the empty tab; CreateScrollViewer
                // relies on that to place the viewer, and every later child replaces the viewer's
                // content. If the tab holds something other than a ScrollViewer, the child is not
                // placed, yet the call still reports success.
                if (m_isScrollViewOn)
                {
                    if (m_WPFelement.HasContent)
                    {
                        Object o = m_WPFelement.Content;
                        if (o is ScrollViewer)
                        {
                            ((ScrollViewer)o).Content = chld;
                        }
                    }
                    else
                    {
                        m_WPFelement.Content = chld;
                    }
                }
                else
                {
                    m_WPFelement.Content = chld;
                }
                nRetVal = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            }
            return nRetVal;
        }

        public override void setDefaultFocusedItem(FrameworkElement element)
        {
            // Keeps the element in the TabItem's Tag; calling this before getElementTree has built
            // the TabItem throws NullReferenceException.
            m_WPFelement.Tag = element;
        }

        #region PrivateFunctions
        private void CreateTabItem()
        {
            m_WPFelement = new TabItem();
            if (null != m_WPFelement)
            {
                m_WPFelement.Name = getId();
                // Sizes of zero or less are left unset so WPF sizes the tab itself.
                if (getWidth() > 0)
                {
                    m_WPFelement.Width = getWidth();
                }
                if (getHeight() > 0)
                {
                    m_WPFelement.Height = getHeight();
                }

                RBMargin m = getMargin();
                if (m != null)
                {
                    Thickness margin = new Thickness(m.left, m.top, m.right, m.bottom);
                    m_WPFelement.Margin = margin;
                }

                string desc = getDesc();
                // AccessText treats an underscore as the access-key marker, so it is removed only
                // for the automation name and help text: "_Supplies" is announced as "Supplies"
                // while the header shows Supplies with S as access key.
                desc = desc.Replace("_", "");
                AutomationProperties.SetName(m_WPFelement, desc);
                AutomationProperties.SetAutomationId(m_WPFelement, getId());
                AutomationProperties.SetHelpText(m_WPFelement, desc);

                AccessText accText = new AccessText();
                accText.Text = getDesc();
                m_WPFelement.Header = accText;
                if (IsToolTipsEnable())
                {
                    ToolTip toolTip = new ToolTip();
                    toolTip.Content = this.getToolTips();
                    m_WPFelement.ToolTip = toolTip;
                    // When tooltips are enabled, the tooltip text replaces the description as help
                    // text.
                    AutomationProperties.SetHelpText(m_WPFelement, this.getToolTips());
                }

                // Done last so the viewer becomes the first content of the new, still empty
                // TabItem.
                if (m_isScrollViewOn)
                {
                    CreateScrollViewer();
                }
            }
        }

        private void CreateScrollViewer()
        {
            ScrollViewer viewer = new ScrollViewer();
            if (null != viewer)
            {
                viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                viewer.Name = getId() + "_scroll";
                AutomationProperties.SetName(viewer, m_sTabContentDesc);
                AutomationProperties.SetAutomationId(viewer, viewer.Name);
                AutomationProperties.SetHelpText(viewer, m_sTabContentDesc);
                // The tab has no content yet, so BindWithChild sets the viewer itself as the tab
                // content.
                BindWithChild(viewer);
                RegsiterItem(viewer);
            }
        }
        #endregion
    }
}
