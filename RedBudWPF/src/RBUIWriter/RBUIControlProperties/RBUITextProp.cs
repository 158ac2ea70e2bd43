/*
 * Describes a text item in the generated UI that becomes a plain TextBlock or, once a click
 * handler is set, a hyperlink-like button. getElementTree builds the chosen control, registers it,
 * binds it to the parent, and asks the parent to focus it when the inherited default-focus flag is
 * set. Both kinds get their name, size, margin and tooltip from CreateBaseProperty. Trimming,
 * wrapping, alignment and focusability are read from the fields at build time, so their setters
 * must run before getElementTree.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using RedBudWPF.UIWriter;
using RedBudWPF.RedBudUI;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    /// <summary>
    /// Has the same signature as RoutedEventHandler, so getHandler can wrap it directly.
    /// </summary>
    public delegate void handler_func (object sender, RoutedEventArgs e);

    class RBUITextProp: IRBUIControlsProp
    {
        bool 
            isHyperlinkOn,
            isFocusable;
        handler_func
            m_handler;
        TextWrapping
            m_textWrap;
        TextTrimming 
            m_textTrim;
        HorizontalAlignment
            m_hAlignment;

        TextBlock
            m_WPFelement;

        RBHyperlinkButton
            m_WPFelemHyperLinkButton;

        /// <summary>
        /// Placed in the button's Tag, so it travels with the button that is the sender of its
        /// Click event.
        /// </summary>
        string
            m_actionData = ""; 

        public RBUITextProp (string elemId, double width,  double height,
                                string sDesc, RBMargin margin, bool focusable = false)
            :base (elemId, width, height, margin, false, false)
        {
            isHyperlinkOn = false;
            setDesc (sDesc);
            m_textTrim = TextTrimming.None;
            m_textWrap = TextWrapping.NoWrap;
            m_hAlignment = HorizontalAlignment.Left;
            m_WPFelement = null;
            isFocusable = focusable;
        }

        /// <summary>
        /// Switches the item to the button form even when handler is null; in that case the button
        /// is built with no Click handler attached.
        /// </summary>
        public void setClickHandler (handler_func handler)
        {
            isHyperlinkOn = true;
            m_handler = handler;
        }

        public bool getHyperLinkState ()
        {
            return (isHyperlinkOn);
        }

        /// <summary>
        /// Wraps the stored delegate in a new RoutedEventHandler on each call; returns null when no
        /// handler was set.
        /// </summary>
        public RoutedEventHandler getHandler ()
        {
            if (m_handler != null)
            {
                return (new RoutedEventHandler (m_handler));
            }
            return (null);
        }
        public void setActionData(string actionData)
        {
            m_actionData = actionData;
        }
        public string getActionData()
        {
            return m_actionData;
        }
        /// <summary>
        /// One-way switch to character ellipsis; nothing here sets trimming back to None.
        /// </summary>
        public void setTextTrimming ()
        {
            m_textTrim = TextTrimming.CharacterEllipsis;
        }

        public TextTrimming getTextTrimming ()
        {
            return (m_textTrim);
        }

        /// <summary>
        /// One-way switch to Wrap, read when the TextBlock or AccessText is created.
        /// </summary>
        public void setTextWrapping ()
        {
            m_textWrap = TextWrapping.Wrap;
        }

        public TextWrapping getTextWrapping ()
        {
            return (m_textWrap);
        }

        public void setRightAlignment ()
        {
            m_hAlignment = HorizontalAlignment.Right;
        }

        public override FrameworkElement getWPFElement ()
        {
            return (m_WPFelement);
        }

        public override int getElementTree (IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int 
                iStatus = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            
            try
            {
                // Building happens only while neither control exists, so repeated calls do not
                // create a second control.
                if ((m_WPFelement == null) && (m_WPFelemHyperLinkButton == null))
                {
                    if (getHyperLinkState () == false)
                    {
                        CreateTextBlock(writer, parent);

                        if (m_WPFelement != null)
                        {
                            // In this branch the registration status is what is returned when
                            // there is no parent; with a parent, the binding status replaces it.
                            iStatus = RegsiterItem(m_WPFelement);

                            if (parent != null)
                            {
                                iStatus = parent.BindWithChild(m_WPFelement); 
                                if (m_defaultFocus)
                                {
                                    parent.setDefaultFocusedItem(m_WPFelement);
                                }
                            }
                        }
                    }
                    else
                    {
                        CreateHyperLinkLikeButton(writer);

                        if (m_WPFelemHyperLinkButton != null)
                        {
                            RegsiterItem(m_WPFelemHyperLinkButton);

                            if (parent != null)
                            {
                                iStatus = parent.BindWithChild (m_WPFelemHyperLinkButton);
                                if (m_defaultFocus)
                                {
                                    parent.setDefaultFocusedItem(m_WPFelemHyperLinkButton);
                                }
                            }
                        }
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
        /// Shared by both control kinds. Width and height are applied only when greater than 0, and
        /// a tooltip is attached only when tooltips are enabled.
        /// </summary>
        void CreateBaseProperty (FrameworkElement elem)
        {
            elem.Name = getId();

            double
                width = getWidth(),
                height = getHeight();

            if (width > 0)
                elem.Width = width;

            if (height > 0)
                elem.Height = height;

            RBMargin
                margin = getMargin();

            if (margin != null)
            {
                Thickness
                    thickness = new Thickness(
                        margin.left,
                        margin.top,
                        margin.right,
                        margin.bottom
                        );

                elem.Margin = thickness;
            }

            if (IsToolTipsEnable () == true)
            {
                ToolTip
                    toolTip = new ToolTip ();
                toolTip.Content = getToolTips ();

                elem.ToolTip = toolTip;
            }
        }

        void CreateTextBlock (IRBUIWriter writer, IRBUIControlsProp parent = null)
        {
            m_WPFelement = new TextBlock();

            if (m_WPFelement != null)
            {
                CreateBaseProperty (m_WPFelement);

                m_WPFelement.Text = getDesc ();
                m_WPFelement.TextTrimming = m_textTrim;
                m_WPFelement.TextWrapping = m_textWrap;
                m_WPFelement.HorizontalAlignment = m_hAlignment;
                if (isFocusable == true)
                    m_WPFelement.Focusable = true;
               
                if ((m_textTrim == TextTrimming.None) &&
                    (m_WPFelement.TextWrapping == TextWrapping.NoWrap) &&
                    (parent is RBUITableProp))
                {
                    int                         
                        colIndex = ((RBUITableProp)parent).getCurrentColumnIndex();
                    if (getWidth () <= 0)
                    {
                        ColumnDefinition
                            colDefn = ((RBUITableProp)parent).getCol(colIndex);
                        double
                            uiFactor = colDefn.Width.Value,
                            tableWidth = ((RBUITableProp)parent).getWPFElement().Width;
                    }
                }

                string
                    sName = getDesc ();

                // Underscores, which WPF access text uses to mark access keys, are removed before
                // the text becomes the automation name and help text; for example _Print gives
                // Print.
                sName = sName.Replace ("_", "");

                AutomationProperties.SetName(m_WPFelement, sName);
                AutomationProperties.SetHelpText(m_WPFelement, sName);
                AutomationProperties.SetAutomationId (m_WPFelement, getId());
            }
        }

        void CreateHyperLinkLikeButton(IRBUIWriter writer)
        {
            m_WPFelemHyperLinkButton = new RBHyperlinkButton();

            if(m_WPFelemHyperLinkButton != null)
            {
                CreateBaseProperty (m_WPFelemHyperLinkButton);

                // Action data goes into Tag, so whoever handles Click can get it from the sender.
                m_WPFelemHyperLinkButton.Tag = getActionData();

                RoutedEventHandler
                        clickHandler = getHandler();

                if(clickHandler != null)
                {
                    m_WPFelemHyperLinkButton.Click += clickHandler; 
                }
                
                if (isFocusable == true)
                    m_WPFelemHyperLinkButton.Focusable = true;

                // The hot key is stored as text on the button, alongside the link text.
                string
                    hotKey = GetHotKey().ToString();

                m_WPFelemHyperLinkButton.linkHotKey = hotKey;
                m_WPFelemHyperLinkButton.linkText = getDesc();

                // AccessText turns an underscore in the description into the access key. Trimming
                // and wrapping are set on it because it, not the button, lays out the text.
                AccessText accessText = new AccessText();
                accessText.Text = getDesc();

                m_WPFelemHyperLinkButton.Content = accessText;
                accessText.TextTrimming = m_textTrim;
                accessText.TextWrapping = m_textWrap;
            }
        }
    }
}
