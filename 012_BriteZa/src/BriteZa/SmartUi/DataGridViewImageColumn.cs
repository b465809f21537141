/*
 * An image column whose cells use the custom image cell, with null values displayed as that cell's
 * 1×1 placeholder bitmap.
 */
namespace BriteZa.SmartUi
{
    /// <summary>
    /// http://stackoverflow.com/questions/7280066/datagridviewimagecolumn-null-cells-missing-borders
    /// </summary>
    /// <remarks>
    /// https://referencesource.microsoft.com/#System.Windows.Forms/winforms/Managed/System/WinForms/DataGridViewImageCell.cs
    /// https://referencesource.microsoft.com/#System.Windows.Forms/winforms/Managed/System/WinForms/DataGridViewImageColumn.cs
    /// </remarks>
    public class DataGridViewImageColumn : System.Windows.Forms.DataGridViewImageColumn
    {
        public DataGridViewImageColumn()
        {
            CellTemplate = new DataGridViewImageCell();
            // Reads DefaultNewRowValue from the template assigned on the previous line, so the two
            // lines must stay in this order; the grid's formatting then substitutes this NullValue
            // for null images.
            DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle() { NullValue = CellTemplate.DefaultNewRowValue };
        }
    }
}
