/*
 * Builds a WPF Grid from a table description and places the controls generated below it.
 * getElementTree creates the grid once with the initial row and column counts, registers it, and
 * builds each row child with the table as parent. Rows call SetRowProperty and columns call
 * SetColumnProperty, which move the current cell that BindWithChild uses, so a row must set its
 * position before its cells bind. The grid is then bound into the table's own parent, which also
 * receives default-focus requests.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    /*
     *  A table drawn as a Grid. Its rows set the current row, their columns
     *  the current column; every leaf below binds into the current cell.
     *  Cells may hold several elements (ink gauges overlap in one cell).
     */
    class RBUITableProp : IRBUIControlsProp
    {
        private Grid m_WPFelement;
        private int m_rows;
        private int m_cols;
        private int m_curRow = 0;
        private int m_curCol = 0;
        private string m_rowColor1 = "";
        /// <summary>
        /// Used for odd-numbered rows, while m_rowColor1 colours even ones.
        /// </summary>
        private string m_rowColor2 = "";
        /// <summary>
        /// Set at the start of getElementTree so that focus requests made by leaves during building
        /// reach the parent.
        /// </summary>
        private IRBUIControlsProp m_parent;

        public RBUITableProp(string elemId, double width, double height, int rows, int cols, RBMargin margin)
            : base(elemId, width, height, margin, false, false)
        {
            m_rows = rows;
            m_cols = cols;
            m_WPFelement = null;
        }

        public void setAlternateRowColor(string sColor1, string sColor2)
        {
            m_rowColor1 = sColor1;
            m_rowColor2 = sColor2;
        }

        public int getCurrentColumnIndex()
        {
            return m_curCol;
        }

        public ColumnDefinition getCol(int index)
        {
            // An index out of range gives null. The grid must already exist, so getElementTree has
            // to have run.
            return (index >= 0 && index < m_WPFelement.ColumnDefinitions.Count) ? m_WPFelement.ColumnDefinitions[index] : null;
        }

        public void SetColumnProperty(RBUIColProp col)
        {
            m_curCol = col.getcolIndex();
            while (m_WPFelement.ColumnDefinitions.Count <= m_curCol)
            {
                // A column index of 4 on a 3-column grid adds columns 3 and 4.
                m_WPFelement.ColumnDefinitions.Add(new ColumnDefinition());
            }
            m_WPFelement.ColumnDefinitions[m_curCol].Width = (GridLength)col.getColWidth();
        }

        // Rows beyond the count given at creation are added as they come.
        public void SetRowProperty(RBUIRowProp row)
        {
            m_curRow = row.getRowIndex();
            while (m_WPFelement.RowDefinitions.Count <= m_curRow)
            {
                m_WPFelement.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
            // A later row with the same index replaces the height set earlier.
            m_WPFelement.RowDefinitions[m_curRow].Height = row.getRowHeight();

            if (m_rowColor1 != "")
            {
                Border rowBackground = new Border();
                // Row 3 gets m_rowColor2 and row 4 gets m_rowColor1.
                rowBackground.Background = (Brush)new BrushConverter().ConvertFromString((m_curRow % 2 == 0) ? m_rowColor1 : m_rowColor2);
                Grid.SetRow(rowBackground, m_curRow);
                // Spans only the columns that exist at this moment, and at least one; columns
                // added later by SetColumnProperty are not covered.
                Grid.SetColumnSpan(rowBackground, Math.Max(1, m_WPFelement.ColumnDefinitions.Count));
                // The background is added before the row's cells, so with equal ZIndex the cells
                // added later draw on top of it.
                m_WPFelement.Children.Add(rowBackground);
            }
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
                m_parent = parent;
                if (m_WPFelement == null)
                {
                    CreateGrid();
                }

                hr = RegsiterItem(m_WPFelement);
                int nRows = getNoOfChildren();
                for (int index = 0; index < nRows; index++)
                {
                    // Only the status of the last row is kept.
                    hr = getChildElementAt(index).getElementTree(writer, this);
                }

                if (parent != null)
                {
                    hr = parent.BindWithChild(m_WPFelement);
                }
            }
            catch (Exception)
            {
            }
            return hr;
        }

        public override int BindWithChild(FrameworkElement chld)
        {
            // Several elements can share a cell, with later ones drawn over earlier ones, as with
            // overlapping ink gauges.
            Grid.SetRow(chld, m_curRow);
            Grid.SetColumn(chld, m_curCol);
            m_WPFelement.Children.Add(chld);
            return RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
        }

        // The element to focus belongs to the tab holding the table.
        public override void setDefaultFocusedItem(FrameworkElement element)
        {
            if (m_parent != null)
            {
                m_parent.setDefaultFocusedItem(element);
            }
            else
            {
                base.setDefaultFocusedItem(element);
            }
        }

        private void CreateGrid()
        {
            m_WPFelement = new Grid();
            setBaseProperty(m_WPFelement);
            m_WPFelement.HorizontalAlignment = HorizontalAlignment.Left;
            m_WPFelement.VerticalAlignment = VerticalAlignment.Top;

            for (int row = 0; row < m_rows; row++)
            {
                // Initial rows fit their content until a row description sets a height.
                m_WPFelement.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
            for (int col = 0; col < m_cols; col++)
            {
                // New columns keep WPF's default star width until SetColumnProperty sets one.
                m_WPFelement.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }
    }
}
