/*
 * Describes one table row by its index and height, where a positive height uses the unit looked up
 * in m_unitType and any other height becomes Auto. getElementTree first makes this row the parent
 * table's current row, then lets each child build itself against the table rather than the row.
 * The cells therefore bind straight into the table's grid.
 */
using System;
using System.Windows;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    /*
     *  A row of an RBUITableProp; its children are RBUIColProps. Height 0 fits the content.
     */
    class RBUIRowProp : RBgeneratedUIProp
    {
        private GridLength m_rowHeight;
        private int m_rowIndex;

        public RBUIRowProp(string elemId, int rowIndex, double height = 0, string unit = "%", string desc = "")
            : base(elemId, 0, height, null, false, false)
        {
            m_rowIndex = rowIndex;
            m_rowHeight = (height > 0) ? new GridLength(height, m_unitType[unit]) : GridLength.Auto;
            setDesc(desc);
        }

        public GridLength getRowHeight()
        {
            return m_rowHeight;
        }

        public int getRowIndex()
        {
            return m_rowIndex;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int errcode = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            try
            {
                if (parent != null)
                {
                    ((RBUITableProp)parent).SetRowProperty(this);
                    errcode = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;

                    int noOFChild = getNoOfChildren();
                    for (int n = 0; n < noOFChild; n++)
                    {
                        // Children get the table as their parent, and only the last child's status
                        // is returned.
                        errcode = getChildElementAt(n).getElementTree(writer, parent);
                    }
                }
            }
            catch (Exception)
            {
            }
            return errcode;
        }
    }
}
