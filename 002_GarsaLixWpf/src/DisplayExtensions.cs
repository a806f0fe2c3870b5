/*
 * Computes a display scale factor once, when the type is first used, by reading the DPI of a GDI+
 * graphics context over a 1×1 bitmap. It also tests whether a rectangle overlaps the working area
 * of any attached screen. The WPF Point, Size and Rect overloads all funnel into the GDI Rectangle
 * overload, converting coordinates to int on the way.
 */
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace GarsaLix.Wpf
{
    public static class DisplayExtensions
    {
        #region Properties

        public static Point Dpi
        {
            get {
                return _dpi;
            }
        }

        #endregion

        #region Implementation

        private static Point GetDpi()
        {
            var image = new Bitmap(1, 1);
            using (var g = Graphics.FromImage(image))
            {
                // Dividing by 96, the Windows baseline DPI, gives a scale factor rather than raw
                // DPI, so a 120 DPI screen yields 1.25.
                var x = g.DpiX / 96.0f;
                var y = g.DpiY / 96.0f; ;
                return new Point(x, y);
            }
        }

        private static Point _dpi = GetDpi();

        public static bool IsInWorkingArea(double left, double top, double width, double height) {
            return IsInWorkingArea(new Rect(left, top, width, height));
        }

        public static bool IsInWorkingArea(Point location, Size size) {
            return IsInWorkingArea(new Rect(location, size));
        }

        public static bool IsInWorkingArea(Rect area) {
            // The int casts truncate toward zero, so Left 10.7 becomes 10 and Width 99.9 becomes
            // 99.
            return IsInWorkingArea(new Rectangle((int)area.Left, (int)area.Top, (int)area.Width, (int)area.Height));
        }

        public static bool IsInWorkingArea(Rectangle area) {
            var screens = System.Windows.Forms.Screen.AllScreens;
            // Intersection rather than containment means a partly visible area still counts; with
            // no screens the result is false.
            bool contained = screens.Any(s => s.WorkingArea.IntersectsWith(area));
            return contained;
        }

        #endregion
    }
}
