/*
 * Designer-expandable border settings that FlatPanel reads when it paints its non-client border.
 * They cover the dash style, an optional dash pattern (null keeps the style's own pattern), and
 * the colour. They also set the width in pixels, which is how far the client area is inset.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriteZa.SmartUi {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FlatPanelAppearance {
        [DefaultValue(typeof(DashStyle), "System.Drawing.Drawing2D.DashStyle.Solid")]
        public DashStyle BorderDashStyle { get; set; }

        [DefaultValue(null)]
        public float[] BorderDashPattern { get; set; }

        [DefaultValue(1)]
        public int BorderSize { get; set; } = 1;

        [DefaultValue(typeof(System.Drawing.Color), "BriteZa.Color.Gray_xD9")]
        public System.Drawing.Color BorderColor { get; set; } = Color.Gray_xD9;

    }
}
