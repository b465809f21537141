/*
 * Wraps one fixed rectangle so it can be passed wherever the Svg library expects an ISvgBoundable,
 * returning its location, size and bounds unchanged.
 */
using System.Drawing;
using Svg;

namespace briteza {
    internal class GenericBoundable : ISvgBoundable {
        /// <summary>
        /// Set only by a constructor and never changed afterwards.
        /// </summary>
        private RectangleF _rect;

        public GenericBoundable(RectangleF rect) {
            _rect = rect;
        }

        public GenericBoundable(float x, float y, float width, float height) {
            _rect = new RectangleF(x, y, width, height);
        }

        public PointF Location { get { return _rect.Location; } }
        public SizeF Size { get {return _rect.Size; } }
        public RectangleF Bounds { get {return _rect; } }

    }
}
