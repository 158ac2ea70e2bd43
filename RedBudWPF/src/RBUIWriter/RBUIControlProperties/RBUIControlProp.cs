/*
 * Describes WPF controls as a tree of property objects that later builds the real elements. The
 * abstract base stores id, size, margin, hot key and tooltip settings, plus child items keyed by
 * id. getElementTree walks the tree. Each node creates its element, registers it by name in one
 * static name scope, recurses into its children with itself as parent, and finally asks its own
 * parent to attach it through BindWithChild. RBUIStackPanelProp is one such node, gathering its
 * children into a StackPanel, and RBMargin carries the four values that become a Thickness.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Linq;
using RedBudWPF.RBVisitors;
using RedBudWPF.UIWriter;
namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    public abstract class IRBUIControlsProp
    {
        /// <summary>
        /// Becomes the created element's Name and this item's key in its parent's children
        /// dictionary.
        /// </summary>
        private string m_elemId;
        /// <summary>
        /// Returned by getDesc. It is not set by the constructor, so it stays null until setDesc is
        /// called.
        /// </summary>
        private string m_elemName;
        private double m_width;
        private double m_height;
        private RBMargin m_margin;
        private bool m_enableHotKey;
        private bool m_addToolTips;
        private string m_toolTips;
        /// <summary>
        /// Stays '\0' unless EnableHotKey is given a character.
        /// </summary>
        private char m_cHotkey;
        /// <summary>
        /// Children keyed by id. Position-based access follows the dictionary's enumeration order.
        /// </summary>
        protected Dictionary<string, IRBUIControlsProp> m_children = new Dictionary<string, IRBUIControlsProp>();
        protected bool m_defaultFocus;
        protected FrameworkElement m_defaultFocusedItem;
        /// <summary>
        /// Static, so all items of every subclass register their element names in this single
        /// scope.
        /// </summary>
        private static INameScope m_statusNameScope = new NameScope();
        public IRBUIControlsProp(string elemId, double width, double height, RBMargin margin, bool hotKey, bool toolTips)
        {
            m_elemId = elemId;
            m_width = width;
            m_height = height;
            m_margin = margin;
            m_enableHotKey = hotKey;
            m_addToolTips = toolTips;
            m_toolTips = "";
        }

        public double getWidth()
        {
            return m_width;
        }
        public double getHeight()
        {
            return m_height;
        }
        public string getDesc()
        {
            return m_elemName;
        }
        public string getId()
        {
            return m_elemId;
        }
        public void setWidth(double width)
        {
            m_width = width;
        }
        public void setHeight(double height)
        {
            m_height = height;
        }
        public void setDesc(string desc)
        {
            m_elemName = desc;
        }
        public void setId(string id)
        {
            m_elemId = id;
        }
        /// <summary>
        /// Only records the flag. What the flag does is left to subclasses that read
        /// m_defaultFocus.
        /// </summary>
        public virtual void setDefaultFocus()
        {
            m_defaultFocus = true;
        }
        /// <summary>
        /// Focus is requested from the element's Loaded handler, after it has entered the visual
        /// tree, rather than when it is created. element must not be null.
        /// </summary>
        public virtual void setDefaultFocusedItem(FrameworkElement element)
        {
            element.Loaded += new RoutedEventHandler(Element_Focus);
            m_defaultFocusedItem = element;
        }
        public bool IsHotKeyEnabled()
        {
            return m_enableHotKey;
        }
        /// <summary>
        /// Turns hot keys on even if the constructor turned them off. Calling it without an
        /// argument stores '\0'.
        /// </summary>
        public void EnableHotKey(char cHotkey = '\0')
        {
            m_enableHotKey = true;
            m_cHotkey = cHotkey;
        }
        public char GetHotKey()
        {
            return m_cHotkey;
        }
        public bool IsToolTipsEnable()
        {
            return m_addToolTips;
        }
        /// <summary>
        /// Giving tooltip text also turns tooltips on, whatever the constructor flag was.
        /// </summary>
        public void setToolTips(string strToolTips)
        {
            m_addToolTips = true;
            m_toolTips = strToolTips;
        }
        public string getToolTips()
        {
            return m_toolTips;
        }
        public RBMargin getMargin()
        {
            return m_margin;
        }
        // Name, size (when given) and margin of the element this item creates.
        protected void setBaseProperty(FrameworkElement elem)
        {
            elem.Name = getId();
            // A width or height of zero or less leaves the element's own default size untouched.
            // The same holds for a null margin below.
            if (getWidth() > 0)
            {
                elem.Width = getWidth();
            }
            if (getHeight() > 0)
            {
                elem.Height = getHeight();
            }
            if (m_margin != null)
            {
                elem.Margin = new Thickness(m_margin.left, m_margin.top, m_margin.right, m_margin.bottom);
            }
        }

        /// <summary>
        /// Null items are ignored. A second child with an id already present makes Dictionary.Add
        /// throw.
        /// </summary>
        public virtual void AddChild(IRBUIControlsProp item)
        {
            if (item != null)
            {
                m_children.Add(item.getId(), item);
            }
        }

        /// <summary>
        /// Items are added in list order. A duplicate id throws partway through, leaving the
        /// earlier items added.
        /// </summary>
        public virtual void AddChildren(List<IRBUIControlsProp> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        m_children.Add(item.getId(), item);
                    }
                }
            }
        }

        public int getNoOfChildren()
        {
            return m_children.Count;
        }
        public IRBUIControlsProp getChildElementAt(int index)
        {
            IRBUIControlsProp elem = null;
            // An index at or past the child count returns null instead of throwing.
            if (index < m_children.Count)
            {
                elem = m_children.ElementAt(index).Value;
            }
            return elem;
        }

        /// <summary>
        /// Returns null when no child has that id.
        /// </summary>
        public IRBUIControlsProp getChildElement(string sID)
        {
            IRBUIControlsProp elem = null;
            if (m_children.ContainsKey(sID))
            {
                elem = m_children[sID];
            }
            return elem;
        }

        /// <summary>
        /// Default for items that build nothing: returns NO_ERROR without touching writer or
        /// parent.
        /// </summary>
        public virtual int getElementTree(IRBUIWriter writer = null, IRBUIControlsProp parent = null)
        {
            return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
        }
        public virtual FrameworkElement getWPFElement()
        {
            return null;
        }
        /// <summary>
        /// Default parent behaviour ignores the child. Container subclasses override it to attach
        /// children.
        /// </summary>
        public virtual int BindWithChild(FrameworkElement chld)
        {
            return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
        }
        /// <summary>
        /// Unregistering first lets the same name be registered again, for example when a tree is
        /// rebuilt, since RegisterName refuses a name already in use. Both calls' exceptions are
        /// ignored, so the result is NO_ERROR for any non-null element and RB_ERROR only for null.
        /// </summary>
        public virtual int RegsiterItem(FrameworkElement chld)
        {
            int status = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (chld != null)
            {
                status = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                try
                {
                    m_statusNameScope.UnregisterName(chld.Name);
                }
                catch (System.Exception)
                {
                }
                try
                {
                    m_statusNameScope.RegisterName(chld.Name, chld);
                }
                catch (System.Exception)
                {
                }
            }
            return status;
        }

        /// <summary>
        /// Loaded handler attached in setDefaultFocusedItem. The sender is the element that
        /// finished loading.
        /// </summary>
        void Element_Focus(object sender, RoutedEventArgs e)
        {
            FrameworkElement chld = (FrameworkElement)sender;
            chld.Focus();
        }
    }

    class RBUIStackPanelProp : IRBUIControlsProp
    {
        /// <summary>
        /// Created on the first getElementTree call and reused afterwards, so building the tree
        /// again keeps the same panel.
        /// </summary>
        private StackPanel m_WPFelement;
        RBStackPanelOrientation m_orientation;
        public RBUIStackPanelProp(string elemId, double width, double height, RBMargin margin,
                                    RBStackPanelOrientation orientation = RBStackPanelOrientation.Vertical)
            : base(elemId, width, height, margin, false, false)
        {
            m_orientation = orientation;
            m_WPFelement = null;
        }

        public override FrameworkElement getWPFElement()
        {
            return m_WPFelement;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int hr = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            try
            {
                if (m_WPFelement == null)
                {
                    CreateStackPanel();
                }
                if (m_WPFelement != null)
                {
                    // The registration result seeds hr, and later steps only overwrite it while it
                    // is still 0.
                    hr = RegsiterItem(m_WPFelement);
                    int nTblItems = this.getNoOfChildren();
                    for (int index = 0; index < nTblItems; index++)
                    {
                        // Passing this as parent makes each child attach itself to this panel
                        // through BindWithChild, in child order. The first non-zero code wins.
                        // Example: registration 0 and children returning 0, 4, 9 leave hr at 4.
                        int hrChild = this.getChildElementAt(index).getElementTree(writer, this);
                        if (hr == 0) hr = hrChild;
                    }
                    // A root item (no parent) only builds its panel. Otherwise the panel is
                    // attached to its parent after all its children are added.
                    if (parent != null)
                    {
                        int hrBind = parent.BindWithChild(getWPFElement());
                        if (hr == 0) hr = hrBind;
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception in the walk replaces every earlier result with RB_ERROR.
                hr = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            }
            return hr;
        }

        /// <summary>
        /// The panel must already exist. Children call this from inside getElementTree, after
        /// CreateStackPanel has run.
        /// </summary>
        public override int BindWithChild(FrameworkElement chld)
        {
            m_WPFelement.Children.Add(chld);
            return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
        }
        private void CreateStackPanel()
        {
            m_WPFelement = new StackPanel();
            if (m_WPFelement != null)
            {
                m_WPFelement.Name = this.getId();
                if (this.getWidth() > 0)
                {
                    m_WPFelement.Width = this.getWidth();
                }
                if (this.getHeight() > 0)
                {
                    m_WPFelement.Height = this.getHeight();
                }
                RBMargin margin = this.getMargin();
                if (margin != null)
                {
                    Thickness marginthick = new Thickness(margin.left, margin.top, margin.right, margin.bottom);
                    m_WPFelement.Margin = marginthick;
                }
                // Only Vertical maps to vertical orientation. Every other value gives a horizontal
                // panel.
                m_WPFelement.Orientation = (m_orientation == RBStackPanelOrientation.Vertical) ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal;
                // Alignment is fixed to the top-left of the parent's space and is not
                // configurable.
                m_WPFelement.HorizontalAlignment = HorizontalAlignment.Left;
                m_WPFelement.VerticalAlignment = VerticalAlignment.Top;
            }
        }
    }

    /// <summary>
    /// Field order left, top, right, bottom matches the Thickness constructor used by
    /// setBaseProperty and CreateStackPanel.
    /// </summary>
    public class RBMargin
    {
        public double left;
        public double top;
        public double right;
        public double bottom;
        public RBMargin()
        {
            left = 0;
            top = 0;
            right = 0;
            bottom = 0;
        }
        public RBMargin(double l, double t, double r, double b)
        {
            left = l;
            top = t;
            right = r;
            bottom = b;
        }
    }
}
