/*
 * An image cell whose value for a new row is a shared 1×1 bitmap, and which reserves no bounds for
 * an error icon.
 */
namespace BriteZa.SmartUi
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Runtime.Versioning;
    using System.Drawing.Design;

    public class DataGridViewImageCell : System.Windows.Forms.DataGridViewImageCell
    {
        /// <summary>
        /// A single instance shared by every cell of this type.
        /// </summary>
        static readonly Bitmap NullBitmap = new Bitmap(1, 1);
        
        public override object DefaultNewRowValue
        {
            get {
                return NullBitmap;
            }
        }

        protected override Rectangle GetErrorIconBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            // Empty bounds leave no area in which an error icon can be drawn.
            return Rectangle.Empty;
        }
        
    }
}
