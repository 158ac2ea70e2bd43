using System;
using System.Windows;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    class RBUIColProp : RBgeneratedUIProp
    {
        private GridLength m_colWidth;
        private int m_colIndex;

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
            if (value > 0)
                m_colWidth = new GridLength(value, m_unitType[unit]);
        }

        public int getcolIndex()
        {
            return m_colIndex;
        }

        public override int getElementTree(IRBUIWriter writer, IRBUIControlsProp parent)
        {
            int errcode = -1;

            try
            {
                errcode = setVisualParentColProp(parent);

                int noOFChild = getNoOfChildren();

                if (noOFChild > 0 && 0 == errcode)
                {
                    for (int n = 0; n < noOFChild; n++)
                    {
                        int childErr = getChildElementAt(n).getElementTree(writer, parent);
                        if (errcode == 0) errcode = childErr;
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                errcode = -1;
            }

            return errcode;
        }

        public int setVisualParentColProp(IRBUIControlsProp parent)
        {
            int ret = -1;
            if (parent != null)
            {
                ((RBUITableProp) parent).SetColumnProperty(this);

                ret = 0;
            }
            return ret;
        }
    }
}
