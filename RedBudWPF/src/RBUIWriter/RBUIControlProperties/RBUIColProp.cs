/*
 * A column in a generated table layout. It stores its index and a WPF GridLength built from a
 * width and a unit key, where "%" maps to star sizing and "px" to pixels. When the element tree is
 * built, the column registers itself with its parent table. It then builds its children against
 * that same table parent, not against itself.
 */
using System;
using System.Windows;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    class RBUIColProp : RBgeneratedUIProp
    {
        private GridLength m_colWidth;
        private int m_colIndex;

        /// <summary>
        /// The unit must be a key of m_unitType, or the dictionary throws KeyNotFoundException.
        /// Widths 40 and 60 with "%" become 40* and 60*, sharing the row's width 40:60.
        /// </summary>
        public RBUIColProp(string elemId, int colIndex, double width = 0, string unit = "%")
            : base(elemId, width, 0, null, false, false)
        {
            m_colIndex = colIndex;
            m_colWidth = new GridLength(width, m_unitType[unit]);
        }

        public object getColWidth()
        {
            return m_colWidth;
        }

        public void setColWidth(double value, string unit = "%")
        {
            // Zero or negative values are ignored, and the previous width stays.
            if (value > 0)
                m_colWidth = new GridLength(value, m_unitType[unit]);
        }

        public int getcolIndex()
        {
            return m_colIndex;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int errcode = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;

            try
            {
                errcode = setVisualParentColProp(parent);

                int noOFChild = getNoOfChildren();

                if (noOFChild > 0 && 0 == errcode)
                {
                    for (int n = 0; n < noOFChild; n++)
                    {
                        // Every child is still built, but only the first non-zero code is kept. A
                        // failing registration skips the children entirely.
                        int childErr = getChildElementAt(n).getElementTree(writer, parent);
                        if (errcode == 0) errcode = childErr;
                    }
                }
            }
            catch (Exception)
            {
                errcode = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            }

            return errcode;
        }

        public int setVisualParentColProp(IRBUIControlsProp parent)
        {
            int ret = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            // Parent must be an RBUITableProp. Any other type throws InvalidCastException, which
            // getElementTree turns into RB_ERROR; a null parent returns RB_ERROR directly.
            if (parent != null)
            {
                ((RBUITableProp) parent).SetColumnProperty(this);

                ret = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
            }
            return ret;
        }
    }
}
