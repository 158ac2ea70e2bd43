/*
 * Holds the settings for one image control and turns them into a WPF RBImage the first time the
 * element tree is requested. getElementTree creates the image once, caches it in m_WPFelement,
 * registers it and then binds it into the parent property's element. The source name and hidden
 * flag are copied onto the image only when it is created, so later changes to them do not reach
 * the cached image. The bitmap is looked up by name from the writer's application resources.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using RedBudWPF.UIWriter;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
using RedBudWPF.RedBudUI;
using System.Windows.Automation;
using System.Windows.Media;
using System.Windows.Controls;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    class RBUIImageProp : IRBUIControlsProp
    {
        /// <summary>
        /// Null until the first getElementTree call; after that, every call reuses the same
        /// instance.
        /// </summary>
        private RBImage m_WPFelement;
        private string m_imageSourceName = "";
        private Boolean m_bHideControl = false;

        public RBUIImageProp(String elemId, double width,
                             double height, String Imgsrc, RBMargin margin)
            : base(elemId, width, height, margin, false, false)
        {
            m_imageSourceName = Imgsrc;
            m_WPFelement = null;
        }

        //**************************************************************************
        // Public used member functions
        //**************************************************************************
        public string getImageSource()
        {
            return m_imageSourceName;
        }

        public void setImageSource(string imgsrc)
        {
            m_imageSourceName = imgsrc;
        }

        public void hideControl(Boolean bHide)
        {
            m_bHideControl = bHide;
        }
        
        //**************************************************************************
        // Other Public member functions
        //**************************************************************************

        public override FrameworkElement getWPFElement()
        {
            return m_WPFelement;
        }

        /// <summary>
        /// Returns RB_ERROR when registration or binding fails or anything throws; a null parent
        /// only skips the binding step and still allows NO_ERROR.
        /// </summary>
        public override int getElementTree(UIWriter.IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                if (m_WPFelement == null)
                {
                    CreateImage(writer);
                }

                if (m_WPFelement != null)
                {
                    iRC = RegsiterItem(m_WPFelement);

                    if ((iRC == RedBudWPF.ErrorResource.RBErrors.NO_ERROR) && parent != null)
                    {
                        iRC = parent.BindWithChild(m_WPFelement);
                    }
                }
            }
            catch (Exception)
            {
                iRC = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            }

            return iRC;
        }

        //**************************************************************************
        // Private member functions
        //**************************************************************************

        private void CreateImage(UIWriter.IRBUIWriter writer)
        {

            m_WPFelement = new RBImage();

            if (m_WPFelement != null)
            {
                if (m_bHideControl == true)
                {
                    m_WPFelement.isControlElement = false;
                }
                else
                {
                    m_WPFelement.isControlElement = true;
                }

                m_WPFelement.Name = getId();

                // A width or height of zero or less leaves the WPF default size in place; the
                // renderers pass 20 by 20.
                if (getWidth() > 0)
                {
                    m_WPFelement.Width = getWidth();
                }

                if (getHeight() > 0)
                {
                    m_WPFelement.Height = getHeight();
                }

                RBMargin margin = getMargin();
                // A null margin, which the alert, warning and job renderers pass, leaves the WPF
                // default margin.
                if (margin != null)
                {
                    Thickness thick = new Thickness(margin.left, margin.top, margin.right,
                                                    margin.bottom);

                    m_WPFelement.Margin = thick;
                }

                String sImgsrc = getImageSource();

                if (writer != null)
                {
                    // The writer is cast to RBStatusXamlWriter, so a writer of another type throws
                    // InvalidCastException, which getElementTree turns into RB_ERROR; a resource
                    // result that is null or not a BitmapImage leaves Source null.
                    BitmapImage bitImage =
                        ((RedBudWPF.UIWriter.RBStatusXamlWriter)writer).GetApplicationResource(sImgsrc) as BitmapImage;
                    
                    m_WPFelement.Source = bitImage;
                }

                // Fill stretches the bitmap to the set width and height without keeping its aspect
                // ratio.
                m_WPFelement.Stretch = Stretch.Fill;
                m_WPFelement.FlowDirection = FlowDirection.LeftToRight;

                // The automation name and help text come from the tooltip text whether or not a
                // visible tooltip is enabled, so assistive tools get the description either way.
                AutomationProperties.SetName(m_WPFelement, getToolTips());
                AutomationProperties.SetAutomationId(m_WPFelement, getId());
                AutomationProperties.SetHelpText(m_WPFelement, getToolTips());

                if (IsToolTipsEnable())
                {
                    System.Windows.Controls.ToolTip toolTip = new ToolTip();
                    toolTip.Content = getToolTips();
                    m_WPFelement.ToolTip = toolTip;
                }
            }
        }
    }
}
