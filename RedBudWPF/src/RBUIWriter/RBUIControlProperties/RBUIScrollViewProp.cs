/*
 * Describes a WPF ScrollViewer in the generated UI and builds it on demand. getElementTree creates
 * the viewer once, registers it, lets its single child build itself with this object as parent,
 * and then attaches the viewer to its own parent. The child in turn calls BindWithChild, which
 * makes the child's element the viewer's content. The enums here are value sets used by the
 * control descriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    /// <summary>
    /// The values match the members of WPF's ScrollBarVisibility one to one, from Disabled at 0 to
    /// Visible at 3, and the cast in CreateScrollViewer relies on this.
    /// </summary>
    public enum RBScrollBarVisibility
    {
        Disabled = 0,
        Auto = 1,
        Hidden = 2,
        Visible = 3
    }

    enum RBStackPanelOrientation
    {
        Vertical = 0,
        Horizontal = 1
    }

    public enum RBTextTrimming
    {
        CharacterEllipsis = 0,
        None = 1,
        WordEllipsis = 2
    }

    public enum RBTextWrapping
    {
        NoWrap = 0,
        Wrap = 1,
        WrapWithOverflow = 2
    }

    class RBUIScrollViewProp : IRBUIControlsProp
    {
        RBScrollBarVisibility
            m_verticalVisibility;

        ScrollViewer
            m_WPFelement;

        public RBUIScrollViewProp (string elemId, double width = 0, double height = 0,
            RBMargin margin = null)
            :base (elemId, width, height, margin, false, false) 
        {
            // Auto is the default until setVerticalScrollBarVisibility is called; the value is
            // read only when the viewer is created, so it must be set before getElementTree.
            m_verticalVisibility = RBScrollBarVisibility.Auto;
            m_WPFelement = null;
        }

        public void setVerticalScrollBarVisibility (RBScrollBarVisibility val)
        {
            m_verticalVisibility = val;
        }

        public RBScrollBarVisibility getVerticalScrollBarVisibility ()
        {
            return (m_verticalVisibility);
        }

        public override FrameworkElement getWPFElement ()
        {
            return m_WPFelement;
        }

        public override int getElementTree (IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int 
                iStatus = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                if (m_WPFelement == null)
                {
                    CreateScrollViewer ();
                }
                if (m_WPFelement != null)
                {
                    iStatus = RegsiterItem(m_WPFelement);

                    int
                        noOfChildren = getNoOfChildren();

                    // Only a single child is rendered; with none, or with two or more, no child
                    // element is built and the viewer stays empty.
                    if ((noOfChildren == 1) && (iStatus == 0))
                    {
                        iStatus = getChildElementAt(0).getElementTree(writer, this);
                    }

                    // Binding to the parent comes last, so the viewer already holds its content
                    // when it is attached.
                    if ((iStatus == 0) && parent != null)
                    {
                        iStatus = parent.BindWithChild(m_WPFelement);
                    }

                }
            }
            catch (Exception)
            {
                iStatus = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            }
            return (iStatus);

        }

        /// <summary>
        /// Requires the viewer to exist, which getElementTree ensures by creating it before the
        /// child's build calls back here; each call replaces any earlier content.
        /// </summary>
        public override int BindWithChild(FrameworkElement chld)
        {
            int
                iStatus = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            m_WPFelement.Content = chld;
            return (iStatus);
        }

        void CreateScrollViewer()
        {
            m_WPFelement = new ScrollViewer();

            if (m_WPFelement != null)
            {
                m_WPFelement.VerticalScrollBarVisibility = (ScrollBarVisibility) getVerticalScrollBarVisibility();

                m_WPFelement.Name = getId();
                
                double
                    width = getWidth(),
                    height = getHeight();
                // A width or height of 0 or less leaves WPF's own sizing in place.
                if (width > 0)
                    m_WPFelement.Width = width;

                if (height > 0)
                    m_WPFelement.Height = height;

                RBMargin
                    margin = getMargin();
                // The RBMargin sides are passed in the left, top, right, bottom order that
                // Thickness expects.
                if (margin != null)
                {
                    Thickness
                        thickness = new Thickness(
                            margin.left,
                            margin.top,
                            margin.right,
                            margin.bottom
                            );

                    m_WPFelement.Margin = thickness;
                }
            }
        }
    }
}
