/*
 * A DataGridView that keeps cells without a value from being selected and drives a separate
 * VScrollBar in place of its own row scrolling. Selection requests go through SetSelectedCellCore,
 * which redirects a null cell to the last selected cell that had a value, kept in current.
 * OnCellFormatting does the same for null cells that are already selected, and read-only grids
 * ignore clicks on null cells. Wheel input is gathered in wheelDelta and moves the bar and the
 * first displayed row together. Row additions and removals, the bar's Scroll event and
 * InitializeVScrollBar keep the bar's range and visibility matched to RowCount.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    // http://stackoverflow.com/questions/3074563/vscrollbar-not-synced-with-datagridviews-scrollbar
    public class DataGridView : System.Windows.Forms.DataGridView
    {
        /// <summary>
        /// Column and row of the last cell selected that had a value; it starts at (0,0), so a
        /// first selection of a null cell falls back to cell (0,0).
        /// </summary>
        private Point current;

        /// <summary>
        /// https://social.msdn.microsoft.com/Forums/en-US/aa4e5db8-7c6d-4519-9fea-3693ea9e53fb/datagridview-selection-issue?forum=winforms
        /// </summary>
        /// <remarks>
        /// Cells without a value cannot be selected. Selecting one keeps the
        /// last selected cell with a value selected instead.
        /// </remarks>
        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
            // Every selection ends by selecting current. Example: selecting (3,2) with a value
            // sets current to (3,2); selecting the null cell (4,2) afterwards deselects it and
            // leaves (3,2) selected.
            if (selected)
            {
                DataGridViewCell cell = this[columnIndex, rowIndex];
                if (cell.Value == null)
                {
                    base.SetSelectedCellCore(columnIndex, rowIndex, false);
                }
                else
                {
                    current = new Point(columnIndex, rowIndex);
                }
                // If current points outside the grid's present columns or rows, the base call
                // throws and the exception is ignored, leaving nothing selected.
                try
                {
                    base.SetSelectedCellCore(current.X, current.Y, true);
                }
                catch
                {
                }
                return;
            }
            // Deselection passes straight through, so it is never redirected.
            base.SetSelectedCellCore(columnIndex, rowIndex, false);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);

            // A null value is displayed as the style's NullValue, and setting FormattingApplied
            // stops any further formatting of that value.
            if (e.Value == null)
            {
                e.Value = e.CellStyle.NullValue;
                e.FormattingApplied = true;

                //
                // Selection Hack
                //
                // If the cell is null, then deselect it and select the nearest non-null
                // cell to its left instead.
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                // Scans left from the null cell and selects the nearest cell with a value.
                // Example: with column 3 null, column 2 null and column 1 filled, (1,row) is
                // selected. If no cell to the left has a value, the row is left with this cell
                // deselected.
                if (cell.Selected)
                {
                    cell.Selected = false;
                    for (int i = e.ColumnIndex - 1; i >= 0; i--)
                    {
                        cell = this[i, e.RowIndex];
                        if (cell.Value != null)
                        {
                            // Calls the override, so current is updated to the new cell as well.
                            SetSelectedCellCore(i, e.RowIndex, true);
                            break;
                        }
                    }
                }
            }
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Header cells have index -1 and are excluded before the indexer is used; in a
            // read-only grid a press on a null cell is dropped, so it never starts a selection.
            if (ReadOnly && e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                if (cell.Value == null)
                {
                    return;
                }
            }
            base.OnCellMouseDown(e);
        }

        /// <summary>
        /// Wheel delta carried between events, so partial notches from fine-grained wheels add up
        /// to a whole 120-unit notch before the rows move.
        /// </summary>
        private int wheelDelta;
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (VerticalScrollBar != null)
            {

                wheelDelta += e.Delta;
                // Example: Delta -240 with Value 10, SmallChange 1, Maximum 50 and LargeChange 20
                // runs twice, moving to 11 and then 12. Scrolling down stops at Maximum -
                // LargeChange, which is 30 here.
                while (Math.Abs(wheelDelta) >= 120)
                {
                    int oldRowIndex = VerticalScrollBar.Value;
                    int newRowIndex;
                    if (wheelDelta > 0)
                    {
                        // scrolling up
                        wheelDelta -= 120;
                        newRowIndex = Math.Max(VerticalScrollBar.Value - VerticalScrollBar.SmallChange, VerticalScrollBar.Minimum);
                    }
                    else
                    {
                        // scrolling down
                        wheelDelta += 120;
                        newRowIndex = Math.Min(VerticalScrollBar.Value + VerticalScrollBar.SmallChange, VerticalScrollBar.Maximum - VerticalScrollBar.LargeChange);
                    }
                    // Both the grid and the bar are set, because assigning Value in code does not
                    // raise the bar's Scroll event.
                    if (oldRowIndex != newRowIndex)
                    {
                        FirstDisplayedScrollingRowIndex = newRowIndex;
                        VerticalScrollBar.Value = newRowIndex;
                    }
                }
                // Marking the event handled makes the base handler, still called below for
                // MouseWheel subscribers, skip its own scrolling, so the rows move only once.
                if (e is HandledMouseEventArgs h)
                {
                    h.Handled = true;
                }
            }

            base.OnMouseWheel(e);
        }

        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            base.OnRowsAdded(e);
            if (VerticalScrollBar == null)
            {
                return;
            }
            // The bar counts rows, and it is shown only when there are more rows than fit.
            // Example: LargeChange 20 shows it for 25 rows and hides it for 15.
            VerticalScrollBar.Maximum = RowCount;
            VerticalScrollBar.Visible = (VerticalScrollBar.Maximum - VerticalScrollBar.Minimum) > VerticalScrollBar.LargeChange;
        }

        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            base.OnRowsRemoved(e);
            if (VerticalScrollBar == null)
            {
                return;
            }
            VerticalScrollBar.Maximum = RowCount;
            VerticalScrollBar.Visible = (VerticalScrollBar.Maximum - VerticalScrollBar.Minimum) > VerticalScrollBar.LargeChange;
        }

        #region VerticalScrollBar members

        VScrollBar verticalScrollBar;
        /// <summary>
        /// The VScrollBar that will be used to display rows when exceeding the displayable area.
        /// </summary>
        public VScrollBar VerticalScrollBar
        {
            get
            {
                return verticalScrollBar;
            }
            set
            {
                // The Scroll handler is moved from the old bar to the new one, so only the current
                // bar scrolls the grid, and the new bar is fitted to the grid at once.
                if (verticalScrollBar != value)
                {
                    if (verticalScrollBar != null)
                    {
                        verticalScrollBar.Scroll -= VerticalScrollBar_Scroll;
                    }
                    verticalScrollBar = value;
                    if (verticalScrollBar != null)
                    {
                        verticalScrollBar.Scroll += VerticalScrollBar_Scroll;
                        InitializeVScrollBar();
                    }
                }
            }
        }

        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The bar's value is used directly as the index of the first displayed row.
            FirstDisplayedScrollingRowIndex = e.NewValue;
        }

        private void InitializeVScrollBar()
        {
            if (verticalScrollBar != null)
            {
                verticalScrollBar.SuspendLayout();
                verticalScrollBar.Minimum = 0;
                // FirstDisplayedScrollingRowIndex is -1 when no row is shown, and a negative Value
                // would be rejected by the bar, so it is clamped to 0.
                verticalScrollBar.Value = Math.Max(FirstDisplayedScrollingRowIndex, 0);
                // Integer division gives the number of whole rows that fit; for example, Height
                // 300 and row height 22 give 13.
                verticalScrollBar.LargeChange = Height / RowTemplate.Height;
                verticalScrollBar.Maximum = RowCount;
                verticalScrollBar.Visible = (VerticalScrollBar.Maximum - VerticalScrollBar.Minimum) > VerticalScrollBar.LargeChange;
                verticalScrollBar.ResumeLayout(false);
            }
        }

        #endregion
    }
}
