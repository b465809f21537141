using System;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using BriteZa.SpaceMouse.Navigation3D;
using Point = BriteZa.SpaceMouse.Navigation3D.Point;
using Vector = BriteZa.SpaceMouse.Navigation3D.Vector;

namespace BriteZa.Navigation
{
    public static class Extensions
    {
        /// <summary>
        /// Runs the action on the dispatcher's thread and returns when it has run, so what the
        /// action sets (such as a command's Handled) is there for the caller.
        /// </summary>
        public static void InvokeIfRequired(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public static Point3D AsPoint3D(this Point point) => new Point3D(point.X, point.Y, point.Z);

        public static Vector3D AsVector3D(this Vector vector) => new Vector3D(vector.X, vector.Y, vector.Z);
    }
}
